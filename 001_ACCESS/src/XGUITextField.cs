/*
 * Draws an editable text field with an optional offset shadow, writes each edit back into its
 * content, records whether it holds keyboard focus, then passes the event on to child containers.
 */
using UnityEngine;

[AddComponentMenu("XGUI/Text Field")]
public class XGUITextField : XGUILabel
{
    #region Gets; Sets;

    /// <summary>
    /// Refreshed by GetIsFocused only on passes that draw the field; otherwise it keeps its last
    /// value.
    /// </summary>
    private bool _hasFocus;
    public bool IsFocused
    {
        get
        {
            return _hasFocus;
        }
    }

	#endregion

    #region MonoBehaviour Members

    /// <summary>
    /// With base.OnEnable not called, the base class setup does not run here.
    /// </summary>
    public override void OnEnable()
	{
		// does nothing
	}

    public override void OnXGUI(Event current, XGUIContainer owner = null)
	{
		guiEnabledInHierarchy = GetOnGuiEnabledInHierarchy(owner);

		// A disabled field still handles Repaint so it stays visible, but input events return
		// early.
		if (!guiEnabledInHierarchy && current.type != EventType.Repaint)
            return;

        var position = containerSettings.CalculatePosition(owner, this, current);

        if (owner == null || _isInsideParentContainer)
        {
            var style = GetStyle();

            var cachedGuiColor = GUI.color;

            if (shadowSettings.drawShadow && current.type == EventType.Repaint)
            {
                GUI.color = shadowSettings.GetColor(guiColor);

                var rect = new Rect(position);

                rect.x += shadowSettings.shadowOffset.x;
                rect.y += shadowSettings.shadowOffset.y;

                // Drawing the shadow with GUI disabled keeps it from taking input; GUI.enabled is
                // restored afterwards.
                GUI.enabled = false;
                GUI.Label(rect, shadowSettings.shadowGuiContent, style ?? GUI.skin.textField);
                GUI.enabled = guiEnabledInHierarchy;

                GUI.color = cachedGuiColor;
            }

            var shadowGuiContent = shadowSettings.shadowGuiContent;
            // The typed text goes into both contents so the shadow shows the same text next frame.
            var text = GUI.TextField(position, guiContent.text, style ?? GUI.skin.textField);

            guiContent.text = text;
            shadowGuiContent.text = text;

            GetIsFocused(position, current);

            IterateContainers(current, this, true);
        }
    }

	/// <summary>
	/// http://forum.unity3d.com/threads/80812-Make-GUI.TextField-unfocus
	/// </summary>
	protected void GetIsFocused(Rect position, Event current)
	{
		if (current == null) return;
		
		// Asks for the ID after the text field's: if the field took 41, this returns 42, and focus
		// holds when keyboardControl is 41.
		var controlID = GUIUtility.GetControlID(FocusType.Keyboard, position);

		_hasFocus = GUIUtility.keyboardControl + 1 == controlID;
	}

    #endregion
}
