// The web scene: WebTest on one object; Web posts its requests to ServerConfig.ApiUrl (the game
// server stand-in must be running). Play runs until the towers list is in or 10 s have passed.
using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public static class WebScene
{
	public static void Build()
	{
		GameObject go = Kit.Obj("WebTest");
		go.AddComponent<WebTest>();
		go.SetActive(true);
	}

	public static void Play()
	{
		bool towers = false;
		Web.Instance.OnListOfTowersResponse += r => towers = true;
		Web.Instance.OnResourcesResponse += r => Kit.Say("resources: arg=" + r.Arg + " tau=" + r.Tau + " exp=" + (r.Exp.HasValue ? r.Exp.ToString() : "null"));
		Kit.Say("connect as " + UserInfo.Instance.Id + " to " + ServerConfig.Instance.ApiUrl);
		// The answers come over HTTP: frames run until the last one is in (at most 10 s).
		for (Stopwatch sw = Stopwatch.StartNew(); !towers && sw.ElapsedMilliseconds < 10000; Thread.Sleep(1))
			Host.Step();
	}
}
