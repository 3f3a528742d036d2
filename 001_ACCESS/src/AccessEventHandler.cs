using System.Collections.Generic;
using UnityEngine;
using ACCESS.FSM;
using ACCESS.Message;

/// <summary>
/// Base of the ACCESS handlers: OnEvent sends the listed messages with the event's data, and the
/// enable, disable and destroy messages are handed to the overridable A* methods.
/// </summary>
public class AccessEventHandler : MonoBehaviour {

    public List<MessageName> messages;
    public bool usingFsm;
    public FSMStates[] fsmStates;

    private Collider _collider;
    private XGUIContainer _guiBase;

    /// <summary>
    /// The XGUI container on this object; its isOver tells whether the pointer is over it.
    /// </summary>
    public XGUIContainer guiBase {
        get {
            if (_guiBase == null) {
                _guiBase = GetComponent<XGUIContainer>();
            }
            return _guiBase;
        }
    }

    void OnEnable() {
        AOnEnable();
    }

    void OnDisable() {
        AOnDisable();
    }

    void OnDestroy() {
        AOnDestroy();
    }

    internal virtual void AOnEnable() {
    }

    internal virtual void AOnDisable() {
    }

    internal virtual void AOnDestroy() {
    }

    /// <summary>
    /// Returns the cached collider; refresh looks it up again first.
    /// </summary>
    protected Collider _Collider(bool refresh) {
        if (refresh || _collider == null) {
            _collider = collider;
        }
        return _collider;
    }

    public virtual void OnEvent(params object[] data) {
        int countOfMessages = (messages != null ? messages.Count : 0);
        for (int mi = 0; mi < countOfMessages; mi++) {
            Manager.MessageCall(this, messages[mi], data);
        }
    }
}
