using JsonFx.Json;

/// <summary>
/// The player's resources; one the account does not hold stays null.
/// </summary>
public class ResourcesResponse : WebResponse
{
	[JsonName("arg")]
	public int? Arg;

	[JsonName("tau")]
	public int? Tau;

	[JsonName("exp")]
	public int? Exp;
}
