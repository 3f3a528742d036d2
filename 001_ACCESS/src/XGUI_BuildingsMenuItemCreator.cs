/*
 * Waits for GoogleDriveLoader.Buildings, then clones a hidden template row once per building. Each
 * clone receives every public field of the table item whose name and type match a public field of
 * XGUI_BuildingsMenuItem, and Time is set separately in seconds. An image is picked by NameEng
 * from the XGUI_MenuItemImage on this object. Clones are parented beside the template, ordered by
 * index starting from 1, and the holder rescans its hierarchy at the end.
 */
using System.Collections;
using Assets.Scripts.GoogleDrive;
using Assets.Scripts.GoogleDrive.Tables;
using UnityEngine;

public class XGUI_BuildingsMenuItemCreator : MonoBehaviour
{
    public XGUI_BuildingsMenuItem sourceContainer;
    public XGUIContainer holderContainer;

    private XGUI_MenuItemImage menuItemImage;

    IEnumerator Start()
    {
        // This lookup is optional; without the component, clones keep the template's image.
        menuItemImage = GetComponent<XGUI_MenuItemImage>();

        while (GoogleDriveLoader.Buildings == null)
            yield return new WaitForSeconds(0.1f);

        var count = GoogleDriveLoader.Buildings.Count;
        if (sourceContainer == null)
            yield break;

        sourceContainer.gameObject.SetActive(false);


        sourceContainer.enabled = false;
        var sourceXguiCont = sourceContainer.GetComponent<XGUIContainer>();
        if (sourceXguiCont)
        {
            holderContainer.containers.Remove(sourceXguiCont);
            sourceXguiCont.containerSettings.drawingOrder = 0;
        }


        for (int i = 0; i < count; i++)
        {

            BuildingsTableItem item = GoogleDriveLoader.Buildings[i];

            var go = Instantiate(sourceContainer.gameObject) as GameObject;

            if (go != null)
            {
                go.SetActive(true);
                // The clone takes the English name when there is one, otherwise Clone_ plus its
                // index.
                go.name = !string.IsNullOrEmpty(item.NameEng) ? item.NameEng : "Clone_" + i;

                var cnt = go.GetComponent<XGUI_BuildingsMenuItem>();

                if (cnt != null)
                {
                    cnt.enabled = true;

                    // Reflection copies only fields whose name and exact type match. A type
                    // mismatch, such as the item's TimeSpan Time against the float field, is
                    // skipped.
                    foreach (var itemFinfo in item.GetType().GetFields())
                    {
                        var fieldInfo = cnt.GetType().GetField(itemFinfo.Name);

                        if (fieldInfo != null && fieldInfo.FieldType == itemFinfo.FieldType)
                        {
                            fieldInfo.SetValue(cnt, itemFinfo.GetValue(item));
                        }
                    }

                    // Time is converted here because the item holds a TimeSpan while the row
                    // expects seconds as a float.
                    cnt.Time = (float)item.Time.TotalSeconds;

                    go.transform.parent = sourceContainer.transform.parent;

                    go.GetComponent<XGUIContainer>().containerSettings.drawingOrder = i + 1;

                    SetImageFromHolder(cnt);
                }
            }
        }

        if (holderContainer != null)
        {
            sourceContainer.enabled = false;
            if (sourceXguiCont != null)
                sourceXguiCont.enabled = false;

            holderContainer.RescanHierarchy(true);
        }
    }

    void SetImageFromHolder(XGUI_BuildingsMenuItem cnt)
    {
        if (menuItemImage == null)
            return;

        var lenght = menuItemImage.images.Length;

        for (int i = 0; i < lenght; i++)
        {
            // The first image whose keyWord equals NameEng is used. With no match, the image is
            // left unchanged.
            if (menuItemImage.images[i].keyWord == cnt.NameEng)
            {
                if (cnt.imageContainer != null)
                {
                    cnt.imageContainer.guiContent.image = menuItemImage.images[i].image;
                }
                return;
            }
        }
    }
}
