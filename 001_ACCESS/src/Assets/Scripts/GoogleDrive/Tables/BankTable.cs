/*
 * Bank table in which every row after the header becomes a BankTableItem, and all data rows must
 * share one cell count.
 */
using System;
using GServer;

namespace Assets.Scripts.GoogleDrive.Tables
{
	///
	/// Таблица строк.
	/// 
	public class BankTable : GoogleDocsTable<BankTableItem>
	{
		#region		 "Constructors"
		///
		////Данные для конструирования
		///
		public BankTable(TableRange range)
		{
			// Передача нулевого параметра конструктору
			if (range == null)
			{
				throw new ArgumentNullException("range");
			}

			// Конструирование таблицы
			int itemsCount = 0;
			for (int i = 1, j = range.Rows.Count; i < j; i++)
			{
				StringList row = range.Rows[i];

				// The first data row sets the expected width. For example, rows of 5, 5 and 4
				// cells throw IndexOutOfRangeException at the third row.
				if (itemsCount == 0)
				{
					itemsCount = row.Items.Count;
				}
				else if (itemsCount != row.Items.Count)
				{
					throw new IndexOutOfRangeException();
				}

				Add(new BankTableItem(row));
			}
		}

		#endregion
	}
}
