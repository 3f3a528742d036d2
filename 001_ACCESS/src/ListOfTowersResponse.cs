using System.Collections.Generic;
using JsonFx.Json;

public class ListOfTowersResponse : WebResponse
{
	[JsonName("list")]
	public List<ListData> List;

	/// <summary>
	/// One tower: the name of its first row in the Towers sheet, and the names of its upgrades
	/// (the further rows with the same prefab).
	/// </summary>
	public class ListData
	{
		[JsonName("locale")]
		public string Locale;

		[JsonName("up")]
		public List<string> Up;
	}
}
