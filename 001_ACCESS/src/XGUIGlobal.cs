/*
 * Keeps two short-lived flags tied to the rendered frame count. Once set, each one reads as set
 * during that frame and the next, then lapses unless it is set again.
 */
using UnityEngine;

public static class XGUIGlobal
{
    private static int _lastFrameOverGUI;

    /// <summary>
    /// Set it to true to block call behind 
    /// </summary>
    public static bool MouseOverGUI
    {
        get { return Time.renderedFrameCount<= _lastFrameOverGUI + 1; }
        set
        {
            // Assigning false does nothing; the flag only expires. Set at frame 100, it reads true
            // on frames 100 and 101 and false from 102.
            if (value)
            {
                _lastFrameOverGUI = Time.renderedFrameCount;
            }
        }
    }

    private static int _lastFrameOverXGUIContainer;
    private static XGUIContainer _currentContainer;
    public static XGUIContainer MouseOverXGUIContainer{
        get
        {
            if (Time.renderedFrameCount <= _lastFrameOverXGUIContainer + 1)
            {
                return _currentContainer;
            }

            // Expiry also drops the stored reference, and a null assignment is ignored.
            _currentContainer = null;
            return null;
        }
        set
        {
            if (value != null)
            {
                _lastFrameOverXGUIContainer = Time.renderedFrameCount;
                _currentContainer = value;
            }
        }
    }

}
