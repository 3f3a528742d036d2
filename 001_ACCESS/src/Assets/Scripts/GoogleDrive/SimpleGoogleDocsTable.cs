/*
 * Table base that skips the header at row 0 and adds one item for each later row, built by the
 * derived CreateItem. A null range throws ArgumentNullException.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.GoogleDrive
{
	public abstract class SimpleGoogleDocsTable<T> : GoogleDocsTable<T> where T : GoogleDocsTableItem
	{
		#region Constructors

		protected SimpleGoogleDocsTable(GServer.TableRange range)
		{
			// Передача нулевого параметра конструктору
			if(range == null)
			{
				throw new ArgumentNullException("range");
			}

			// Конструирование таблицы
			for(int i = 1, j = range.Rows.Count; i < j; i++)
			{
				Add(CreateItem(range.Rows[i].Items));
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Runs inside the base constructor, before the body of a derived constructor.
		/// </summary>
		protected abstract T CreateItem(IList<string> row);

		#endregion

	}
}
