/*
 * Integer input field: GUI.TextField shows fieldValue, the edited text lands in guiContent.text,
 * and the next Repaint parses it when it differs from the shadow content's text. The shadow text
 * is the last canonical text, so equal texts mean no pending edit.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("XGUI/Int Field")]
public class XGUIIntField : XGUITextField
{

    public int fieldValue = 0;

    public override void OnEnable()
    {
        // Both texts are seeded alike, "42" for 42, so the first Repaint finds nothing to parse.
        guiContent.text = string.Empty + fieldValue;
        shadowSettings.shadowGuiContent.text = guiContent.text;
        base.OnEnable();

    }

    public override void OnXGUI(Event current, XGUIContainer owner = null)
    {
        guiEnabledInHierarchy = GetOnGuiEnabledInHierarchy(owner);

        if (!guiEnabledInHierarchy && current.type != EventType.Repaint)
        {
            return;
        }

        Rect position = containerSettings.CalculatePosition(owner, this, current);


        GUIStyle style = GetStyle();
        Color colorPrevious = GUI.color;

        //SHADOW

        if (current.type == EventType.Repaint)
        {
            // On Repaint the edited text is parsed, shadow drawn or not; failed parses keep the old
            // value, and the text is rewritten in its canonical form, e.g. "007" becomes "7".
            if (shadowSettings.shadowGuiContent.text != guiContent.text || guiContent.text == string.Empty)
            {
                int tempParse;
                if (int.TryParse(guiContent.text, out tempParse))
                {
                    fieldValue = tempParse;
                }
                guiContent.text = fieldValue.ToString();
                shadowSettings.shadowGuiContent.text = guiContent.text;
                
            }
        }
        // The shadow is drawn first as a disabled label at shadowOffset so the field paints over
        // it, then GUI.enabled returns to this field's hierarchy flag.
        if (shadowSettings.drawShadow && current.type == EventType.Repaint)
        {
            GUI.color = shadowSettings.GetColor(guiColor);
            Rect shadowBoxPosition = new Rect(position);
            shadowBoxPosition.x += shadowSettings.shadowOffset.x;
            shadowBoxPosition.y += shadowSettings.shadowOffset.y;
            GUI.enabled = false;
            GUI.Label(shadowBoxPosition, shadowSettings.shadowGuiContent, style ?? GUI.skin.textField);
            GUI.enabled = guiEnabledInHierarchy;
            GUI.color = colorPrevious;
        }
        guiContent.text = GUI.TextField(position, fieldValue.ToString(), style ?? GUI.skin.textField);

        GetIsFocused(position, current);
        // Children are iterated on every event that got past the enabled check, with no
        // inside-parent test.
        IterateContainers(current, this);
    }
}
