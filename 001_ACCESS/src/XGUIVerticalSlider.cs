/*
 * Draws a vertical slider between rotation begin and end calls, keeps its value within minValue
 * and maxValue, can round it, then passes the event to child containers.
 */
using UnityEngine;

[AddComponentMenu("XGUI/Slider Vertical")]
public class XGUIVerticalSlider : XGUIContainer
{
    #region Параметры (редактируемые)

    public float sliderValue;
    public float minValue;
    public float maxValue = 10;
    /// <summary>
    /// Names the skin style used to draw the slider thumb.
    /// </summary>
    [XGUI.Helpers.ShowExtendedGUISkin("skin")]
    public string thumbStyle = "verticalsliderthumb";
    public bool drawAsIntSlider = false;

    #endregion

    #region MonoBehaviour Members

    public override void OnEnable()
    {
        base.OnEnable();

        // An empty style name falls back to "verticalslider" once enabled.
        if (containerSettings != null)
        {
            if (string.IsNullOrEmpty(containerSettings.guiStyleName))
                containerSettings.guiStyleName = "verticalslider";
        }
    }

    public override void OnXGUI(Event current, XGUIContainer owner)
	{
		guiEnabledInHierarchy = GetOnGuiEnabledInHierarchy(owner);

		if (!guiEnabledInHierarchy && current.type != EventType.Repaint)
			return;

        // Returning before RotateBegin keeps the rotate calls paired.
        if (containerSettings == null)
			return;

        Rect position = containerSettings.CalculatePosition(owner, this, current);
        containerSettings.rotationSettings.RotateBegin(position, containerSettings.screenPosition);
        sliderValue = GUI.VerticalSlider(position, sliderValue, minValue, maxValue, containerSettings.guiStyleName, thumbStyle);

        // Rounding after the slider snaps the stored value, e.g. 3.6 becomes 4.
        if (drawAsIntSlider)
            sliderValue = Mathf.RoundToInt(sliderValue);

        IterateContainers(current, this, true);

        containerSettings.rotationSettings.RotateEnd();
    }

    #endregion
}
