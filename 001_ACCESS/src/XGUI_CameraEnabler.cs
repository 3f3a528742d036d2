/*
 * Disables the main camera while this component is enabled and re-enables that same camera when it
 * is disabled.
 */
using UnityEngine;

public class XGUI_CameraEnabler : MonoBehaviour
{
    private Camera _mainCamera;
    void OnEnable()
    {
        _mainCamera = Camera.main;
        if (_mainCamera != null)
            _mainCamera.enabled = false;
    }

    void OnDisable()
    {
        if (_mainCamera != null)
            _mainCamera.enabled = true;
    }
}
