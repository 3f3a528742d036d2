using UnityEngine;
using XGUI.Helpers;

/// <summary>
/// Plain scroll view: draws its box, then its children inside a vertically scrolling view.
/// </summary>
[AddComponentMenu("XGUI/XGUI ScrollView")]
public class XGUIScrollView : XGUIContainer
{
    /// <summary>
    /// Automatic placement of the children of a scroll view.
    /// </summary>
    [System.Serializable]
    public class AutoLayoutSettings
    {
        public bool autoLayouting;
        /// <summary>
        /// -1 or less disables wrapping.
        /// </summary>
        public int maxContainersPerLine = -1;
        public float horizontalPadding;
        public float verticalPadding;
    }

    [ShowInBox(1, 1, 1, 1)]
    public AutoLayoutSettings autoLayoutSettings = new AutoLayoutSettings();

    public Vector2 scrollPosition = Vector2.zero;

    public override void OnXGUI(Event current, XGUIContainer owner)
    {
        guiEnabledInHierarchy = GetOnGuiEnabledInHierarchy(owner);
        if (!guiEnabledInHierarchy && current.type != EventType.Repaint)
        {
            return;
        }

        if (containerSettings == null)
        {
            return;
        }

        Rect position = containerSettings.CalculatePosition(owner, this, current);
        if (owner != null && !_isInsideParentContainer)
        {
            return;
        }

        GUI.Box(position, guiContent, GetStyle() ?? GUIStyle.none);

        // The content is as wide as the view, so only the height scrolls; auto layout stacks the
        // children and gives that height, otherwise it reaches down to the lowest child.
        float height = autoLayoutSettings.autoLayouting ? CalculateContainersHeight(current, this, autoLayoutSettings) : GetLowestChildBottom();
        if (height < position.height)
        {
            height = position.height;
        }

        scrollPosition = GUI.BeginScrollView(position, scrollPosition, new Rect(0, 0, position.width, height), GUIStyle.none, GUI.skin.verticalScrollbar);
        // BeginScrollView already opened the group for the children.
        IterateContainers(current, this, false);
        GUI.EndScrollView(true);
    }

    /// <summary>
    /// Children are placed in content coordinates, so the visible part starts at scrollPosition.
    /// </summary>
    public override bool IsInsideParentContainer(XGUIContainer child, Event current)
    {
        Rect last = containerSettings.GetLastCalculatedPosition();
        return new Rect(scrollPosition.x, scrollPosition.y, last.width, last.height).Intersect(child.containerSettings.GetLastCalculatedPosition());
    }

    /// <summary>
    /// Uses the children's last calculated rects (those of the previous frame until they are drawn).
    /// </summary>
    float GetLowestChildBottom()
    {
        float bottom = 0;
        int count = containers != null ? containers.Count : 0;
        for (int i = 0; i < count; i++)
        {
            XGUIContainer c = containers[i];
            if (c != null && c.gameObject.activeInHierarchy && c.containerSettings != null && c.containerSettings.GetLastCalculatedPosition().yMax > bottom)
            {
                bottom = c.containerSettings.GetLastCalculatedPosition().yMax;
            }
        }
        return bottom;
    }
}
