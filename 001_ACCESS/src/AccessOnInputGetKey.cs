/*
 * Fires in every frame while key or any alternative key is held.
 */
using UnityEngine;
using ACCESS.Attributes;

[Group("Input")]
public class AccessOnInputGetKey : AccessEventHandler {

    public KeyCode key;
    public KeyCode[] alternativeKeys;

    void Update() {
        if (Input.GetKey(key)) {
            OnEvent();
        }
        else if (alternativeKeys != null) {
            // The primary key is checked first. Alternatives are scanned last to first, and the
            // break keeps it to one event per frame.
            for (int i = alternativeKeys.Length - 1; i >= 0; --i) {
                if (Input.GetKey(alternativeKeys[i])) {
                    OnEvent();
                    break;
                }
            }
        }
    }
}
