/*
 * Extends the message button: a press sends each listed message, then flips the active state of
 * every object in both lists. OnButtonPressed hides the base method rather than overriding it, so
 * Start assigns this version to onButtonPressed.
 */
using UnityEngine;
using System.Collections.Generic;
using ACCESS.Message;

[AddComponentMenu("XGUI/Button Switcher")]
public class XGUIButtonSwitcher : XGUIButtonMessage
{
    public List<GameObject> objectsForActivation;
    public List<GameObject> objectsForDeactivations;

    void Start()
    {
        // Упрощение для нажатий в установке связей
        onButtonPressed = OnButtonPressed;
    }
    public new void OnButtonPressed()
    {
        int count = messages.Count;
        for (int mi = 0; mi < count; mi++)
        {
            Manager.MessageCall(this, messages[mi]);
        }
        count = objectsForActivation.Count;
        for (int mi = 0; mi < count; mi++)
        {
            objectsForActivation[mi].SetActive(!objectsForActivation[mi].activeSelf);
        }

        count = objectsForDeactivations.Count;
        for (int mi = 0; mi < count; mi++)
        {
            objectsForDeactivations[mi].SetActive(!objectsForDeactivations[mi].activeSelf);
        }
    }
}
