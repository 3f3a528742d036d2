using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using GameServerStub;
using UnityEngine;
using Xunit;

/// <summary>
/// The gui scene: XGUI drawing and layout (G10), its controls (G11) and the menus built from the tables (G12).
/// </summary>
public class GuiTests
{
	/// <summary>The scene without a server (its loader's connection fails), a few frames in.</summary>
	static void Start()
	{
		World.Start("gui", "server.host=127.0.0.1", "server.port=1");
		// Past the motion effect that grows the title and the corner in.
		Host.RunSeconds(0.6f);
	}

	static GUIDrawItem Item(string kind, string text) => GUIDrawList.Items.Last(i => i.kind == kind && i.text == text);

	static void Near(Rect expected, Rect actual)
	{
		Assert.True(Math.Abs(expected.x - actual.x) < 0.01f && Math.Abs(expected.y - actual.y) < 0.01f
			&& Math.Abs(expected.width - actual.width) < 0.01f && Math.Abs(expected.height - actual.height) < 0.01f,
			"expected " + expected + ", drawn " + actual);
	}

	[Fact]
	public void LayoutPlacesPercentAnchoredRotatedClippedAndDisabledContainersInDrawingOrder()
	{
		Start();
		// 1%, 1%, 30% x 25% of 1024 x 768; children anchored to its lower right and middle.
		Near(new Rect(10.24f, 7.68f, 307.2f, 192f), Item("Box", "Panel").screenRect);
		Near(new Rect(249.44f, 167.68f, 60, 24), Item("Box", "corner").screenRect);
		Near(new Rect(102.4f, 84.48f, 122.88f, 38.4f), Item("Box", "center").screenRect);
		Assert.Equal("", Item("Box", "corner").state);
		Near(new Rect(270.24f, 157.68f, 47.2f, 42), Item("Box", "clipped").screenRect);
		Assert.Equal("clipped", Item("Box", "clipped").state);
		// Made after the panel with a lower order: drawn before it.
		Assert.True(GUIDrawList.Items.IndexOf(Item("Box", "back")) < GUIDrawList.Items.IndexOf(Item("Box", "Panel")));
		// Turned 90 degrees about its centre (460, 55); what follows is not turned.
		Near(new Rect(445, -5, 30, 120), Item("Label", "turned").screenRect);
		Near(new Rect(350, 210, 200, 24), Item("TextField", "").screenRect);
		Assert.Equal(new Color(1, 0.9f, 0.6f, 1), Item("TextField", "").color);
		Assert.Equal("disabled", Item("Button", "DisabledButton").state);
		Assert.Equal("disabled", Item("TextField", "can't edit").state);
		Near(new Rect(10, 468, 128, 64), Item("Texture", "logo ScaleToFit").screenRect);
		Near(new Rect(150, 460, 128, 64), Item("GLQuads", "tiles uv 4x2").screenRect);
		Assert.Equal("to-texture", Item("Label", "on the 3D screen").state);
	}

	[Fact]
	public void NestedRotationUntiledMaterialAndTheScreenTexturesFollowTheirSettings()
	{
		Start();
		// A slider at (100, 50) in the panel, turned 90 degrees about its centre (160.24, 67.68) on screen.
		XGUIHorizontalSlider s = GuiScene.Get<XGUIHorizontalSlider>("HSlider");
		s.transform.parent = GuiScene.Get<XGUIContainer>("Panel").transform;
		s.containerSettings.position.x.value = s.containerSettings.position.width.value = 100;
		s.containerSettings.position.y.value = 50;
		s.containerSettings.rotationSettings.useRotation = true;
		s.containerSettings.rotationSettings.rotationAngle = 90;
		GuiScene.Root.RescanHierarchy(true);
		XGUIMaterial m = GuiScene.Get<XGUIMaterial>("Material");
		m.pixelPerfect = false;
		m.tilingX = 3;
		// The 3D screen before its controller is set; the controller's texture assigned as an asset of another size.
		XGUI3DScreen quad = GuiScene.Get<XGUI3DScreen>("ScreenQuad");
		XGUIOnGUI screen = quad.xGuiOnGuiController;
		quad.xGuiOnGuiController = null;
		RenderTexture asset = new RenderTexture(100, 50, 16);
		screen.settings3D.renderTexture = asset;
		World.Log.Clear();
		Host.Step();
		Near(new Rect(150.24f, 17.68f, 20, 100), Item("HorizontalSlider", "2").screenRect);
		Item("GLQuads", "tiles uv 3x1");
		Assert.DoesNotContain(World.Log, l => l.StartsWith("Exception"));
		RenderTexture made = screen.settings3D.renderTexture;
		Assert.True(asset && asset.width == 100 && made.width == 256 && made.height == 128);
		// A texture made here is freed when the size changes again.
		screen.settings3D.position.width.value = 300;
		Host.Step();
		Assert.True(made == null && screen.settings3D.renderTexture.width == 300);
	}

