/*
 * Registers AlighnToWorldObject for every listed message. When one arrives, the controlled
 * container is switched off, given the sending MonoBehaviour's transform as its world object, and
 * switched on again.
 */
using UnityEngine;
using ACCESS.Message;
[AddComponentMenu("XGUI/Towry/Action/Alighn to World Object")]
public class XGUIActionBuildingsMenu : XGUIActionAlighnToWorldObject
{
    public MessageName[] messages;
    public bool getWorldObjectFromMessage = true;

    void Start()
    {
        foreach (var item in messages)
        {
            Manager.MessageRegister(this, item, new Manager.AllInOne(AlighnToWorldObject));
        }
    }

    void AlighnToWorldObject()
    {
        MonoBehaviour sender = Manager.CurrentSender as MonoBehaviour;

        if (sender && controlledContainer)
        {
            controlledContainer.gameObject.SetActive(false);
            worldObject = sender.gameObject.transform;
            controlledContainer.gameObject.SetActive(true);
        }
    }
}
