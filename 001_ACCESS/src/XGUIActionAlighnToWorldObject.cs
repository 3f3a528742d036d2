using UnityEngine;
using XGUI.Helpers;

/// <summary>
/// Keeps controlledContainer at the screen position of worldObject, on enable and every frame.
/// </summary>
public class XGUIActionAlighnToWorldObject : MonoBehaviour
{
    public XGUIContainer controlledContainer;
    public Transform worldObject;

    protected void OnEnable()
    {
        AlighnContainer();
    }

    protected void Update()
    {
        AlighnContainer();
    }

    /// <summary>
    /// Writes the world object's screen point into the container's x and y, in pixels or in percent
    /// of its owner as each inPercents flag says; the container's layoutAnchor still applies.
    /// </summary>
    void AlighnContainer()
    {
        if (!controlledContainer || !worldObject || !Camera.main || controlledContainer.containerSettings == null)
        {
            return;
        }

        Vector3 screenPoint = Camera.main.WorldToScreenPoint(worldObject.position);

        // A child container is placed relative to its owner (the container on its parent object),
        // a root one relative to the screen.
        Transform parent = controlledContainer.transform.parent;
        XGUIContainer owner = parent ? parent.GetComponent<XGUIContainer>() : null;
        Rect ownerRect = owner && owner.containerSettings != null ? owner.containerSettings.GetScreenRect() : new Rect(0, 0, Screen.width, Screen.height);

        // Screen y grows upward, GUI y downward.
        float x = screenPoint.x - ownerRect.x;
        float y = Screen.height - screenPoint.y - ownerRect.y;

        RectLayouted position = controlledContainer.containerSettings.position;
        position.x.value = position.x.inPercents ? x * 100f / ownerRect.width : x;
        position.y.value = position.y.inPercents ? y * 100f / ownerRect.height : y;
    }
}
