/*
 * Float input field whose text box always shows fieldValue with maxDigitsAfterDot decimals; the
 * edited text from GUI.TextField is parsed back into fieldValue on the next Repaint. The shadow
 * content's text holds the last accepted text, so a mismatch with guiContent.text marks a pending
 * edit.
 */
using UnityEngine;
[AddComponentMenu("XGUI/Float Field")]
[ExecuteInEditMode]
public class XGUIFloatField : XGUITextField {

    /// <summary>
    /// Joined with maxDigitsAfterDot into a fixed-point format such as "f2", which turns 3.14159
    /// into "3.14".
    /// </summary>
    private const string _strF="f";
    public float fieldValue=0;
    [Range(0,7)]
    public int maxDigitsAfterDot=2;

  
    public override void OnEnable()
    {
        if (guiContent != null)
        {
            // Both texts are seeded alike so the first Repaint finds no pending edit.
            guiContent.text = fieldValue.ToString(_strF + maxDigitsAfterDot);
            shadowSettings.shadowGuiContent.text = guiContent.text;
        }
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
            // Typed text is parsed back only on Repaint, shadow drawn or not; unparseable text is
            // replaced by the last valid value.
            if (shadowSettings.shadowGuiContent.text!=guiContent.text||guiContent.text==string.Empty)
            {
                float tempParse;
                // Typing "2.5" sets fieldValue to 2.5, after which the box shows "2.50" with two
                // digits.
                if (float.TryParse(guiContent.text, out tempParse))
                {
                    fieldValue = tempParse;
                    shadowSettings.shadowGuiContent.text = guiContent.text;
                }
                else
                {
                    guiContent.text = fieldValue.ToString(_strF + maxDigitsAfterDot);
                    shadowSettings.shadowGuiContent.text = guiContent.text;
                }
            }
        }
        // The shadow is a disabled label at shadowOffset, drawn first so the field paints over it;
        // GUI.enabled then goes back to this field's hierarchy flag.
        if (shadowSettings.drawShadow && current.type == EventType.Repaint)
        {
            GUI.color = shadowSettings.GetColor(guiColor);
            Rect shadowBoxPosition = new Rect(position);
            shadowBoxPosition.x += shadowSettings.shadowOffset.x;
            shadowBoxPosition.y += shadowSettings.shadowOffset.y;
            GUI.enabled = false;
            GUI.Label(shadowBoxPosition,shadowSettings.shadowGuiContent, style ?? GUI.skin.textField);
            GUI.enabled = guiEnabledInHierarchy;
            GUI.color = colorPrevious;
        }

        // The field always shows fieldValue, so edits reach fieldValue only through the parse
        // above.
        guiContent.text = GUI.TextField(position, fieldValue.ToString(_strF + maxDigitsAfterDot), style ?? GUI.skin.textField);

        GetIsFocused(position, current);
        IterateContainers(current, this);
    }

}
