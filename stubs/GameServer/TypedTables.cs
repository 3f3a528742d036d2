// Stand-in for the game's server: the typed tables of ComGetTables, built from the sheets.
using System;
using System.Globalization;
using System.Linq;
using GServer;

namespace GameServerStub
{
	/// <summary>
	/// Reads the sheets by the same cell positions as the game's table parsers: one item per row
	/// after the header; the levels are the sections of the "Northern Terminal" sheet.
	/// </summary>
	public static class TypedTables
	{
		public static ComGetTables Fill(Sheets s, ComGetTables com)
		{
			com.Player = new PlayerTable();
			foreach (int r in Data(s, "Player"))
				com.Player.Items.Add(new PlayerTableItem { Level = I(s, "Player", r, 0), Experience = I(s, "Player", r, 1),
					Reward = s.Cell("Player", r, 2), Insignia = s.Cell("Player", r, 3), RankRus = s.Cell("Player", r, 4), RankEng = s.Cell("Player", r, 5) });
			com.Buildings = new BuildingTable();
			foreach (int r in Data(s, "Buildings"))
			{
				TimeSpan time;
				TimeSpan.TryParse(s.Cell("Buildings", r, 6), CultureInfo.InvariantCulture, out time);
				com.Buildings.Items.Add(new BuildingTableItem { NameRus = s.Cell("Buildings", r, 0), NameEng = s.Cell("Buildings", r, 1),
					Level = I(s, "Buildings", r, 2), CostTau = I(s, "Buildings", r, 3), CostArg = I(s, "Buildings", r, 4), CostAnt = I(s, "Buildings", r, 5),
					Time = time.TotalSeconds, BoostTau = I(s, "Buildings", r, 7), CapacityArg = I(s, "Buildings", r, 8), CapacityAnt = I(s, "Buildings", r, 9),
					DescriptionRus = s.Cell("Buildings", r, 10), DescriptionEng = s.Cell("Buildings", r, 11) });
			}
			com.Creeps = new CreepTable();
			foreach (int r in Data(s, "Creeps"))
			{
				ResistType resist;
				if (!Enum.TryParse(s.Cell("Creeps", r, 8).Replace(" ", ""), true, out resist)) resist = ResistType.None;
				com.Creeps.Items.Add(new CreepTableItem { NameRus = s.Cell("Creeps", r, 0), NameEng = s.Cell("Creeps", r, 1),
					HitPoints = F(s, "Creeps", r, 2), CostEnergy = F(s, "Creeps", r, 3), Fly = B(s, "Creeps", r, 4), ResourceCare = F(s, "Creeps", r, 5),
					Speed = F(s, "Creeps", r, 6), TurnSpeed = F(s, "Creeps", r, 7), Resist = resist, ResistDamage = F(s, "Creeps", r, 9) });
			}
			com.Towers = new TowerTable();
			foreach (int r in Data(s, "Towers"))
				com.Towers.Items.Add(new TowerTableItem { NameRus = s.Cell("Towers", r, 0), NameEng = s.Cell("Towers", r, 1),
					CostEnergy = F(s, "Towers", r, 2), FireRate = F(s, "Towers", r, 3), Damage = F(s, "Towers", r, 4), Radius = F(s, "Towers", r, 5),
					Splash = B(s, "Towers", r, 6), SplashDamage = F(s, "Towers", r, 7), SplashRadius = F(s, "Towers", r, 8),
					Residual = B(s, "Towers", r, 9), ResidualDamage = F(s, "Towers", r, 10), ResidualTime = F(s, "Towers", r, 11) });
			com.Levels = new LevelTable();
			const string t = "Northern Terminal";
			for (int r = 0; s.Contains(t) && r + 19 < s.Rows(t); r++)
			{
				// A section starts at a filled row that opens the sheet or follows an empty one.
				if (Empty(s, t, r) || (r > 0 && !Empty(s, t, r - 1))) continue;
				// Title, Russian and English names down column 0; the numbers in column 1; waves from column 5.
				var level = new LevelTableItem { Name = new LevelName { Editor = s.Cell(t, r, 0), Rus = s.Cell(t, r + 1, 0), Eng = s.Cell(t, r + 2, 0) } };
				level.Camera.Element1 = new Vector { X = F(s, t, r + 5, 1), Y = F(s, t, r + 6, 1), Z = F(s, t, r + 7, 1) };
				level.Camera.Element2 = new Vector { X = F(s, t, r + 9, 1), Y = F(s, t, r + 10, 1), Z = F(s, t, r + 11, 1) };
				level.Camera.DragLimit = new Rectangle { X = F(s, t, r + 13, 1), Y = F(s, t, r + 14, 1), Width = F(s, t, r + 15, 1), Height = F(s, t, r + 16, 1) };
				for (int w = 0; w < 15; w++)
					level.CreepWaves.Add(new CreepWaveTableItem { Index = w, Creep = s.Cell(t, r + 2 + w, 5),
						Count = I(s, t, r + 2 + w, 6), DelayTime = F(s, t, r + 2 + w, 7) });
				com.Levels.Items.Add(level);
			}
			com.Ready = true;
			return com;
		}

		/// <summary>
		/// The rows after the header, none when the sheet is missing.
		/// </summary>
		private static int[] Data(Sheets s, string name)
		{
			return s.Contains(name) ? Enumerable.Range(1, Math.Max(0, s.Rows(name) - 1)).ToArray() : new int[0];
		}

		private static bool Empty(Sheets s, string name, int row)
		{
			return Enumerable.Range(0, s.Columns(name)).All(c => s.Cell(name, row, c) == "");
		}

		private static float F(Sheets s, string name, int row, int column)
		{
			float v;
			return float.TryParse(s.Cell(name, row, column), NumberStyles.Any, CultureInfo.InvariantCulture, out v) ? v : 0f;
		}

		private static int I(Sheets s, string name, int row, int column)
		{
			return (int)F(s, name, row, column);
		}

		private static bool B(Sheets s, string name, int row, int column)
		{
			bool v;
			return bool.TryParse(s.Cell(name, row, column), out v) ? v : F(s, name, row, column) > 0;
		}
	}
}
