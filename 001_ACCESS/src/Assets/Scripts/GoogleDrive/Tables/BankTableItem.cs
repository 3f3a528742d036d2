/*
 * One bank row read from a StringList, where the first five cells give an id, Voice, Tau, an
 * optional Bonus and a photo URL. Extra cells are ignored, and fewer than five throw
 * ArgumentOutOfRangeException.
 */
using System;
using GServer;

namespace Assets.Scripts.GoogleDrive.Tables
{
	///
	/// Элемент таблицы строк.
	/// 
	public class BankTableItem : GoogleDocsTableItem
	{
		#region		 "Fields"

		public string ItemId;
		public int Voice;
		public int Tau;
		public int? Bonus;
		public string PhotoUrl;

		#endregion

		#region		 "Constructors"
		///
		////Данные для конструирования
		///
		public BankTableItem(StringList row)
		{
			// Передача нулевого параметра конструктору
			if (row == null)
			{
				throw new ArgumentNullException("row");
			}

            if (row.Items.Count < 5)
            {
                throw new ArgumentOutOfRangeException("row.Items.Count");
            }

			// Конструирование
			ItemId = row.Items[0];
			// A non-integer Voice or Tau becomes int.MinValue, while a non-integer Bonus, blank
			// included, becomes null.
			Parse(row.Items[1], out Voice);
			Parse(row.Items[2], out Tau);
			Parse(row.Items[3], out Bonus);
			PhotoUrl = row.Items[4];
		}

		#endregion

		#region Methods

		public override string ToString()
		{
			return string.Format("ItemId = {0}, Voice = {1}, Tau = {2}, Bonus = {3}, PhotoUrl = {4}", ItemId, Voice, Tau, Bonus, PhotoUrl);
		}

		#endregion
	}
}
