using UnityEngine;

#if !UNITY_3_5
using System;
#endif
namespace XGUISHOWREAL
{
    public class XGUI_ShowScrollView : MonoBehaviour
    {

        public int count;
        public GameObject source;
        
        int _totalMaxCount;

        void Start()
        {
            source.transform.parent = null;
            UpdateChildrens(count);

        }

        public void UpdateChildrens(int childrensCount)
        {
            if (_totalMaxCount > 0)
            {
                int itCheak = 0;
                foreach (Transform item in transform)
                {
                    item.gameObject.SetActive(itCheak++ < childrensCount);
                }
            }
            else
            {
                source.SetActive(true);
                source.transform.parent = null;
                for (int i = 0; i < childrensCount; i++)
                {
                    GameObject newTable = GameObject.Instantiate(source) as GameObject;

                    newTable.name = newTable.name.Replace("Clone", (i + 1).ToString());

                    XGUI_ShowScrollViewInstance instance = newTable.GetComponent<XGUI_ShowScrollViewInstance>();
                    instance.contElementText.guiContent.text = string.Format(instance.contElementText.guiContent.text, i + 1);
                    instance.transform.parent = transform;
                }

                source.gameObject.SetActive(false);
                _totalMaxCount = childrensCount;

                //FINAL INIT ALL
                UpdateChildrens(childrensCount);
            }
            GetComponent<XGUIContainer>().RescanHierarchy(false);
        }

   }
}
