/*
 * Draws a masked, editable text field for a label container, with an optional offset shadow behind
 * it, and then draws its child containers. Each OnXGUI call writes the edited text back into both
 * the label content and the shadow content, then refreshes the focus flag.
 */
using UnityEngine;
using XGUI.Helpers;

[AddComponentMenu("XGUI/Password Field")]
public class XGUIPasswordField : XGUILabel
{
    public string passwordMask = "*";

    /// <summary>
    /// Starts as '*'. Start replaces it with the first character of passwordMask when that is not
    /// empty, so "#!" gives '#'.
    /// </summary>
    char _mask = System.Convert.ToChar("*");
    public int maxPasswordLenght = 8;

    bool _isFocused = false;

    void Start()
    {
        if (!string.IsNullOrEmpty(passwordMask))
        {
            this._mask = passwordMask[0];
        }
    }

    private bool _hasFocus;

    public bool IsFocused
    {
        get { return _hasFocus; }
    }

    public override void OnXGUI(Event current, XGUIContainer owner = null)
    {
        guiEnabledInHierarchy = GetOnGuiEnabledInHierarchy(owner);
        Rect position = containerSettings.CalculatePosition(owner, this, current);

        if (!guiEnabledInHierarchy && current.type != EventType.Repaint)
        {
            return;
        }
        GUIStyle style = GetStyle();

        Color oldColor = GUI.color;
        if (shadowSettings.drawShadow && current.type == EventType.Repaint)
        {
            GUI.color = shadowSettings.GetColor(guiColor);
            // The shadow shows one mask character for each character of the shadow text, so "abc"
            // with '*' appears as "***".
            Rect shadowBoxPosition = new Rect(position);
            shadowBoxPosition.x += shadowSettings.shadowOffset.x;
            shadowBoxPosition.y += shadowSettings.shadowOffset.y;
            // A label with the masked text: a second password field would take a control ID at
            // Repaint only, shifting the IDs of this field and every later control.
            GUI.Label(shadowBoxPosition, new GUIContent(new string(this._mask, shadowSettings.shadowGuiContent.text.Length)),
                                (style != null) ? style : GUI.skin.textField);
            GUI.color = oldColor;
        }
        GUIContent shadowContent = shadowSettings.shadowGuiContent;
        string text = GUI.PasswordField(position, guiContent.text, this._mask, this.maxPasswordLenght,
                                (style != null) ? style : GUI.skin.textField);

        guiContent.text = text;
        // Keeping the shadow text equal to the entered text makes the next Repaint's shadow the
        // same length as the field.
        shadowContent.text = text;
        GetIsFocused(position, current);

        IterateContainers(current, this, true);
    }

    private void GetIsFocused(Rect position, Event current)
    {
        if (current != null)
        {
            // The ID taken here comes right after the one the password field took. Adding 1 to
            // keyboardControl therefore matches it only while the field holds keyboard focus.
            _hasFocus = (GUIUtility.keyboardControl + 1) == GUIUtility.GetControlID(FocusType.Keyboard, position);
        }
    }
}
