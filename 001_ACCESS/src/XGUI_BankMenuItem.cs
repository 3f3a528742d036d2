/*
 * Fills two text containers of a bank menu row. Their current text is used as a format string with
 * the row's Tau, Voice and Bonus, and Bonus defaults to 0.
 */
using Assets.Scripts.GoogleDrive;
using Assets.Scripts.GoogleDrive.Tables;
using UnityEngine;

public class XGUI_BankMenuItem : MonoBehaviour {
    public XGUIContainer textContainer;
    public XGUIContainer textAddContainer;

        public void SetData(BankTableItem item)
        {
            if (textContainer)
                textContainer.guiContent.text = string.Format(textContainer.guiContent.text, item.Tau, item.Voice);
            if(textAddContainer)
                textAddContainer.guiContent.text = string.Format(textAddContainer.guiContent.text, item.Bonus ?? 0);
        }

    }
