/*
 * Custom configuration is used everywhere except in the web player.
 */
using UnityEngine;

public static class GameApplication {
	public static bool UseCustomConfig {
		get {
			return !Application.isWebPlayer;
		}
	}
}
