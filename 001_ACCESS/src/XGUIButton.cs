/*
 * Draws an XGUI container as a clickable button and invokes onButtonPressed when it is clicked.
 * OnXGUI computes the position and then takes one of three paths. It draws a highlighted box when
 * a 3D-screen hover message arrived this frame, a contentless box with hand-made press and release
 * tracking for scroll views, or a standard GUI.Button. The 3D hover flag is set by OnButtonOver3D
 * and cleared after one repaint, so the message has to arrive every frame to keep the highlight
 * on. Child containers are processed after the button itself.
 */
using System;
using UnityEngine;

[AddComponentMenu("XGUI/Button")]
public class XGUIButton : XGUIContainer
{
    public bool drawInsideScrollView;
    public Action onButtonPressed;

    /// <summary>
    /// Set by the OnButtonOver3D message and cleared at the end of the next repaint.
    /// </summary>
    private bool overIn3D;
    private GUIStyle overStyle;
    protected bool _buttonPressed;
    protected Vector2 _buttonPressedPosition;

    void OnButtonOver3D() { overIn3D = true; }

    public override void OnEnable()
    {
        base.OnEnable();
        _buttonPressed = false;
    }

    // Visualize button and call back if necessary.
    public override void OnXGUI(Event current, XGUIContainer owner = null)
    {
        // Completely skip component if null
        if (containerSettings == null)
            return;

        // Completely skip if unabled
        guiEnabledInHierarchy = GetOnGuiEnabledInHierarchy(owner);
        // Disabled buttons still run on repaint so they stay visible, but they skip input events.
        if (!guiEnabledInHierarchy && current.type != EventType.repaint)
            return;

        Rect position = containerSettings.CalculatePosition(owner, this, current);

        if (_isInsideParentContainer)
        {
            var style = GetStyle();

            if (overIn3D && current.type == EventType.repaint)
            {
                // The style copy is built once and then reused on later repaints.
                if (overStyle == null)
                    overStyle = new GUIStyle((style ?? GUI.skin.button));

                // The active background is used, falling back to hover, so a button hovered on the
                // 3D screen looks pressed.
                overStyle.normal.background = overStyle.active.background ?? overStyle.hover.background;

                GUI.Box(position, guiContent, overStyle);
            }
            else
            {
                // Inside a scroll view the box is drawn without content and clicks are tracked by
                // UpdateEvents, so both the press and the release must land on the button.
                if (drawInsideScrollView)
                {
                    GUI.Box(position, string.Empty, style);
                    UpdateEvents(current);
                }
                else if (GUI.Button(position, guiContent, style ?? GUI.skin.button))
                {
                    if (onButtonPressed != null)
                        onButtonPressed();
                }
            }

            if (overIn3D && current.type == EventType.repaint)
            {
                overIn3D = false;
                GUI.backgroundColor = Color.white;
            }

            IterateContainers(current, this, true);
        }
    }

    private void UpdateEvents(Event current)
    {
        // A control ID keyed by containerId lets GetTypeForControl route mouse events here while
        // this button holds hotControl.
        var controlID = GUIUtility.GetControlID(containerId, FocusType.Passive);

        switch (current.GetTypeForControl(controlID))
        {
            case EventType.mouseDown:
            case EventType.ContextClick:
                {
                    if (!guiEnabled)
                        return;

                    // Uses the rect stored by CalculatePosition earlier in the same OnXGUI call.
                    if (containerSettings.GetLastCalculatedPosition().Contains(current.mousePosition))
                    {
                        _buttonPressed = true;
                        _buttonPressedPosition = current.mousePosition;

                        // Holding hotControl keeps the later mouse-up routed to this control even
                        // if the pointer leaves the button.
                        GUIUtility.hotControl = controlID;
                        current.Use();
                    }
                }
                break;
            case EventType.mouseUp:
                {
                    // A release counts only after a press on this button, so dragging onto it from
                    // outside does nothing; any release ends the press and frees the mouse.
                    if (!guiEnabled || !_buttonPressed)
                        return;

                    _buttonPressed = false;
                    GUIUtility.hotControl = 0;

                    // The click fires only if the release lands inside the button, so releasing
                    // outside cancels it.
                    if (containerSettings.GetLastCalculatedPosition().Contains(current.mousePosition))
                    {
                        if (onButtonPressed != null)
                            onButtonPressed();

                        current.Use();
                    }
                }
                break;
        }
    }
}
