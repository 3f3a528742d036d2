/*
 * Fires the inherited event when the renderer stops being visible. With controllCamera set, it
 * fires only if the renderer's bounds also lie outside that camera's frustum; with no camera,
 * every such callback fires. isVisible holds the latest result from both callbacks.
 */
using UnityEngine;
using ACCESS.Attributes;

[Group("Camera")]
public class AccessOnBecameInvisible : AccessEventHandler {
    public Camera controllCamera;
    public bool recalculateFrustumPlanes;

    [SerializeField]
    private bool isVisible;
    private Plane[] _planes;

    void OnBecameInvisible() {
        if (controllCamera != null) {
            // Planes are computed once and reused unless recalculateFrustumPlanes is set, so a
            // moving camera needs that flag for the test to follow it.
            if (recalculateFrustumPlanes || _planes == null) {
                _planes = GeometryUtility.CalculateFrustumPlanes(controllCamera);
            }
            isVisible = GeometryUtility.TestPlanesAABB(_planes, renderer.bounds);
            if (enabled && !isVisible) {
                OnEvent();
            }
        }
        else {
            isVisible = false;
            if (enabled) {
                OnEvent();
            }
        }
    }

    void OnBecameVisible() {
        if (controllCamera != null) {
            if (recalculateFrustumPlanes || _planes == null) {
                _planes = GeometryUtility.CalculateFrustumPlanes(controllCamera);
            }
            isVisible = GeometryUtility.TestPlanesAABB(_planes, renderer.bounds);
        }
        else {
            isVisible = true;
        }
    }
}
