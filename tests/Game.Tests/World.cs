using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using MinimalApi;
using TalteFen.Patterns;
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
		Forget();
		Log.Clear();
		Host.Log = line => { lock (Log) Log.Add(line); };
		Scenes.Register();
		string prefs = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId + ".prefs");
		File.Delete(prefs);
		Settings.Load(new[] { "prefs.file=" + prefs }.Concat(settings).ToArray());
		Settings.Apply();
		Host.LoadScene(scene);
	}

	/// <summary>The game's statics that outlive a scene start as in a new run of the program: the loaded
	/// tables and the handlers of the commands, the settings singletons (they read PlayerPrefs once), the
	/// VK API instance, and the pointer-over-GUI frame (counted in frames, which a new world counts from 1 again).</summary>
	static void Forget()
	{
		const BindingFlags statics = BindingFlags.NonPublic | BindingFlags.Static;
		foreach (FieldInfo f in typeof(GoogleDriveLoader).GetFields(statics))
			if (!f.FieldType.IsValueType) f.SetValue(null, null);
		lock (GServer.GCommands.ComLocker) GServer.GCommands.ComList.Clear();
		foreach (Type t in new[] { typeof(Singleton<ServerConfig>), typeof(Singleton<UserInfo>) })
			t.GetField("_instance", statics).SetValue(null, null);
		typeof(Api).GetField("instance", statics).SetValue(null, null);
		typeof(XGUIGlobal).GetField("_lastFrameOverGUI", statics).SetValue(null, -10);
	}
}
