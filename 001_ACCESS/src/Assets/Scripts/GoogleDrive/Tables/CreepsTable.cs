/*
 * Creep table with one CreepsTableItem per row after the header, plus a lookup by English name.
 */
using GServer;

namespace Assets.Scripts.GoogleDrive.Tables
{
	///
	/// Таблица строк.
	/// 
	public class CreepsTable : GoogleDocsTable<CreepsTableItem>
	{
		#region		 "Constructors"
		///
		////Данные для конструирования
		///
		public CreepsTable(TableRange range)
		{
			// Конструирование таблицы
			for (int i = 1, j = range.Rows.Count; i < j; i++)
			{
				Add(new CreepsTableItem(range.Rows[i].Items));
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Linear, case-sensitive scan that returns the first row whose NameEn equals creepName, or
		/// null if none does.
		/// </summary>
		public CreepsTableItem FindCreep(string creepName)
		{
			for(int i = 0; i < this.Count; i++)
			{
				if (this[i].NameEn == creepName) return this[i];
			}

			return null;
		}

		#endregion
	}
}
