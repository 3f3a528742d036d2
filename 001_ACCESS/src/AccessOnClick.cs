/*
 * Fires on a mouse click through the collider, gated by guiBase.isOver, the collider's enabled
 * flag and this component's enabled flag.
 */
using UnityEngine;
using ACCESS.Attributes;

[RequireComponent(typeof(Collider))]
[Group("Mouse/Mobile")]
public class AccessOnClick : AccessEventHandler {

    public override void OnEvent(params object[] data) {
        // Passing true as the first argument skips the isOver and component enabled checks and
        // forwards no data; the collider checks still apply.
        if(_Collider(true)!=null && 
            _Collider(false).enabled &&
            data != null && data.Length>0 && data[0] is bool && (bool)data[0]) 
        {
            base.OnEvent();
            return;
        }
        if (!guiBase.isOver) {
            return;
        }
        if (_Collider(true) == null || !_Collider(false).enabled) {
            return;
        }
        if (!enabled) {
            return;
        }
        base.OnEvent(data);
    }

    void OnMouseUpAsButton() {
        OnEvent();
    }
}
