using UnityEngine;

/// <summary>
/// Scroll view; the game uses its auto layout settings.
/// </summary>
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
}
