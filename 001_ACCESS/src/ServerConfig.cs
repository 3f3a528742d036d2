/*
 * Holds the API address and debug flag, built once by Singleton through the private constructor.
 * Outside the web player both come from PlayerPrefs, where a missing DebugMode key reads as 0,
 * meaning false.
 */
using UnityEngine;
using TalteFen.Patterns;

public class ServerConfig {
	ServerConfig () {
		ApiUrl = GameApplication.UseCustomConfig 
			? PlayerPrefs.GetString (Globals.ServerConfigPrefsPrefix + "Address")
			: apiUrl;
		DebugMode = GameApplication.UseCustomConfig 
			? PlayerPrefs.GetInt (Globals.ServerConfigPrefsPrefix + "DebugMode") != 0
			: debugMode;
	}

	public static ServerConfig Instance {
		get {
			return Singleton<ServerConfig>.Instance;
		}
	}

	public bool DebugMode {get; private set;}
	public string ApiUrl {get; private set;}

	private string apiUrl = "http://localhost:8999/v1/api";
	private bool debugMode = true;
}
