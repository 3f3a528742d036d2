/*
 * Research table. A null range throws ArgumentNullException, each row after the header at index 0
 * becomes one ResearchTableItem, and a header-only range gives an empty table.
 */
using System;
using GServer;

namespace Assets.Scripts.GoogleDrive.Tables
{
	public class ResearchTable : GoogleDocsTable<ResearchTableItem>
	{
		#region		 "Constructors"

		///
		////Данные для конструирования
		///
		public ResearchTable(TableRange range)
		{
			// Передача нулевого параметра конструктору
			if (range == null)
			{
				throw new ArgumentNullException("range");
			}

			// Конструирование таблицы
			for (int i = 1, j = range.Rows.Count; i < j; i++)
			{
				Add(new ResearchTableItem(range.Rows[i].Items));
			}
		}

		#endregion
	}
}
