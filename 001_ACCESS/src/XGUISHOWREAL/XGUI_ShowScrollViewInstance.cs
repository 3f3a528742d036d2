/*
 * Holds the text container reference for one scroll view entry.
 */
namespace XGUISHOWREAL
{
    using UnityEngine;

    public class XGUI_ShowScrollViewInstance : MonoBehaviour
    {
        public XGUIContainer contElementText;
    }
}
