using System;
using GServer;

namespace Assets.Scripts.GoogleDrive.Tables
{
	///
	/// Таблица строк.
	/// 
	public class PlayerTable : GoogleDocsTable<PlayerTableItem>
	{
		#region		 "Constructors"
		///
		////Данные для конструирования
		///
		public PlayerTable(TableRange range)
		{
			// Передача нулевого параметра конструктору
			if (range == null)
			{
				throw new ArgumentNullException("range");
			}

			// Конструирование таблицы
			for (int i = 1, j = range.Rows.Count; i < j; i++)
			{
				// Row 0 is skipped as the header; each data row needs at least 6 cells.
				Add(new PlayerTableItem(range.Rows[i].Items));
			}
		}

		#endregion
	}
}
