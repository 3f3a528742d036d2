/*
 * Fires when another collider enters this object's trigger collider.
 */
using UnityEngine;
using ACCESS.Attributes;

[Group("Trigger")]
public class AccessOnTriggerEnter : AccessEventHandler {

    void OnTriggerEnter(Collider other) {
        OnEvent();
    }
}
