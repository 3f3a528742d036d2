using GServer;

/// <summary>
/// Logs the user in on the main client; the answer sets UnityTCPClient.UserID.
/// </summary>
public static class ServerLogin
{
	/// <summary>
	/// Sends ComLogin with the id and key from UserInfo: for develop they are the ones stored in
	/// PlayerPrefs, for vk the ones the VK API put there (ApiTest).
	/// </summary>
	public static void Login(TypeLogin type)
	{
		ComLogin com = new ComLogin();
		com.login = UserInfo.Instance.Id;
		com.pwd = UserInfo.Instance.AuthKey;
		UnityTCPClient.mainClient.SendCommand(com);
	}
}
