/// <summary>
/// A request to the web API: Web posts Body (JSON) to ServerConfig.ApiUrl + "/" + Path.
/// </summary>
public abstract class WebRequest
{
	public abstract string Path { get; }

	public virtual string Body { get { return "{}"; } }
}
