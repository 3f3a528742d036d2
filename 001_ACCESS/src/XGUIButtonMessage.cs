/*
 * When pressed, sends each listed message in order with the button as sender; Start wires
 * OnButtonPressed into the inherited onButtonPressed callback.
 */
using System.Collections.Generic;
using UnityEngine;
using ACCESS.Message;

[AddComponentMenu("XGUI/Button Message")]
public class XGUIButtonMessage : XGUIButton
{
    public List<MessageName> messages;

    void Start()
    {
        // Упрощение для нажатий в установке связей
        onButtonPressed = OnButtonPressed;
    }

    public void OnButtonPressed()
    {
        int countOfMessagens = messages.Count;
        for (int mi = 0; mi < countOfMessagens; mi++)
        {
            Manager.MessageCall(this, messages[mi]);
        }
    }
}
