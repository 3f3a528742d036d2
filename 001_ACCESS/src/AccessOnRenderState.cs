/*
 * Event handler type that adds nothing beyond AccessEventHandler.
 */
using UnityEngine;

public class AccessOnRenderState : AccessEventHandler {
}
