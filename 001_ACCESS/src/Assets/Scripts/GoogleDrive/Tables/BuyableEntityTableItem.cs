/*
 * Row shape shared by the abilities and devices tables, with eight cells giving two names, level,
 * three costs and two descriptions. Costs come in Arg, Ant, Tau order, unlike the Tau-first order
 * of building rows.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.GoogleDrive.Tables
{
	public class BuyableEntityTableItem : GoogleDocsTableItem
	{
		#region		 "Fields"

		public string NameRu;
		public string NameEn;
		public int Level;
		public float CostArg;
		public float CostAnt;
		public float CostTau;
		public string DescriptionRu;
		public string DescriptionEn;

		#endregion

		#region		 "Constructors"
		///
		////Данные для конструирования
		///
		public BuyableEntityTableItem(IList<string> row)
		{
			// Передача нулевого параметра конструктору
			if (row == null)
			{
				throw new ArgumentNullException("row");
			}

			// Конструирование
			NameRu = row[0];
			NameEn = row[1];
			// A level cell that isn't an integer becomes int.MinValue, and a cost cell that isn't
			// a number becomes NaN.
			Level = ParseInt(row[2]);
			CostArg = ParseFloat(row[3]);
			CostAnt = ParseFloat(row[4]);
			CostTau = ParseFloat(row[5]);
			DescriptionRu = row[6];
			DescriptionEn = row[7];
		}

		#endregion

		#region Methods

		public override string ToString()
		{
			return string.Format("NameRu = {0}, NameEn = {1}, Level = {2}, CostArg = {3}, CostAnt = {4}, CostTau = {5}, DescriptionRu = {6}, DescriptionEn = {7}", NameRu, NameEn, Level, CostArg, CostAnt, CostTau, DescriptionRu, DescriptionEn);
		}

		#endregion
	}
}
