// The player's scenes: each is built in code (Build) and played with scripted input (Play).
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
	static readonly Dictionary<string, Action> _plays = new Dictionary<string, Action>();
	public static IEnumerable<string> Names { get { return _plays.Keys; } }

	public static bool Has(string name) { return _plays.ContainsKey(name); }

	static void Add(string name, Action build, Action play)
	{
		Host.RegisterScene(name, build);
		_plays[name] = play;
	}

	/// <summary>Registers every scene with the host; the loader first, so it is level 0.</summary>
	public static void Register()
	{
		Add("loader", LoaderScene.Build, LoaderScene.Play);
		Add("base", BaseScene.Build, BaseScene.Play);
		Add("defense", DefenseScene.Build, DefenseScene.Play);
		Add("access", AccessScene.Build, AccessScene.Play);
		Add("gui", GuiScene.Build, GuiScene.Play);
		Add("vk", VkScene.Build, VkScene.Play);
		Add("web", WebScene.Build, WebScene.Play);
	}

	/// <summary>Loads the scene and plays its script; a scene that loads another plays that one's script next.</summary>
	public static void Play(string name)
	{
		Host.LoadScene(name);
		for (string played = null; Application.loadedLevelName != played && Has(Application.loadedLevelName); )
			_plays[played = Application.loadedLevelName]();
	}
}
