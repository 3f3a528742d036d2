/*
 * While enabled with usingFsm set, listens for a bool message named after each entry in fsmStates.
 * It fires the inherited event when a message carries false.
 */
using UnityEngine;
using ACCESS.Message;
using ACCESS.Attributes;
using ACCESS.FSM;

[Group("FSM")]
public class AccessOnFsmStateDisabled : AccessEventHandler {

    internal override void AOnEnable() {
        if (!usingFsm) {
            return;
        }
        int fsmNums = (fsmStates != null ? fsmStates.Length : 0);
        if (fsmStates != null) for (int f = 0; f < fsmNums; f++) {
            Manager.MessageRegister<bool>(this, fsmStates[f].ConvertToString(), OnStateEnabled);
        }
    }

    internal override void AOnDisable() {
        // Unregistering runs whether or not usingFsm is set, and a null fsmStates skips both
        // loops.
        int fsmNums = (fsmStates != null ? fsmStates.Length : 0);
        if (fsmStates != null) for (int f = 0; f < fsmNums; f++) {
            Manager.MessageUnRegister<bool>(this, fsmStates[f].ToString(), OnStateEnabled);
        }
    }

    void OnStateEnabled(bool stateEnabled) {
        if (!stateEnabled && usingFsm && enabled) {
            OnEvent();
        }
    }
}
