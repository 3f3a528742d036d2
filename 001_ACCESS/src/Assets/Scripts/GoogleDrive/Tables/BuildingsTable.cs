using System;
using GServer;

namespace Assets.Scripts.GoogleDrive.Tables
{
	///
	/// Таблица строк.
	/// 
	public class BuildingsTable : GoogleDocsTable<BuildingsTableItem>
	{
		#region		 "Constructors"
		///
		////Данные для конструирования
		///
		public BuildingsTable(TableRange range)
		{
			// Передача нулевого параметра конструктору
			if (range == null)
			{
				throw new ArgumentNullException("range");
			}

			// Конструирование таблицы
			for (int i = 1, j = range.Rows.Count; i < j; i++)
			{
				// Row 0 is skipped as the header; each remaining row needs at least 13 cells.
				Add(new BuildingsTableItem(range.Rows[i].Items));
			}
		}
		
		#endregion
	}
}
