/*
 * Fires in the frame that key or an alternative key is released.
 */
using UnityEngine;
using ACCESS.Attributes;

[Group("Input")]
public class AccessOnInputGetKeyUp : AccessEventHandler {
    
    public KeyCode key;
    public KeyCode[] alternativeKeys;

	void Update () {
	    if (Input.GetKeyUp(key)) {
            OnEvent();
        }
        else if (alternativeKeys != null) {
            // The primary key is checked first. Alternatives are scanned last to first, and the
            // break keeps it to one event per frame.
            for (int i = alternativeKeys.Length - 1; i >= 0; --i) {
                if (Input.GetKeyUp(alternativeKeys[i])) {
                    OnEvent();
                    break;
                }
            }
        }
	}
}
