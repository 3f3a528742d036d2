/*
 * Fires in the frame that key or an alternative key goes down.
 */
using UnityEngine;
using ACCESS.Attributes;

[Group("Input")]
public class AccessOnInputGetKeyDown : AccessEventHandler {
    
    public KeyCode key;
    public KeyCode[] alternativeKeys;

    void Update() {
        if (Input.GetKeyDown(key)) {
            OnEvent();
        }
        else if (alternativeKeys != null) {
            // The primary key is checked first. Alternatives are scanned last to first, and the
            // break keeps it to one event per frame.
            for (int i = alternativeKeys.Length - 1; i >= 0; --i) {
                if (Input.GetKeyDown(alternativeKeys[i])) {
                    OnEvent();
                    break;
                }
            }
        }
    }
	
}
