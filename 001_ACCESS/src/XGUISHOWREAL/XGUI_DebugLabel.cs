using UnityEngine;
#if !UNITY_3_5
#endif

namespace XGUISHOWREAL
{
    public class XGUI_DebugLabel : MonoBehaviour
    {
        public XGUIContainer label;

        // Update is called once per frame
        void Update()
        {
            label.guiContent.text = GUIUtility.hotControl.ToString();
        }
    }
}
