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

        var isInsideParentContainer = _isInsideParentContainer;

        if (owner == null || isInsideParentContainer)
        {
            // The returned rect is stored so a dragged window keeps its place.
            containerSettings.position.SetRect(GUI.Window(containerId, position, Window, guiContent, style));
        }
	}


    #endregion

    private void Window(int id)
    {
        IterateContainers(Event.current, this, true);
        // DragWindow comes last so the children get events first.
        GUI.DragWindow(containerSettings.GetLastCalculatedPosition());
    }
}
