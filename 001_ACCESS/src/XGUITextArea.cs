/*
 * Draws an editable multi-line text area for a label container, with an optional offset shadow
 * label behind it, and then draws its child containers. Nothing is drawn when the container has an
 * owner but is not inside it. After each call, the edited text is copied into both the label and
 * shadow contents and the focus flag is refreshed.
 */
using System;
using UnityEngine;
using XGUI.Helpers;
using Object = UnityEngine.Object;

[AddComponentMenu("XGUI/Text Area")]
public class XGUITextArea : XGUILabel
{
    public int maxLenght;

    void GetIsFocused(Rect position, Event current)
    {
        if (current != null)
        {
            // True when keyboard focus holds the control ID just before the one taken here, which
            // is the ID the text area took.
            _hasFocus = (GUIUtility.keyboardControl + 1) == GUIUtility.GetControlID(FocusType.Keyboard, position);

        }
    }

    bool _hasFocus = false;
    public bool IsFocused { get { return _hasFocus; } }

    public override void OnXGUI(Event current, XGUIContainer owner = null)
    {
        guiEnabledInHierarchy = GetOnGuiEnabledInHierarchy(owner);
        if (!guiEnabledInHierarchy && current.type != EventType.Repaint)
        {
            return;
        }
        Rect position = containerSettings.CalculatePosition(owner, this, current);
        // A container with no owner is drawn without the inside-parent check.
        if (owner == null || _isInsideParentContainer)
        {
            GUIStyle style = GetStyle();
            Color oldColor = GUI.color;
            // The shadow is a plain label, so it is not editable.
            if (shadowSettings.drawShadow && current.type == EventType.Repaint)
            {
                GUI.color = shadowSettings.GetColor(guiColor);

                Rect shadowBoxPosition = new Rect(position);
                shadowBoxPosition.x += shadowSettings.shadowOffset.x;
                shadowBoxPosition.y += shadowSettings.shadowOffset.y;
                GUI.Label(shadowBoxPosition, shadowSettings.shadowGuiContent,
                    (style != null) ? style : GUIStyle.none);

                GUI.color = oldColor;
            }

            string text;
            // A positive maxLenght caps the text length; 0 or a negative value leaves it uncapped.
            if (this.maxLenght > 0)
            {
                GUIContent shadowContent = shadowSettings.shadowGuiContent;
                text = GUI.TextArea(position, guiContent.text, this.maxLenght,
                            (style != null) ? style : GUI.skin.textArea);
                // The shadow text is set after drawing, so the shadow label drawn on a later
                // Repaint shows the edited text.
                guiContent.text = text;
                shadowContent.text = text;
            }
            else
            {
                GUIContent shadowContent = shadowSettings.shadowGuiContent;
                text = GUI.TextArea(position, guiContent.text,
                            (style != null) ? style : GUI.skin.textArea);
                guiContent.text = text;
                shadowContent.text = text;
            }

            GetIsFocused(position, current);

            IterateContainers(current, this, true);
        }

    }
}
