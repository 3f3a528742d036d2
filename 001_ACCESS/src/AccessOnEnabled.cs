/*
 * Fires on enable, either at once or one frame later by a coroutine.
 */
using UnityEngine;
using System.Collections;

public class AccessOnEnabled : AccessEventHandler {

    public bool waitOneFrame;

    internal override void AOnEnable() {
        if (!waitOneFrame) {
            OnEvent();
        }
        else if (Application.isPlaying) {
            StartCoroutine("WaitOneFrame");
        }
    }

    private IEnumerator WaitOneFrame() {
        yield return null;
        OnEvent();
    }
}
