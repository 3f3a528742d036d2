/*
 * One building row with thirteen cells in fixed order: two names, level, Tau, Arg and Ant costs,
 * build time, a Tau boost, Arg and Ant capacities, two descriptions and a prefab name. Text cells
 * are copied as they are, and numeric ones use the base-class fallbacks.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.GoogleDrive.Tables
{
	///
	/// Элемент таблицы строк.
	/// 
	public class BuildingsTableItem : GoogleDocsTableItem
	{
		#region		 "Fields"

		public string NameRus;
		public string NameEng;
		public int Level;
		public float CostTau;
		public float CostArg;
		public float CostAnt;
		public TimeSpan Time;
		public float BoostTau;
		public float CapacityArg;
		public float CapacityAnt;
		public string DescriptionRu;
		public string DescriptionEn;
		public string Prefab;

		#endregion

		#region		 "Constructors"
		///
		////Данные для конструирования
		///
		public BuildingsTableItem(IList<string> row)
		{
			// Передача нулевого параметра конструктору
			if (row == null)
			{
				throw new ArgumentNullException("row");
			}

			// Конструирование
			NameRus = row[0];
			NameEng = row[1];
			Level = ParseInt(row[2]);
			// A blank or non-numeric cost becomes NaN, not zero, and NaN carries through any sum
			// it enters.
			CostTau = ParseFloat(row[3]);
			CostArg = ParseFloat(row[4]);
			CostAnt = ParseFloat(row[5]);
			// Spaces are stripped first, so '0: 05: 00' reads as five minutes. Any other text that
			// cannot be read gives zero.
			Time = ParseTimeSpan(row[6]);
			BoostTau = ParseFloat(row[7]);
			CapacityArg = ParseFloat(row[8]);
			CapacityAnt = ParseFloat(row[9]);
			DescriptionRu = row[10];
			DescriptionEn = row[11];
			Prefab = row[12];
		}

		#endregion

		#region Methods

		public override string ToString()
		{
			return string.Format("NameRu = {0}, NameEn = {1}, Level = {2}, CostTau = {3}, CostArg = {4}, CostAnt = {5}, Time = {6}, BoostTau = {7}, CapacityArg = {8}, CapacityAnt = {9}, DescriptionRu = {10}, DescriptionEn = {11}, Prefab = {12}", NameRus, NameEng, Level, CostTau, CostArg, CostAnt, Time, BoostTau, CapacityArg, CapacityAnt, DescriptionRu, DescriptionEn, Prefab);
		}

		#endregion
	}
}
