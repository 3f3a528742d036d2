/*
 * Fires on mouse down over the box collider while enabled. OnMouseDown is virtual so
 * AccessOnMouseDrag can silence it.
 */
using UnityEngine;
using ACCESS.Attributes;

[RequireComponent(typeof(BoxCollider))]
[Group("Mouse/Mobile")]
public class AccessOnPress : AccessEventHandler {

    public override void OnEvent(params object[] data) {
        if (!enabled) {
            return;
        }
        base.OnEvent(data);
    }

    protected virtual void OnMouseDown() {
        OnEvent();
    }
}
