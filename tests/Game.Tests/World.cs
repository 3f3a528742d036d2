using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start every game test shares: a fresh engine world with the player's scenes and settings, and
/// the named scene loaded. Debug lines (Host.Log) are kept in Log.
/// </summary>
public static class World
{
	public static readonly List<string> Log = new List<string>();

	/// <summary>settings are key=value pairs over player/settings.txt; PlayerPrefs go to a fresh file of this test process.</summary>
	public static void Start(string scene, params string[] settings)
	{
		Host.Reset();
		Log.Clear();
		Host.Log = line => { lock (Log) Log.Add(line); };
		Scenes.Register();
		string prefs = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId + ".prefs");
		File.Delete(prefs);
		Settings.Load(new[] { "prefs.file=" + prefs }.Concat(settings).ToArray());
		Settings.Apply();
		Host.LoadScene(scene);
	}
}
