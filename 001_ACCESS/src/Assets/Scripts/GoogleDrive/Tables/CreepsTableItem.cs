/*
 * One creep row of at least thirteen cells: names, float stats, a Fly flag, an optional resist
 * kind with its damage, descriptions and a prefab name. Bad cell text falls back to NaN, false or
 * null.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.GoogleDrive.Tables
{
	///
	/// Элемент таблицы строк.
	/// 
	public class CreepsTableItem : GoogleDocsTableItem
	{
		#region		 "Fields"

		public string NameRu;

		public string NameEn;

		public float HitPoints;
		public float CostEnergy;
		public bool Fly;
		public float ResourceCare;
		public float Speed;
		public float TurnSpeed;
		public ResistType? Resist;
		public float? ResistDamage;

		public string DescriptionRu;

		public string DescriptionEn;

		public string PrefabName;

		#endregion

		#region		 "Constructors"
		///
		////Данные для конструирования
		///
		public CreepsTableItem(List<string> row)
		{
			// Передача нулевого параметра конструктору
			if (row == null)
			{
				throw new ArgumentNullException("row");
			}

			// Конструирование
			NameRu = row[0];
			NameEn = row[1];
			HitPoints = ParseFloat(row[2]);
			CostEnergy = ParseFloat(row[3]);
			// True for 'true' in any case or for any integer above zero, such as '1'. '0', blank
			// or 'yes' give false.
			Fly = ParseBool(row[4]);
			ResourceCare = ParseFloat(row[5]);
			Speed = ParseFloat(row[6]);
			TurnSpeed = ParseFloat(row[7]);
			Resist = ParseResistType(row[8]);
			ResistDamage = ParseNullableFloat(row[9]);
			DescriptionRu = row[10];
			DescriptionEn = row[11];
			PrefabName = row[12];
		}

		#endregion

		public static ResistType? ParseResistType(string s)
		{
			try
			{
				// Spaces are removed and case is ignored, so words split by spaces match a member
				// spelled without them. A numeric cell such as '2' also parses, as the enum value
				// 2.
				return (ResistType) Enum.Parse(typeof (ResistType), s.Replace(" ", string.Empty), true);
			}
			catch (Exception)
			{
				// Blank, unknown or null text ends up here and gives null.
				return null;
			}
		}

		#region Methods

		public override string ToString()
		{
			return string.Format("NameRu = {0}, NameEn = {1}, HitPoints = {2}, CostEnergy = {3}, Fly = {4}, ResourceCare = {5}, Speed = {6}, TurnSpeed = {7}, Resist = {8}, ResistDamage = {9}, DescriptionRu = {10}, DescriptionEn = {11}", NameRu, NameEn, HitPoints, CostEnergy, Fly, ResourceCare, Speed, TurnSpeed, Resist, ResistDamage, DescriptionRu, DescriptionEn);
		}

		#endregion
	}
}
