/*
 * One player-level row, with level and experience parsed as integers, then reward, insignia and
 * two rank names copied as text. Only the first six cells are read.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.GoogleDrive.Tables
{
	///
	/// Элемент таблицы строк.
	/// 
	public class PlayerTableItem : GoogleDocsTableItem
	{
		#region		 "Fields"

		public int PlayerLevel;
		public int Experience;
		public string Reward;
		public string Insignia;
		public string RankRu;
		public string RankEn;

		#endregion

		#region		 "Constructors"
		///
		////Данные для конструирования
		///
		public PlayerTableItem(IList<string> row)
		{
			// Передача нулевого параметра конструктору
			if (row == null)
			{
				throw new ArgumentNullException("row");
			}

			// Конструирование
			PlayerLevel = ParseInt(row[0]);
			Experience = ParseInt(row[1]);
			Reward = row[2];
			Insignia = row[3];
			RankRu = row[4];
			RankEn = row[5];
		}

		#endregion

		#region Methods

		public override string ToString()
		{
			return string.Format("PlayerLevel = {0}, Experience = {1}, Reward = {2}, Insignia = {3}, RankRu = {4}, RankEn = {5}", PlayerLevel, Experience, Reward, Insignia, RankRu, RankEn);
		}

		#endregion
	}
}
