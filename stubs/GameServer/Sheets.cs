// Stand-in for the game's server: the sheets the game tables are loaded from.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GServer;

namespace GameServerStub
{
	/// <summary>
	/// One CSV per sheet in the Sheets folder, the file named as the game asks for the sheet. A sheet
	/// is as wide as its widest row; shorter rows read as empty cells. Names are in ordinal order.
	/// </summary>
	public class Sheets
	{
		private readonly Dictionary<string, List<List<string>>> cells = new Dictionary<string, List<List<string>>>();
		public readonly List<string> Names = new List<string>();

		public Sheets(string folder)
		{
			foreach (string file in Directory.GetFiles(folder, "*.csv").OrderBy(f => f, StringComparer.Ordinal))
			{
				string name = Path.GetFileNameWithoutExtension(file);
				Names.Add(name);
				cells[name] = Csv.Read(file);
			}
		}

		public bool Contains(string name)
		{
			return name != null && cells.ContainsKey(name);
		}

		public int Rows(string name)
		{
			return cells[name].Count;
		}

		public int Columns(string name)
		{
			return cells[name].Count == 0 ? 0 : cells[name].Max(r => r.Count);
		}

		public string Cell(string name, int row, int column)
		{
			List<string> r = cells[name][row];
			return column < r.Count ? r[column] : "";
		}

		/// <summary>
		/// Ok, or the first bound that lies outside the sheet. Ends are exclusive, so the whole sheet
		/// is 0, 0, Rows, Columns; an empty rectangle is allowed.
		/// </summary>
		public GoogleDocsCommandResult Check(string name, int startRow, int startColumn, int endRow, int endColumn)
		{
			if (startRow < 0 || startRow > Rows(name)) return GoogleDocsCommandResult.StartRowIndexOutOfRange;
			if (endRow < startRow || endRow > Rows(name)) return GoogleDocsCommandResult.EndRowIndexOutOfRange;
			if (startColumn < 0 || startColumn > Columns(name)) return GoogleDocsCommandResult.StartColumnIndexOutOfRange;
			if (endColumn < startColumn || endColumn > Columns(name)) return GoogleDocsCommandResult.EndColumnIndexOutOfRange;
			return GoogleDocsCommandResult.Ok;
		}

		public TableRange Range(int startRow, int startColumn, int endRow, int endColumn, string name)
		{
			var range = new TableRange();
			for (int r = startRow; r < endRow; r++)
			{
				var row = new StringList();
				for (int c = startColumn; c < endColumn; c++) row.Items.Add(Cell(name, r, c));
				range.Rows.Add(row);
			}
			return range;
		}

		/// <summary>
		/// Hands the sheets to the library's table hooks, which the command handlers answer from.
		/// </summary>
		public void FillGoogleDocsServer()
		{
			GoogleDocsServer.GetTableNames = () => { var list = new TableNamesList(); list.Items.AddRange(Names); return list; };
			GoogleDocsServer.GetTableRows = Rows;
			GoogleDocsServer.GetTableColumns = Columns;
			GoogleDocsServer.GetTableRange = Range;
		}
	}
}