	[Fact]
	public void ButtonsFieldsAndSlidersReactAndFocusStaysWithTheTypedField()
	{
		Start();
		foreach (string b in new[] { "Callback", "DisabledButton", "Message", "UnityMessage", "OnTexture" }) GuiScene.Press(b);
		Assert.Equal(new[] { "callback Callback", "message Game_Bank_OpenBankMenu from Message", "unity message PlayFx on Fx", "callback OnTexture" }, GuiScene.Did);
		// Number fields take typed text with their shadow off too; turned on, the shadow shows the new value.
		GuiScene.Get<XGUIIntField>("Int").shadowSettings.drawShadow = false;
		GuiScene.Type("Int", "7");
		XGUIFloatField f = GuiScene.Get<XGUIFloatField>("Float");
		f.shadowSettings.drawShadow = false;
		GuiScene.Type("Float", "\b7");
		f.shadowSettings.drawShadow = true;
		Host.Step();
		Assert.Equal(1.51f, f.fieldValue, 2);
		Assert.Contains(GUIDrawList.Items, i => i.kind == "Label" && i.text == "1.51");
		GuiScene.Type("Password", "secret99x");
		GuiScene.Type("Area", "a\nb");
		Assert.Equal(427, GuiScene.Get<XGUIIntField>("Int").fieldValue);
		Assert.Equal("secret99", GuiScene.Text("Password"));
		Assert.Equal("focused", Item("TextArea", "a\nb").state);
		Rect s = GuiScene.ScreenRect("HSlider");
		GuiScene.DragGui(s.x + 5, s.center.y, s.x + s.width * 0.75f, s.center.y);
		Assert.Equal(7.5f, GuiScene.Get<XGUIHorizontalSlider>("HSlider").sliderValue, 3);
	}

	[Fact]
	public void WindowDrawsItsContentsInWindowSpaceAndStaysWhereItIsDragged()
	{
		Start();
		Rect w = Item("Window", "Window").screenRect;
		Near(new Rect(w.x + 10, w.y + 60, 100, 24), Item("Button", "WindowButton").screenRect);
		GuiScene.Press("WindowButton");
		Assert.Equal(new[] { "callback WindowButton" }, GuiScene.Did);
		GuiScene.DragGui(w.x + 200, w.y + 140, w.x + 150, w.y + 170);
		Host.Step(3);
		Near(new Rect(w.x - 50, w.y + 30, w.width, w.height), Item("Window", "Window").screenRect);
		// Kept in percent of the screen, as the window was laid out.
		Assert.Equal(100f * (w.x - 50) / 1024, GuiScene.Get<XGUIWindow>("Window").containerSettings.position.x.value, 3);
	}

	[Fact]
	public void MotionFxGrowsAndFadesInTheContainersPastAnEmptySlot()
	{
		Start();
		// The grow entry holds the title, an empty slot and the corner; the fade entry gets an empty slot first.
		Near(new Rect(20.24f, 15.68f, 200, 24), Item("Label", "Hello XGUI").screenRect);
		XGUIContainer label = GuiScene.Get<XGUIContainer>("FxLabel");
		UnityEngine.Object.FindObjectOfType<XGUIMotionFx>().observed[1].containers.Insert(0, null);
		GuiScene.Press("UnityMessage");
		Host.RunSeconds(0.2f);
		float fading = label.guiColor.a;
		Host.RunSeconds(0.5f);
		Assert.True(fading < 1 && label.guiColor.a == 1, fading + " then " + label.guiColor.a);
	}

