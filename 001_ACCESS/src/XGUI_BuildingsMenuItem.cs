/*
 * Holds one building's values and, on Start, writes them into whichever text containers are
 * assigned, using the Russian name and description. Time is shown by treating the contTime text as
 * a format string and filling it with hours, minutes and seconds.
 */
using System;
using UnityEngine;

public class XGUI_BuildingsMenuItem : MonoBehaviour
{
    public XGUIContainer imageContainer;
    
    public string NameRus;
    public string NameEng;
    public XGUIContainer contTitle;

    public int Level;
    public XGUIContainer contLevel;

    public float CostTau;
    public XGUIContainer contCostTau;

    public float CostArg;
    public XGUIContainer contCostArg;

    public float Time;
    public XGUIContainer contTime;

    public float BoostTau;
    public XGUIContainer contBoostTau;

    public float CapacityArg;
    public XGUIContainer contCapacityArg;

    public float CapacityAnt;
    public XGUIContainer contCapacityAnt;

    public string DescriptionRu;
    public string DescriptionEn;
    public XGUIContainer contDescription;
    public float CostAnt;
    public XGUIContainer contCostAnt;

    void Start()
    {
        if (contTitle)
            contTitle.guiContent.text = NameRus;

        if (contLevel)
            contLevel.guiContent.text = Level.ToString();

        if (contCostTau)
            contCostTau.guiContent.text = CostTau.ToString();

        if (contCostArg)
            contCostArg.guiContent.text = CostArg.ToString();

        if (contTime)
            ConvertTime(Time, contTime);

        if (contBoostTau)
            contBoostTau.guiContent.text = BoostTau.ToString();

        if (contCapacityArg)
            contCapacityArg.guiContent.text = CapacityArg.ToString();

        if (contCapacityAnt)
            contCapacityAnt.guiContent.text = CapacityAnt.ToString();

        if (contDescription)
            contDescription.guiContent.text = DescriptionRu;

        if (contCostAnt)
            contCostAnt.guiContent.text = CostAnt.ToString();
    }

    void ConvertTime(float time, XGUIContainer cont)
    {
        // NaN or float.MinValue shows as zero. For example, 3725 seconds gives 1, 2 and 5 for
        // placeholders {0}, {1} and {2}.
        var t = float.IsNaN(time) || time == float.MinValue ? TimeSpan.Zero : TimeSpan.FromSeconds(time);

        // Hours excludes whole days, so 90000 seconds shows as 1 hour.
        cont.guiContent.text = string.Format(cont.guiContent.text, t.Hours, t.Minutes, t.Seconds);
    }
}
