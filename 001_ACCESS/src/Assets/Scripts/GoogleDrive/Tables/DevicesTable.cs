using System;
using GServer;

namespace Assets.Scripts.GoogleDrive.Tables
{
	///
	/// Таблица строк.
	/// 
	public class DevicesTable : GoogleDocsTable<BuyableEntityTableItem>
	{
		#region		 "Constructors"
		///
		////Данные для конструирования
		///
		public DevicesTable(TableRange range)
		{
			// Передача нулевого параметра конструктору
			if (range == null)
			{
				throw new ArgumentNullException("range");
			}

			// Конструирование таблицы
			for (int i = 1, j = range.Rows.Count; i < j; i++)
			{
				// Row 0 is skipped as the header; rows use the same layout as Abilities.
				Add(new BuyableEntityTableItem(range.Rows[i].Items));
			}
		}

		#endregion
	}
}
