/*
 * Holds the current user's id, auth key and profile fields in one shared instance; with a custom
 * config, id and key start from PlayerPrefs.
 */
using UnityEngine;
using TalteFen.Patterns;


public class UserInfo
{
	private UserInfo()
	{
		if (GameApplication.UseCustomConfig)
		{
			Id = PlayerPrefs.GetString("UserInfo_Id");
			AuthKey = PlayerPrefs.GetString("UserInfo_AuthKey");
		}
	}

	public static UserInfo Instance { get { return Singleton<UserInfo>.Instance; } }

	public string Id { get; set; }
	public string AuthKey { get; set; }

	public string FirstName { get; set; }
	public string LastName { get; set; }
	public string Nick { get; set; }
	public string Photo100 { get; set; }

	/// <summary>
	/// Masks all but the last four characters: "abcdef12" gives "****ef12".
	/// </summary>
	public string HiddenAuthKey { get { return new string('*', AuthKey.Length - 4) + AuthKey.Substring(AuthKey.Length - 4, 4); } }
}
