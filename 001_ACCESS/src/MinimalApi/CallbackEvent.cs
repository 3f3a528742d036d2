/*
 * Callback event kinds for orders (cancel, success, fail) and window blur and focus.
 */
using UnityEngine;

namespace MinimalApi
{
	public enum CallbackEvent
	{
		OnOrderCancel, 
		OnOrderSuccess,
		OnOrderFail,
		OnWindowBlur,
		OnWindowFocus
	}
}
