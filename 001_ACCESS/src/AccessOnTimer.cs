/*
 * Event handler type that adds nothing beyond AccessEventHandler.
 */
using ACCESS.Message;
using UnityEngine;

public class AccessOnTimer : AccessEventHandler {
}
