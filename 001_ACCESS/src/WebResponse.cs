using System.Collections.Generic;
using JsonFx.Json;

/// <summary>
/// Every answer of the web API names the events it carries; Web raises each of them from the
/// same JSON object (the connect answer also carries the resources).
/// </summary>
public class WebResponse
{
	[JsonName("events")]
	public List<ResponseEvent> Events;
}
