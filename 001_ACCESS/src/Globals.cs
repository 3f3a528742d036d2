/*
 * Key prefixes for values kept in PlayerPrefs.
 */
using UnityEngine;

public class Globals {
	public const string ServerConfigPrefsPrefix = "ServerConfig_";
	public const string UserInfoPrefsPrefix = "UserInfo_";
}
