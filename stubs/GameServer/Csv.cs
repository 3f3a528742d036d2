// Stand-in for the game's server: reads the CSV data files.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GameServerStub
{
	/// <summary>
	/// Comma-separated cells; a quoted cell may hold commas, line breaks and doubled quotes. A blank
	/// line is a row with one empty cell.
	/// </summary>
	public static class Csv
	{
		public static List<List<string>> Read(string path)
		{
			var rows = new List<List<string>>();
			var row = new List<string>();
			var cell = new StringBuilder();
			bool quoted = false;
			string text = File.ReadAllText(path);
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (quoted)
				{
					if (c != '"') cell.Append(c);
					else if (i + 1 < text.Length && text[i + 1] == '"') { cell.Append('"'); i++; }
					else quoted = false;
				}
				else if (c == '"') quoted = true;
				else if (c == ',') { row.Add(cell.ToString()); cell.Clear(); }
				else if (c == '\n') { row.Add(cell.ToString()); cell.Clear(); rows.Add(row); row = new List<string>(); }
				else if (c != '\r') cell.Append(c);
			}
			if (cell.Length > 0 || row.Count > 0) { row.Add(cell.ToString()); rows.Add(row); }
			return rows;
		}
	}
}
