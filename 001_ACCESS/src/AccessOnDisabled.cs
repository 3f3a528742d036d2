/*
 * Fires the inherited event on disable until the callback registered with
 * Manager.OnClearListenersRegister runs; after that, disables stay silent.
 */
using ACCESS.Message;
using UnityEngine;

public class AccessOnDisabled : AccessEventHandler {
    
    private bool _valid = true;

    void Start() {
        _valid = true;
        Manager.OnClearListenersRegister(delegate {
            _valid = false;
        });
    }

    internal override void AOnDisable() {
        if (_valid) {
            OnEvent();
        }
    }
}
