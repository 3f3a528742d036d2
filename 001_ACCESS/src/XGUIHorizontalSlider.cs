/*
 * Horizontal slider container: GUI.HorizontalSlider keeps sliderValue between minValue and
 * maxValue, and drawAsIntSlider rounds it to a whole number on each event.
 */
using UnityEngine;
using XGUI.Helpers;
[AddComponentMenu("XGUI/Slider Horizontal")]
public class XGUIHorizontalSlider : XGUIContainer {


    public float sliderValue;
    public float minValue;
    public bool drawAsIntSlider;
    public float maxValue=10;

    [ShowExtendedGUISkin("skin")]
    public string thumbStyle="horizontalsliderthumb";

    public override void OnEnable()
    {
        base.OnEnable();

        // Fills in a default track style only when none is named; the thumb style comes from
        // thumbStyle.
        if (containerSettings != null && string.IsNullOrEmpty(containerSettings.guiStyleName))
        {
            containerSettings.guiStyleName = "horizontalslider";
        }
    }

    public override void OnXGUI(Event current, XGUIContainer owner)
    {

        guiEnabledInHierarchy = GetOnGuiEnabledInHierarchy(owner);

        if (!guiEnabledInHierarchy && current.type != EventType.Repaint)
        {
            return;
        }

        if(containerSettings==null){
            return;
        }
        Rect position =containerSettings.CalculatePosition(owner, this, current);

        // The rotation covers both the slider and its children; the nested RotateBegin in
        // IterateContainers does nothing for the same settings.
        containerSettings.rotationSettings.RotateBegin(position, containerSettings.screenPosition);

        
        sliderValue =GUI.HorizontalSlider(position, sliderValue, minValue, maxValue, containerSettings.guiStyleName,thumbStyle);

        if (drawAsIntSlider)
        {
            // Rounds to the nearest whole number, so 3.6 becomes 4.
            sliderValue = Mathf.RoundToInt(sliderValue);
        }
        
        IterateContainers(current,this);
        containerSettings.rotationSettings.RotateEnd();
    }
}
