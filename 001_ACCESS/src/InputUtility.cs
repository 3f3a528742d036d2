/*
 * Static wrappers over Unity's Input class. The GetMouseAny methods are true when any of buttons
 * 0, 1 or 2 (left, right, middle) went down this frame, was released this frame, or is held. The
 * GetOverGUI methods pass their argument to Input unchanged.
 */
using UnityEngine;


public class InputUtility
{
	public static bool GetMouseAnyButtonDown()
	{
		return Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2);
	}

	public static bool GetMouseAnyButtonUp()
	{
		return Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1) || Input.GetMouseButtonUp(2);
	}

	public static bool GetMouseAnyButton()
	{
		return Input.GetMouseButton(0) || Input.GetMouseButton(1) || Input.GetMouseButton(2);
	}

	public static bool GetOverGUIMouseButton(int button)
	{
		return Input.GetMouseButton(button);
	}

	public static bool GetOverGUIMouseButtonDown(int button)
	{
		return Input.GetMouseButtonDown(button);
	}

	public static bool GetOverGUIMouseButtonUp(int button)
	{
		return Input.GetMouseButtonUp(button);
	}

	public static float GetOverGUIGetAxis(string axisName)
	{
		return Input.GetAxis(axisName);
	}
}
