using UnityEngine;

[AddComponentMenu("XGUI/Window")]
public class XGUIWindow : XGUIContainer
{
    #region Поля

    private XGUIOnGUI guiDriver;

    #endregion
    #region MonoBehaviour Members

    public override void OnEnable()
    {
        // The driver is looked up on the root object; OnXGUI retries if it was not found.
        if (guiDriver == null)
            guiDriver = transform.root.GetComponent<XGUIOnGUI>();
    }

    private void OnDisable()
    {
        if (guiDriver)
            guiDriver.useGUILayout = false;
    }

    public override void OnXGUI(Event current, XGUIContainer owner = null)
	{
		if (guiDriver == null)
            guiDriver = transform.root.GetComponent<XGUIOnGUI>();

        // GUI.Window needs GUILayout, so it is enabled on the driver every pass.
        if (guiDriver)
            guiDriver.useGUILayout = true;

        guiEnabledInHierarchy = GetOnGuiEnabledInHierarchy(owner);

        if (!guiEnabledInHierarchy && current.type != EventType.Repaint)
			return;

        var position = containerSettings.CalculatePosition(owner, this, current);

        var style = GetStyle();

        if (owner == null || _isInsideParentContainer)
        {
            // The returned rect is stored so a dragged window keeps its place, in the units (pixels
            // or percent of the owner) and from the anchor the position is kept in.
            Rect moved = GUI.Window(containerId, position, Window, guiContent, style);
            Rect ownerRect = owner != null ? owner.containerSettings.GetLastCalculatedPosition() : new Rect(0, 0, Screen.width, Screen.height);
            Vector2 anchor = XGUI.Helpers.Extentions.CalculateXGUILayouts(new Rect(0, 0, moved.width, moved.height), containerSettings.layoutAnchor, ownerRect).position;
            containerSettings.position.x.value = (moved.x - anchor.x) * (containerSettings.position.x.inPercents ? 100f / ownerRect.width : 1f);
            containerSettings.position.y.value = (moved.y - anchor.y) * (containerSettings.position.y.inPercents ? 100f / ownerRect.height : 1f);
        }
	}


    #endregion

    private void Window(int id)
    {
        // GUI.Window already runs this in window space, so no group of its own is opened.
        IterateContainers(Event.current, this, false);
        // DragWindow comes last so the children get events first; the whole window drags.
        GUI.DragWindow(new Rect(0, 0, containerSettings.GetLastCalculatedPosition().width, containerSettings.GetLastCalculatedPosition().height));
    }
}
