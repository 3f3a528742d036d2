// The player's settings: the server address and the PlayerPrefs values, from settings.txt (or the
// file named on the command line) and key=value arguments. Nothing is written into the game's code.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Settings
{
	public static readonly Dictionary<string, string> Values = new Dictionary<string, string>();

	public static string Get(string key, string fallback = "")
	{
		string v;
		return Values.TryGetValue(key, out v) ? v : fallback;
	}

	public static int GetInt(string key, int fallback) { int v; return int.TryParse(Get(key), out v) ? v : fallback; }

	/// <summary>Reads settings.txt beside the program, then a settings file and key=value pairs from the arguments.</summary>
	public static void Load(params string[] args)
	{
		Values.Clear();
		ReadFile(Path.Combine(AppContext.BaseDirectory, "settings.txt"));
		foreach (string a in args)
		{
			if (a.Contains("=")) Set(a);
			else ReadFile(a);
		}
	}

	static void ReadFile(string path)
	{
		if (!File.Exists(path)) return;
		foreach (string line in File.ReadAllLines(path))
			if (line.Trim().Length > 0 && !line.TrimStart().StartsWith("#")) Set(line);
	}

	static void Set(string pair)
	{
		int i = pair.IndexOf('=');
		if (i > 0) Values[pair.Substring(0, i).Trim()] = pair.Substring(i + 1).Trim();
	}

	/// <summary>Writes the PlayerPrefs.* values into the PlayerPrefs file the game reads.</summary>
	public static void Apply()
	{
		PlayerPrefs.FilePath = Get("prefs.file", Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt"));
		foreach (var kv in Values)
			if (kv.Key.StartsWith("PlayerPrefs.")) PlayerPrefs.SetString(kv.Key.Substring("PlayerPrefs.".Length), kv.Value);
		PlayerPrefs.Save();
	}
}
