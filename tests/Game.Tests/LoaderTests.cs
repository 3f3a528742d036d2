/*
 * Tests the loader scene against a game server started as a child process. Start launches a fresh
 * server and starts the world on the loader scene aimed at its port. Run steps engine frames until
 * a condition holds. The tests then compare the loader's static tables and the player's money with
 * the CSV files in the same data folder the server is given. Assertions on statics come after the
 * server is disposed, since those fields keep their values until the next World.Start.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using GameServerStub;
using UnityEngine;
using Xunit;

/// <summary>
/// The loader scene against the game server stand-in: table loading (G1), and the player's money with
/// its panel (G2).
/// </summary>
public class LoaderTests
{
	static readonly string Data = Path.Combine(AppContext.BaseDirectory, "data");

	/// <summary>A fresh server and the loader scene on it.</summary>
	static ServerProcess Start(string next, string data = null)
	{
		var server = new ServerProcess(data);
		// loader.next names the scene the loader switches to after loading; tests passing "" wait
		// on FinishedLoading instead of a scene change.
		World.Start("loader", "server.host=127.0.0.1", "server.port=" + server.Port, "loader.next=" + next);
		// An empty "next" scene is registered so that the loader's switch to it can complete and
		// Application.loadedLevelName reads "next".
		Host.RegisterScene("next", () => { });
		return server;
	}

	/// <summary>Steps frames, leaving the server time to answer, until the condition holds or the time is up.</summary>
	static bool Run(Func<bool> until, int ms = 10000)
	{
		// Sleeping a millisecond between frames leaves the server process time to answer.
		for (var sw = Stopwatch.StartNew(); !until() && sw.ElapsedMilliseconds < ms; Thread.Sleep(1)) Host.Step();
		// The condition is checked once more so a result reached on the last frame before the
		// timeout still counts as true.
		return until();
	}

	static List<List<string>> Sheet(string name) => Csv.Read(Path.Combine(Data, "Sheets", name + ".csv"));

	/// <summary>
	/// Skip(1) drops the header row, so a column holds only data cells.
	/// </summary>
	static IEnumerable<string> Column(string name, int column) => Sheet(name).Skip(1).Select(r => r[column]);

	[Fact]
	public void LoaderBuildsTheNineTablesFromTheSheetsThenLoadsTheNextLevel()
	{
		bool finished = false;
		using (Start("next"))
		{
			UnityEngine.Object.FindObjectOfType<GoogleDriveLoader>().FinishedLoading += () => finished = true;
			Assert.True(Run(() => Application.loadedLevelName == "next"));
		}
		Assert.True(finished);
		Assert.Equal(Column("Bank", 0), GoogleDriveLoader.Bank.Select(i => i.ItemId));
		// Row 2 of the sheet is the second data row, which matches Bank[1] because row 0 is the
		// header.
		Assert.Equal(int.Parse(Sheet("Bank")[2][2]), GoogleDriveLoader.Bank[1].Tau);
		Assert.Equal(Column("Creeps", 1), GoogleDriveLoader.Creeps.Select(i => i.NameEn));
		Assert.Equal(Column("Player", 5), GoogleDriveLoader.Player.Select(i => i.RankEn));
		Assert.Equal(Column("Buildings", 1), GoogleDriveLoader.Buildings.Select(i => i.NameEng));
		Assert.Equal(Column("Towers", 1), GoogleDriveLoader.Towers.Select(i => i.NameEn));
		// The invariant culture makes a decimal point parse the same on any machine.
		Assert.Equal(float.Parse(Sheet("Towers")[4][3], CultureInfo.InvariantCulture), GoogleDriveLoader.Towers[3].FireRate);
		Assert.Equal(Column("Research", 1), GoogleDriveLoader.Research.Select(i => i.NameEn));
		Assert.Equal(Column("Abilities", 1), GoogleDriveLoader.Abilities.Select(i => i.NameEn));
		Assert.Equal(Column("Devices", 1), GoogleDriveLoader.Devices.Select(i => i.NameEn));
		List<List<string>> terminal = Sheet("Northern Terminal");
		// Only rows whose first cell starts with TERMINAL_ are titles; the other rows of this
		// sheet hold wave data.
		Assert.Equal(terminal.Select(r => r[0]).Where(c => c.StartsWith("TERMINAL_")), GoogleDriveLoader.NorthernTerminal.Select(t => t.Title));
		Assert.Equal(terminal[2][5], GoogleDriveLoader.NorthernTerminal[0].CreepWawes[0].Creep);
	}

	[Fact]
	public void ASheetMissingOnTheServerLeavesOnlyItsTableNull()
	{
		// The process id keeps the folder apart per test process; the whole data set is copied so
		// that Creeps.csv is the only file missing.
		string data = Path.Combine(Path.GetTempPath(), "loader-tests-" + Environment.ProcessId);
		foreach (string file in Directory.GetFiles(Data, "*", SearchOption.AllDirectories))
		{
			string copy = Path.Combine(data, Path.GetRelativePath(Data, file));
			Directory.CreateDirectory(Path.GetDirectoryName(copy));
			File.Copy(file, copy, true);
		}
		File.Delete(Path.Combine(data, "Sheets", "Creeps.csv"));
		try
		{
			using (Start("", data))
			{
				bool finished = false;
				UnityEngine.Object.FindObjectOfType<GoogleDriveLoader>().FinishedLoading += () => finished = true;
				Assert.True(Run(() => finished));
			}
		}
		finally
		{
			Directory.Delete(data, true);
		}
		Assert.Null(GoogleDriveLoader.Creeps);
		// The missing sheet shows up as a logged KeyNotFoundException, while every other table is
		// still built.
		Assert.Contains(World.Log, l => l.StartsWith("Exception: System.Collections.Generic.KeyNotFoundException"));
		Assert.All(new object[] { GoogleDriveLoader.Bank, GoogleDriveLoader.NorthernTerminal, GoogleDriveLoader.Player, GoogleDriveLoader.Buildings,
			GoogleDriveLoader.Towers, GoogleDriveLoader.Research, GoogleDriveLoader.Abilities, GoogleDriveLoader.Devices }, Assert.NotNull);
	}

	[Fact]
	public void AWrongPasswordLogsTheLoginErrorAndLoadsNothing()
	{
		using (Start("next"))
		{
			string key = UserInfo.Instance.AuthKey;
			// The key is swapped before the first frame is stepped, so the login uses the wrong
			// one; finally restores it even if an assertion throws.
			UserInfo.Instance.AuthKey = "wrong";
			try
			{
				Assert.True(Run(() => World.Log.Contains("Error: Login failed: invalidPassword")));
				// Stepping 500 ms past the error gives any later loading time to happen before the
				// checks below.
				Run(() => false, 500);
			}
			finally
			{
				UserInfo.Instance.AuthKey = key;
			}
		}
		Assert.Equal("loader", Application.loadedLevelName);
		Assert.Null(GoogleDriveLoader.Bank);
	}

	[Fact]
	public void PlayerDataAnswersTheAccountsMoneyAndThePanelShowsIt()
	{
		List<string> develop = Csv.Read(Path.Combine(Data, "accounts.csv")).First(r => r[0] == "develop");
		using (Start(""))
		{
			// No frame has been stepped yet, so the money is still unloaded and reads -1.
			Assert.Equal(-1f, PlayerData.data.GetMoney(TypeMoney.arg));
			// develop[4] is the tau column; with a tau of 150 the panel text would be "150/9999".
			Assert.True(Run(() => GUIDrawList.Items.Any(i => i.text == develop[4] + "/9999")));
		}
		// The account has no money of type none.
		Assert.Equal(new[] { 0, float.Parse(develop[3]), float.Parse(develop[4]), float.Parse(develop[5]) },
			new[] { TypeMoney.none, TypeMoney.arg, TypeMoney.tau, TypeMoney.ant }.Select(PlayerData.data.GetMoney));
		Assert.Contains(GUIDrawList.Items, i => i.kind == "Label" && i.text == develop[3] + "/9999");
	}
}
