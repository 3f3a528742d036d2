/*
 * Fires when a mouse press and its release both land on this collider.
 */
using UnityEngine;
using ACCESS.Attributes;

[Group("Mouse")]
public class AccessOnMouseUpAsButton : AccessEventHandler {

    void OnMouseUpAsButton() {
        OnEvent();
    }
}
