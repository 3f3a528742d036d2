using UnityEngine;
using ACCESS.Attributes;

[RequireComponent(typeof(BoxCollider))]
[Group("Tower Defense/Mouse")]
public class AccessOnMouseDrag : AccessOnPress {

    /// <summary>
    /// A disabled component swallows the drag event.
    /// </summary>
    public override void OnEvent(params object[] data) {
        if (!enabled) {
            return;
        }
        base.OnEvent(data);
    }

    protected override void OnMouseDown() {
        // Fires on drag only, not on the press it inherits.
    }

    void OnMouseDrag() {
        OnEvent();
    }
}
