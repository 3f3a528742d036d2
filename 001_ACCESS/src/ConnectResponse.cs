using JsonFx.Json;

public class ConnectResponse : WebResponse
{
	/// <summary>
	/// True when the server knows the user's id with that auth key.
	/// </summary>
	[JsonName("success")]
	public bool Success;
}
