/*
 * Draws a text or image label with an optional drop shadow. Drawing happens only on Repaint, but
 * children are iterated on every event that reaches the inside-parent check, so they still receive
 * input. A child outside its parent's area draws nothing and iterates no children.
 */
using UnityEngine;
using XGUI.Helpers;

[AddComponentMenu("XGUI/Label")]
public class XGUILabel : XGUIContainer
{

    public Shadow shadowSettings;
    public override void OnXGUI(Event current, XGUIContainer owner = null)
    {
        guiEnabledInHierarchy = GetOnGuiEnabledInHierarchy(owner);

        if (!guiEnabledInHierarchy && current.type != EventType.Repaint)
        {
            return;
        }

        Rect position =containerSettings.CalculatePosition(owner, this, current);

        if (owner== null || _isInsideParentContainer)
        {
            if (current.type == EventType.Repaint)
            {

                GUIStyle style=GetStyle();

                Color colorPrevious = GUI.color;

                // The shadow content follows guiContent's text whenever they differ;
                // autoUpdateText copies it again and autoUpdateImage copies the image, before the
                // shadow is drawn at shadowOffset under the main label.
                if (shadowSettings.drawShadow && current.type == EventType.Repaint)
                {
                    //update shadow texts
                    if (shadowSettings.shadowGuiContent.text != guiContent.text || guiContent.text == string.Empty)
                    {
                        shadowSettings.shadowGuiContent.text = guiContent.text;
                    }

                    GUI.color = shadowSettings.GetColor(guiColor);
                    if (shadowSettings.autoUpdateText)
                    {
                        shadowSettings.shadowGuiContent.text = guiContent.text;
                    }
                    if (shadowSettings.autoUpdateImage)
                    {
                        shadowSettings.shadowGuiContent.image = guiContent.image;
                    }


                    Rect shadowBoxPosition = new Rect(position);
                    shadowBoxPosition.x += shadowSettings.shadowOffset.x;
                    shadowBoxPosition.y += shadowSettings.shadowOffset.y;

                    GUI.Label(shadowBoxPosition, shadowSettings.shadowGuiContent, style ?? GUI.skin.label);
                    GUI.color = colorPrevious;
                }

                GUI.Label(position, guiContent,style ?? GUI.skin.label);
            }
            IterateContainers(current, this);
        }
        
    }

    [System.Serializable]
    public class Shadow
    {
        public bool drawShadow;
        [ShowExtendedGUIContent]
        public GUIContent shadowGuiContent;
        public bool autoUpdateText=true;
        public bool autoUpdateImage=true;
        [SerializeField]
        private Color shadowColor = Color.black;
        
        /// <summary>
        /// The default moves the shadow 2 pixels right and 2 down, since GUI y grows downward.
        /// </summary>
        public Vector2 shadowOffset = new Vector2(2, 2);

        /// <summary>
        /// Keeps shadowColor's RGB but takes the alpha from the given color, so a half-transparent
        /// guiColor gives a half-transparent shadow.
        /// </summary>
        internal Color GetColor(Color color)
        {
            return new Color(shadowColor.r, shadowColor.g, shadowColor.b, color.a);
        }

    }

}
