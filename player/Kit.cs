// What the player's scene builders share: objects as a saved scene holds them, the main camera,
// and scripted mouse input.
using System;
using UnityEngine;

public static class Kit
{
	/// <summary>
	/// A scene object, created inactive so the fields the builder sets are in place before Awake,
	/// as a saved scene's are; SetActive(true) starts it (children follow their root).
	/// </summary>
	public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		if (parent == null) go.SetActive(false);
		go.transform.parent = parent;
		go.transform.position = new Vector3(x, y, z);
		return go;
	}

	/// <summary>A main camera at the position, looking along the Euler angles.</summary>
	public static Camera MainCamera(GameObject go, Vector3 euler)
	{
		go.tag = "MainCamera";
		go.transform.eulerAngles = euler;
		return go.AddComponent<Camera>();
	}

	public static void Say(string text)
	{
		Console.WriteLine("== " + text);
	}

	/// <summary>Moves the mouse (bottom-left origin) and lets a frame pass.</summary>
	public static void Move(float x, float y)
	{
		Input.MoveMouse(x, y);
		Host.Step();
	}

	/// <summary>Press and release at one point, a frame each.</summary>
	public static void Click(float x, float y, int button = 0)
	{
		Move(x, y);
		Input.PressMouse(button);
		Host.Step();
		Input.ReleaseMouse(button);
		Host.Step();
	}

	/// <summary>Press at one point, move to the other in steps (a frame each), release.</summary>
	public static void Drag(float x0, float y0, float x1, float y1, int button = 0, int steps = 5)
	{
		Move(x0, y0);
		Input.PressMouse(button);
		Host.Step();
		for (int i = 1; i <= steps; i++)
			Move(x0 + (x1 - x0) * i / steps, y0 + (y1 - y0) * i / steps);
		Input.ReleaseMouse(button);
		Host.Step();
	}
}
