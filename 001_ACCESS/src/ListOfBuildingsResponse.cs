using System.Collections.Generic;
using JsonFx.Json;

public class ListOfBuildingsResponse : WebResponse
{
	[JsonName("list")]
	public List<ListData> List;

	/// <summary>
	/// One row of the Buildings sheet: its name and level.
	/// </summary>
	public class ListData
	{
		[JsonName("locale")]
		public string Locale;

		[JsonName("level")]
		public int Level;
	}
}
