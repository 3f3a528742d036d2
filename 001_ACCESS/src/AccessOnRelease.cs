/*
 * Fires on mouse release after a press that began on the box collider.
 */
using UnityEngine;
using ACCESS.Attributes;

[RequireComponent(typeof(BoxCollider))]
[Group("Mouse/Mobile")]
public class AccessOnRelease : AccessEventHandler {

    void OnMouseUp() {
        OnEvent();
    }
}
