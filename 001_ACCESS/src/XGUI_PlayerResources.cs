using System.Collections;
using UnityEngine;

public class XGUI_PlayerResources : MonoBehaviour
{
    public XGUIContainer indicatorArg;
    public XGUIContainer indicatorArgScale;

    public XGUIContainer indicatorTau;
    public XGUIContainer indicatorTauScale;

    /// <summary>
    /// Restarted on every enable, because disabling the object stops its coroutines.
    /// </summary>
    void OnEnable()
    {
        StartCoroutine("PlayerDataWatcher");
    }


    private IEnumerator PlayerDataWatcher()
    {
        while (true)             // Kind of an infinite loop - as long as this script is enabled.
        {
            yield return new WaitForSeconds(0.25f); // Wait for a quarter of a second in between checks.
            UpdateData();
        }
    }

    private void UpdateData()
    {
        // The displayed maximum is fixed at 9999; the scale indicators are not updated here.
        var arg = PlayerData.data.GetMoney(TypeMoney.arg);
        var tau = PlayerData.data.GetMoney(TypeMoney.tau);

        indicatorArg.guiContent.text = string.Format("{0}/{1}", arg, 9999);
        indicatorTau.guiContent.text = string.Format("{0}/{1}", tau, 9999);
    }
}
