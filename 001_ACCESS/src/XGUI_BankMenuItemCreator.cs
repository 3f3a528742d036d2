/*
 * Waits until GoogleDriveLoader.Bank is loaded, hides the template row, then clones it once per
 * bank entry. Each clone is filled with SetData and parented beside the template with a drawing
 * order matching its index. Finally the holder container rescans its hierarchy so it picks up the
 * clones.
 */
using System.Collections;
using Assets.Scripts.GoogleDrive;
using Assets.Scripts.GoogleDrive.Tables;
using UnityEngine;

public class XGUI_BankMenuItemCreator : MonoBehaviour
{
    public XGUI_BankMenuItem sourceContainer;
    public XGUIContainer holderContainer;

    IEnumerator Start()
    {
        // Polls every 0.1 seconds and keeps waiting for as long as the bank stays null.
        while (GoogleDriveLoader.Bank == null)
            yield return new WaitForSeconds(0.1f);

        var count = GoogleDriveLoader.Bank.Count;
        if (sourceContainer == null)
            yield break;

        sourceContainer.gameObject.SetActive(false);


        sourceContainer.enabled = false;
        var sourceXguiCont = sourceContainer.GetComponent<XGUIContainer>();
        if (sourceXguiCont)
        {
            // The template is removed from the holder's list so that only the clones take part in
            // drawing.
            holderContainer.containers.Remove(sourceXguiCont);
            sourceXguiCont.containerSettings.drawingOrder = 0;
        }


        for (int i = 0; i < count; i++)
        {

            BankTableItem item = GoogleDriveLoader.Bank[i];

            var go = Instantiate(sourceContainer.gameObject) as GameObject;

            if (go != null)
            {
                // Clones are copied from the deactivated template, so each one must be activated
                // explicitly.
                go.SetActive(true);

                go.name += "_" + i;

                var cnt = go.GetComponent<XGUI_BankMenuItem>();

                if (cnt != null)
                {
                    cnt.enabled = true;
                    cnt.SetData(item);

                    go.transform.parent = sourceContainer.transform.parent;

                    // Row order follows table order: row i gets drawing order i + 1 (0 counts as unset).
                    go.GetComponent<XGUIContainer>().containerSettings.drawingOrder = i + 1;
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

}
