/*
 * One research row of nine cells: two names, level, Arg and Ant costs, a Tau boost, a duration and
 * two descriptions. Numbers are parsed through the base-class fallbacks.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.GoogleDrive.Tables
{
	///
	/// Элемент таблицы строк.
	/// 
	public class ResearchTableItem : GoogleDocsTableItem
	{
		#region		 "Fields"

		public string NameRu;
		public string NameEn;
		public int Level;
		public float CostArg;
		public float CostAnt;
		public float BoostTau;
		public TimeSpan Time;
		public string DescriptionRu;
		public string DescriptionEn;

		#endregion

		#region		 "Constructors"
		///
		////Данные для конструирования
		///
		public ResearchTableItem(IList<string> row)
		{
			NameRu = row[0];
			NameEn = row[1];
			Level = ParseInt(row[2]);
			CostArg = ParseFloat(row[3]);
			CostAnt = ParseFloat(row[4]);
			// Column order differs from building rows: there is no Tau cost, and BoostTau sits at
			// index 5, before the time at index 6.
			BoostTau = ParseFloat(row[5]);
			Time = ParseTimeSpan(row[6]);
			DescriptionRu = row[7];
			DescriptionEn = row[8];
		}

		#endregion

		#region Methods

		public override string ToString()
		{
			return string.Format("NameRu = {0}, NameEn = {1}, Level = {2}, CostArg = {3}, CostAnt = {4}, BoostTau = {5}, Time = {6}, DescriptionRu = {7}, DescriptionEn = {8}", NameRu, NameEn, Level, CostArg, CostAnt, BoostTau, Time, DescriptionRu, DescriptionEn);
		}

		#endregion
	}
}
