using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using GameServerStub;
using UnityEngine;
using Xunit;

/// <summary>The web scene: WebTest through Web against the server stand-in's web API (G16).</summary>
public class WebTests : IClassFixture<ServerProcess>
{
	static readonly string Data = Path.Combine(AppContext.BaseDirectory, "data");
	readonly ServerProcess server;
	readonly List<string> heard = new List<string>();
	ResourcesResponse resources;
	ListOfBuildingsResponse buildings;
	ListOfTowersResponse towers;

	public WebTests(ServerProcess server)
	{
		this.server = server;
	}

	/// <summary>The web scene on the server. Every event Web raises is recorded in order.</summary>
	void Start()
	{
		World.Start("web", "PlayerPrefs.ServerConfig_Address=" + server.ApiUrl);
		Web.Instance.OnConnectResponse += r => heard.Add("Connect");
		Web.Instance.OnResourcesResponse += r => { heard.Add("Resources"); resources = r; };
		Web.Instance.OnListOfBuildingsResponse += r => { heard.Add("ListOfBuildings"); buildings = r; };
		Web.Instance.OnListOfTowersResponse += r => { heard.Add("ListOfTowers"); towers = r; };
	}

	/// <summary>Steps frames, leaving the server time to answer, until n events were heard or the time is up.</summary>
	void Run(int n)
	{
		for (var sw = Stopwatch.StartNew(); heard.Count < n && sw.ElapsedMilliseconds < 10000; Thread.Sleep(1)) Host.Step();
	}

	static List<List<string>> Sheet(string name) => Csv.Read(Path.Combine(Data, "Sheets", name + ".csv"));

	[Fact]
	public void WebTestConnectsThenGetsTheListsAndEachAnswerIsParsed()
	{
		Start();
		Run(4);
		Assert.Equal(new[] { "Connect", "Resources", "ListOfBuildings", "ListOfTowers" }, heard);
		Assert.Contains("Connect - True", World.Log);
		List<string> account = Csv.Read(Path.Combine(Data, "accounts.csv")).First(r => r[0] == "develop");
		Assert.Equal((int.Parse(account[3]), int.Parse(account[4]), (int?)null), (resources.Arg, resources.Tau, resources.Exp));
		Assert.Equal(Sheet("Buildings").Skip(1).Select(r => (r[1], int.Parse(r[2]))), buildings.List.Select(l => (l.Locale, l.Level)));
		// The first tower and its upgrades: the later rows with its prefab.
		List<List<string>> rows = Sheet("Towers").Skip(1).ToList();
		Assert.Equal(rows.Select(r => r[14]).Distinct().Count(), towers.List.Count);
		Assert.Equal(rows[0][1], towers.List[0].Locale);
		Assert.Equal(rows.Skip(1).Where(r => r[14] == rows[0][14]).Select(r => r[1]), towers.List[0].Up);
		Assert.Contains("  Upgrades: " + towers.List[0].Up.Count, World.Log);
	}

	[Fact]
	public void PushFrontGoesAheadOfTheQueuedRequests()
	{
		Start();
		Web.Instance.SendRequest(new ListOfTowersRequest(), RequestOrder.PushBack);
		Web.Instance.SendRequest(new ListOfBuildingsRequest(), RequestOrder.PushFront);
		Run(6);
		Assert.Equal(new[] { "ListOfBuildings", "ListOfTowers", "Connect", "Resources", "ListOfBuildings", "ListOfTowers" }, heard);
	}
}
