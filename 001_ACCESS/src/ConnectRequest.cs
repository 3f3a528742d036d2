using System.Text.Json;

/// <summary>
/// Opens the session with the user's id and auth key; the answer brings the resources with it.
/// </summary>
public class ConnectRequest : WebRequest
{
	public override string Path { get { return "connect"; } }

	public override string Body
	{
		get { return JsonSerializer.Serialize(new { id = UserInfo.Instance.Id, auth_key = UserInfo.Instance.AuthKey }); }
	}
}