	[Fact]
	public void MobileScrollViewPassesClicksToItsButtonsAndScrollsOnADragThenSlidesOn()
	{
		Start();
		// Pressed, dragged off and released outside the view: no callback, and the next clicks still count.
		Rect c = Item("Label", "Cell2").screenRect;
		GuiScene.DragGui(c.center.x, c.center.y, c.center.x, c.center.y + 100, 1);
		GuiScene.Press("Cell1");
		GuiScene.Press("Cell2");
		Assert.Equal(new[] { "callback Cell1", "callback Cell2" }, GuiScene.Did);
		XGUIScrollViewMobile view = GuiScene.Get<XGUIScrollViewMobile>("Mobile");
		Rect m = GuiScene.ScreenRect("Mobile");
		GuiScene.DragGui(m.x + 50, m.y + 50, m.x + 50, m.y + 20, 3);
		float dragged = view.scrollPosition.y;
		Host.Step();
		Assert.True(dragged > 0 && view.scrollPosition.y > dragged, dragged + " then " + view.scrollPosition.y);
		Assert.Equal(2, GuiScene.Did.Count);
		Host.RunSeconds(1);
		Assert.Equal(90, view.scrollPosition.y);
	}

	[Fact]
	public void MenusGetOneRowPerTableRowInTableOrderAndFollowTheSelectedBuilding()
	{
		using (var server = new ServerProcess())
		{
			World.Start("gui", "server.host=127.0.0.1", "server.port=" + server.Port);
			for (var sw = Stopwatch.StartNew(); (GoogleDriveLoader.Buildings == null || GoogleDriveLoader.Bank == null) && sw.ElapsedMilliseconds < 10000; Thread.Sleep(1)) Host.Step();
		}
		Host.RunSeconds(0.3f);
		string data = Path.Combine(AppContext.BaseDirectory, "data", "Sheets");

		List<List<string>> buildings = Csv.Read(Path.Combine(data, "Buildings.csv")).Skip(1).ToList();
		// The buildings menu shows (and its rows start) when the command center is selected.
		Vector3 at = Camera.main.WorldToScreenPoint(GameObject.Find("CommandCenter").transform.position);
		Kit.Click(at.x, at.y);
		Host.Step(2);
		Assert.Contains("message Game_Buildings_Base_SelectCommandCenter from CommandCenter", GuiScene.Did);
		Near(new Rect(at.x, Screen.height - at.y, 220, 140), Item("Box", "Buildings").screenRect);
		Assert.Contains(GUIDrawList.Items, i => i.kind == "Label" && i.text == buildings[0][0]);
		List<XGUIContainer> rows = GuiScene.Get<XGUIContainer>("BuildingsList").containers;
		XGUI_MenuItemImage images = UnityEngine.Object.FindObjectOfType<XGUI_MenuItemImage>();
		Assert.Equal(buildings.Select(r => r[1]), rows.Select(c => c.name));
		for (int i = 0; i < rows.Count; i++)
		{
			XGUI_BuildingsMenuItem item = rows[i].GetComponent<XGUI_BuildingsMenuItem>();
			TimeSpan t = TimeSpan.Parse(buildings[i][6]);
			Assert.Equal(new[] { buildings[i][0], buildings[i][2], buildings[i][3], buildings[i][10], string.Format("{0}:{1:00}:{2:00}", t.Hours, t.Minutes, t.Seconds) },
				new[] { item.contTitle, item.contLevel, item.contCostTau, item.contDescription, item.contTime }.Select(c => c.guiContent.text));
			Assert.Same(images.images.First(h => h.keyWord == buildings[i][1]).image, item.imageContainer.guiContent.image);
		}

		List<List<string>> bank = Csv.Read(Path.Combine(data, "Bank.csv")).Skip(1).ToList();
		List<XGUIContainer> bankRows = GuiScene.Get<XGUIContainer>("BankList").containers;
		Assert.Equal(bank.Select(r => r[2] + " tau for " + r[1] + " votes|+" + (r[3] == "" ? "0" : r[3]) + " bonus"),
			bankRows.Select(c => c.GetComponent<XGUI_BankMenuItem>()).Select(b => b.textContainer.guiContent.text + "|" + b.textAddContainer.guiContent.text));
		Assert.Equal(bank.Select(r => r[2] + " tau for " + r[1] + " votes"),
			GUIDrawList.Items.Where(i => i.text.EndsWith(" votes")).OrderBy(i => i.screenRect.y).Select(i => i.text));

	}
}
