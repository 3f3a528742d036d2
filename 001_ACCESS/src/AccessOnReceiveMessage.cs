/*
 * Fires the inherited event whenever any of its message names arrives. On enable it registers a
 * handler for messageName and for each entry of moreMessageNames; on disable it unregisters them.
 * OnMessageReceived is virtual, so subclasses can act before firing or replace it.
 */
using UnityEngine;
using ACCESS.Message;
using System.Collections.Generic;
using ACCESS.Attributes;

[Group("Messages")]
public class AccessOnReceiveMessage : AccessEventHandler {

    public MessageName messageName;
    public MessageName[] moreMessageNames;
    /// <summary>
    /// Inspector state only; HideInInspector keeps it out of the default editor while it still
    /// serializes.
    /// </summary>
    [HideInInspector] public bool moreMessageNamesFoldoutOpen;
    public List<Component> sender;

    internal override void AOnEnable() {
        Manager.MessageRegister(this, messageName.ConvertToString(), OnMessageReceived);
        if (moreMessageNames != null) {
            for (int i = 0, iLen = moreMessageNames.Length; i < iLen; ++i) {
                Manager.MessageRegister(this, moreMessageNames[i].ConvertToString(), OnMessageReceived);
            }
        }
    }

    internal override void AOnDisable() {
        Manager.MessageUnRegister(this, messageName.ToString(), OnMessageReceived);
        if (moreMessageNames != null) {
            for (int i = 0, iLen = moreMessageNames.Length; i < iLen; ++i) {
                Manager.MessageUnRegister(this, moreMessageNames[i].ToString(), OnMessageReceived);
            }
        }
    }

    public virtual void OnMessageReceived() {
        OnEvent();
    }
}
