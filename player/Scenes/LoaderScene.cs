// The first scene (level 0): connects to the game server, logs in, loads the nine tables, shows the
// player's money in the resources panel, then loads the level named by loader.next.
using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using XGUI.Helpers;

public static class LoaderScene
{
	public static void Build()
	{
		GameObject net = Kit.Obj("Loader");
		UnityTCPClient client = net.AddComponent<UnityTCPClient>();
		client.host = Settings.Get("server.host");
		client.port = Settings.GetInt("server.port", 0);
		GoogleDriveLoader loader = net.AddComponent<GoogleDriveLoader>();
		loader.Client = client;
		loader.DebugToConsole = true;
		loader.loadLevel = Settings.Get("loader.next");

		// Started after the loader, so its first request goes out on the open connection.
		GameObject data = Kit.Obj("PlayerData");
		data.AddComponent<PlayerData>();

		GameObject gui = Kit.Obj("GUI");
		XGUIOnGUI root = gui.AddComponent<XGUIOnGUI>();
		root.settings3D = new XGUIOnGUI.Settings3D { position = new RectLayouted() };
		XGUIContainer panel = Container<XGUIContainer>("PlayerResources", gui.transform, 10, 10, 260, 60, "", "box");
		XGUI_PlayerResources resources = panel.gameObject.AddComponent<XGUI_PlayerResources>();
		resources.indicatorArg = Container<XGUILabel>("Arg", panel.transform, 10, 5, 120, 25, "0/9999", "label");
		resources.indicatorArgScale = Container<XGUIContainer>("ArgScale", panel.transform, 130, 10, 120, 15, "", "box");
		resources.indicatorTau = Container<XGUILabel>("Tau", panel.transform, 10, 30, 120, 25, "0/9999", "label");
		resources.indicatorTauScale = Container<XGUIContainer>("TauScale", panel.transform, 130, 35, 120, 15, "", "box");
		root.RescanHierarchy(true);

		net.SetActive(true);
		data.SetActive(true);
		gui.SetActive(true);
	}

	/// <summary>An XGUI container at a pixel rect, with its serialized settings as the editor makes them.</summary>
	static T Container<T>(string name, Transform parent, float x, float y, float w, float h, string text, string style) where T : XGUIContainer
	{
		T c = Kit.Obj(name, parent).AddComponent<T>();
		RectLayouted rect = new RectLayouted { x = Px(x), y = Px(y), width = Px(w), height = Px(h) };
		c.containerSettings = new XGUIContainer.Settings { position = rect, rotationSettings = new XGUIContainer.RotationSettings(), guiStyleName = style };
		c.guiContent = new GUIContent(text);
		XGUILabel label = c as XGUILabel;
		if (label != null) label.shadowSettings = new XGUILabel.Shadow { shadowGuiContent = new GUIContent() };
		return c;
	}

	static floatLayouted Px(float v) { return new floatLayouted { value = v }; }

	public static void Play()
	{
		GoogleDriveLoader loader = UnityEngine.Object.FindObjectOfType<GoogleDriveLoader>();
		XGUI_PlayerResources panel = UnityEngine.Object.FindObjectOfType<XGUI_PlayerResources>();
		bool finished = false;
		loader.FinishedLoading += () => { finished = true; Kit.Say("FinishedLoading"); };
		string shown = PanelText(panel);
		// Every 12 frames (about a quarter of a simulated second) the server gets 20 ms to answer; 20 simulated seconds at most.
		for (int frame = 1; !finished && Time.realtimeSinceStartup < 20; frame++)
		{
			Host.Step();
			if (frame % 12 == 0) Thread.Sleep(20);
			if (PanelText(panel) != shown) Kit.Say("panel: " + (shown = PanelText(panel)));
		}
		if (!finished) Kit.Say("timed out; missing: " + Missing());
		Kit.Say(Application.loadedLevelName == "loader" ? "level not changed" : "level changed to " + Application.loadedLevelName);
		Kit.Say("money: " + string.Join(", ", Enum.GetValues(typeof(TypeMoney)).Cast<TypeMoney>().Select(t => t + " = " + PlayerData.data.GetMoney(t))));
		Kit.Say("panel: " + PanelText(panel));
	}

	static string PanelText(XGUI_PlayerResources panel)
	{
		return panel.indicatorArg.guiContent.text + " | " + panel.indicatorTau.guiContent.text;
	}

	/// <summary>The steps of loading that did not happen.</summary>
	static string Missing()
	{
		var missing = new System.Collections.Generic.List<string>();
		if (UnityTCPClient.mainClient.UserID == UIN.EmptyUin) missing.Add("login");
		if (GoogleDriveLoader.Bank == null) missing.Add("Bank");
		if (GoogleDriveLoader.NorthernTerminal == null) missing.Add("Northern Terminal");
		if (GoogleDriveLoader.Creeps == null) missing.Add("Creeps");
		if (GoogleDriveLoader.Player == null) missing.Add("Player");
		if (GoogleDriveLoader.Buildings == null) missing.Add("Buildings");
		if (GoogleDriveLoader.Towers == null) missing.Add("Towers");
		if (GoogleDriveLoader.Research == null) missing.Add("Research");
		if (GoogleDriveLoader.Abilities == null) missing.Add("Abilities");
		if (GoogleDriveLoader.Devices == null) missing.Add("Devices");
		missing.Add("FinishedLoading");
		return string.Join(", ", missing);
	}
}
