/*
 * Terminal table split into sections by blank rows. Each section becomes one TerminalTableItem,
 * built from the whole range and the section's start row, beginning at row 0 with no header
 * skipped.
 */
using System;
using System.Text;
using GServer;

namespace Assets.Scripts.GoogleDrive.Tables
{
	public class TerminalTable : GoogleDocsTable<TerminalTableItem>
	{
		#region Constructors

		public TerminalTable(TableRange range)
		{
			// Передача нулевого параметра конструктору
			if (range == null)
			{
				throw new ArgumentNullException("range");
			}

			// Конструирование таблицы
			int i = 0;
			do
			{
				Add(new TerminalTableItem(range, i));
				// The next start is the first non-empty row after the next empty one. A negative
				// index ends the loop.
				i = FindNextSectionRow(range, i);
			}
			while (i >= 0);
		}

		#endregion

		#region Methods

		private int FindNextSectionRow(TableRange range, int startFromRow)
		{
			if (range == null)
			{
				throw new ArgumentNullException("range");
			}

			int emptyRowIndex = range.FindEmptyRow(startFromRow);
			int nonEmptyRowIndex = range.FindNonEmptyRow(emptyRowIndex);

			return nonEmptyRowIndex;
		}

		public override string ToString()
		{
			StringBuilder result = new StringBuilder();
			for (int i = 0, j = Count; i < j; i++)
			{
				result.AppendItem(this[i]);
			}
			return result.ToString();
		}

		#endregion
	}
}
