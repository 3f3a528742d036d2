/// <summary>
/// Requests the towers list: Web posts the default "{}" body to "towers".
/// </summary>
public class ListOfTowersRequest : WebRequest
{
	public override string Path { get { return "towers"; } }
}
