/// <summary>
/// Requests the buildings list: Web posts the default "{}" body to "buildings".
/// </summary>
public class ListOfBuildingsRequest : WebRequest
{
	public override string Path { get { return "buildings"; } }
}
