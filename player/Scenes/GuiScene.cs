// The "gui" scene: XGUI drawing and layout (G10), its controls (G11) and the menus built from the
// tables (G12). The tables come through the loader flow (UnityTCPClient + GoogleDriveLoader) from the
// game server stand-in at server.host/server.port.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using ACCESS.Message;
using UnityEngine;
using XGUI.Helpers;
using XGUISHOWREAL;

/// <summary>
/// Builds a scripted GUI scene and then drives it with simulated input. Build creates a loader
/// object, a camera with a selectable command center, and a tree of XGUI containers: fields,
/// sliders, buttons, scroll views, a window, a render-to-texture screen and two table-driven menus.
/// It then activates the root objects. Cont records each container under the first use of its name
/// in Named, and every callback, message listener and Unity message handler appends a line to Did.
/// Play must run after Build: it steps the host, reads laid-out rects and the draw list, clicks,
/// types and drags at screen positions, and prints what changed and what Did gained.
/// </summary>
public static class GuiScene
{
	/// <summary>The scene's containers and objects by name (menu rows are found through their holders).</summary>
	public static readonly Dictionary<string, Component> Named = new Dictionary<string, Component>();
	/// <summary>What the controls did: callbacks, messages and Unity messages, in order.</summary>
	public static readonly List<string> Did = new List<string>();
	/// <summary>
	/// The main GUI controller. Build rescans its hierarchy only after Showreal and Menus have
	/// added their containers, and Play prints the drawing order of its root containers.
	/// </summary>
	public static XGUIOnGUI Root;

	/// <summary>
	/// An unrecorded name throws KeyNotFoundException, and a stored component that is not a T
	/// throws InvalidCastException. Because the first holder of a name is kept, a reused name
	/// returns the first object made with it.
	/// </summary>
	public static T Get<T>(string name) where T : Component { return (T)Named[name]; }

	#region Build

	/// <summary>
	/// Build can run more than once. Named and Did are cleared, and message listeners are
	/// registered only once, through the static Listeners map. Each top-level object goes into
	/// roots, and SetActive(true) is called on all of them as the last step, after every component
	/// has been configured.
	/// </summary>
	public static void Build()
	{
		Named.Clear();
		Did.Clear();
		var roots = new List<GameObject>();

		// The loader flow fills GoogleDriveLoader's static tables (no next level from here).
		GameObject loader = Kit.Obj("Loader");
		UnityTCPClient client = loader.AddComponent<UnityTCPClient>();
		client.host = Settings.Get("server.host", "127.0.0.1");
		client.port = Settings.GetInt("server.port", 5055);
		// The loader gets this client. Play later polls GoogleDriveLoader.Buildings and Bank, the
		// static tables this flow fills, and stops the menu checks if they stay null.
		loader.AddComponent<GoogleDriveLoader>().Client = client;
		roots.Add(loader);

		// Camera with the building selector, and a command center to select.
		GameObject cam = Kit.Obj("Main Camera", null, 0, 5, -10);
		Kit.MainCamera(cam, new Vector3(20, 0, 0));
		cam.AddComponent<BuildingSelector>();
		roots.Add(cam);
		roots.Add(Building());

		GameObject ui = Kit.Obj("XGUI");
		Root = Add<XGUIOnGUI>(ui);
		roots.Add(ui);
		Transform u = ui.transform;

		// Layout: percent rect, anchors, clipping, drawing order.
		XGUIContainer panel = Cont<XGUIContainer>("Panel", u, 1, 1, 30, 25, "Panel", 10);
		Percent(panel, true, true, true, true);
		XGUILabel title = Cont<XGUILabel>("Title", panel.transform, 10, 8, 200, 24, "Hello XGUI", 0, "label");
		title.shadowSettings.drawShadow = true;
		// Anchored LowerRight with offsets of -8,-8. Play prints its computed rect, and the grow
		// effect also animates its width.
		Cont<XGUIContainer>("Corner", panel.transform, -8, -8, 60, 24, "corner").containerSettings.layoutAnchor = XGUIContainer.LayoutAnchor.LowerRight;
		XGUIContainer center = Cont<XGUIContainer>("Center", panel.transform, 0, 0, 40, 20, "center");
		center.containerSettings.layoutAnchor = XGUIContainer.LayoutAnchor.MiddleCenter;
		// Only width and height become percents (40 and 20), while x and y stay at 0 pixels under
		// the MiddleCenter anchor.
		Percent(center, false, false, true, true);
		Cont<XGUIContainer>("Clipped", panel.transform, 260, 150, 100, 80, "clipped");
		Button<XGUIButton>("Callback", panel.transform, 10, 40, 120, 28).onButtonPressed = () => Did.Add("callback Callback");
		// Made after the panel, drawn before it.
		XGUIContainer back = Cont<XGUIContainer>("Back", u, 200, 100, 200, 120, "back", 5);
		back.guiColor = new Color(0.5f, 0.5f, 1f, 1f);

		// A disabled branch: drawn, never reacting.
		XGUIContainer off = Cont<XGUIContainer>("Disabled", u, 10, 210, 300, 60, "disabled branch", 95);
		// Play presses DisabledButton, and the click report shows whether its callback was added
		// to Did.
		off.guiEnabled = false;
		Button<XGUIButton>("DisabledButton", off.transform, 10, 20, 120, 28).onButtonPressed = () => Did.Add("callback DisabledButton");
		Cont<XGUITextField>("DisabledField", off.transform, 140, 20, 150, 24, "can't edit", 0, "textfield").shadowSettings.drawShadow = true;

		// A rotated label with children.
		XGUILabel turned = Cont<XGUILabel>("Turned", u, 400, 40, 120, 30, "turned", 14, "label");
		turned.containerSettings.rotationSettings.useRotation = true;
		// The label turns 90 degrees with rotation on, and TurnedChild sits inside it at 70,5.
		turned.containerSettings.rotationSettings.rotationAngle = 90;
		Cont<XGUIContainer>("TurnedChild", turned.transform, 70, 5, 40, 20, "child");

		// Fields and sliders.
		XGUITextField text = Cont<XGUITextField>("Text", u, 350, 210, 200, 24, "", 20, "textfield");
		text.shadowSettings.drawShadow = true;
		text.guiColor = new Color(1, 0.9f, 0.6f, 1);
		XGUIIntField i = Cont<XGUIIntField>("Int", u, 350, 240, 100, 24, "", 21, "textfield");
		i.guiColor = text.guiColor;
		// The int field starts at 42 and the float field at 1.5. Play types "7" into the first and
		// Backspace then "7" into the second.
		i.fieldValue = 42;
		i.shadowSettings.drawShadow = true;
		XGUIFloatField f = Cont<XGUIFloatField>("Float", u, 460, 240, 100, 24, "", 22, "textfield");
		f.fieldValue = 1.5f;
		f.shadowSettings.drawShadow = true;
		XGUIPasswordField pw = Cont<XGUIPasswordField>("Password", u, 350, 270, 200, 24, "", 23, "textfield");
		pw.shadowSettings.drawShadow = true;
		Cont<XGUITextArea>("Area", u, 350, 300, 200, 60, "", 24, "textarea").shadowSettings.drawShadow = true;
		// The horizontal slider starts at 2. The vertical one below gets a maximum of 100 and
		// draws as an integer slider.
		Cont<XGUIHorizontalSlider>("HSlider", u, 350, 370, 200, 20, "", 25, "horizontalslider").sliderValue = 2;
		XGUIVerticalSlider vs = Cont<XGUIVerticalSlider>("VSlider", u, 570, 210, 20, 150, "", 26, "verticalslider");
		vs.maxValue = 100;
		vs.drawAsIntSlider = true;

		// Buttons that send messages, switch objects and send Unity messages.
		GameObject fxGo = Kit.Obj("Fx", u);
		XGUIButtonMessage msg = Button<XGUIButtonMessage>("Message", u, 10, 420, 140, 28, 30);
		// If the component left this list null and it is public or a SerializeField, Fill created
		// it inside Add, so this Add does not throw.
		msg.messages.Add(MessageName.Game_Bank_OpenBankMenu);
		XGUIButtonSwitcher sw = Button<XGUIButtonSwitcher>("Switcher", u, 160, 420, 140, 28, 31);
		sw.messages.Add(MessageName.Game_Build_OpenBuidlMenu);
		sw.objectsForDeactivations.Add(back.gameObject);
		XGUIButtonUnityMessage um = Button<XGUIButtonUnityMessage>("UnityMessage", u, 310, 420, 140, 28, 32);
		// These arrays are assigned whole, replacing the empty arrays Fill may have created.
		um.unityMessages = new[] { "PlayFx" };
		um.targetObjects = new[] { fxGo };

		// Texture (with a button on it), material, colour picker.
		XGUITexture tex = Cont<XGUITexture>("Texture", u, 10, 460, 128, 80, "", 40);
		// A 64x32 texture named "logo"; Play's later output identifies textures by name.
		tex.guiContent.image = new Texture2D(64, 32) { name = "logo" };
		tex.scaleMode = ScaleMode.ScaleToFit;
		Button<XGUIButton>("OnTexture", tex.transform, 8, 8, 60, 20).onButtonPressed = () => Did.Add("callback OnTexture");
		XGUIMaterial mat = Cont<XGUIMaterial>("Material", u, 150, 460, 128, 64, "", 41);
		mat.material = new Material(Shader.Find("Unlit/Texture"), "_MainTex") { name = "tiles" };
		mat.material.mainTexture = new Texture2D(32, 32) { name = "tiles" };
		XGUIColorPicker picker = Cont<XGUIColorPicker>("Picker", u, 290, 460, 64, 64, "", 42);
		Texture2D palette = new Texture2D(64, 64) { name = "palette" };
		// The palette runs red from left to right and green along y, with blue fixed at 0.5. Pixel
		// x=21 gets red 21/63 = 0.33, and x=63 gets red 1.
		for (int y = 0; y < 64; y++)
			for (int x = 0; x < 64; x++)
				palette.SetPixel(x, y, new Color(x / 63f, y / 63f, 0.5f, 1));
		picker.guiContent.image = palette;

		// A window sized in percent.
		XGUIWindow win = Cont<XGUIWindow>("Window", u, 60, 2, 25, 20, "Window", 50, "window");
		// All four window values become percents: 60, 2, 25 and 20.
		Percent(win, true, true, true, true);
		Cont<XGUILabel>("WindowLabel", win.transform, 10, 25, 150, 20, "in the window", 0, "label");
		Button<XGUIButton>("WindowButton", win.transform, 10, 60, 100, 24).onButtonPressed = () => Did.Add("callback WindowButton");

		// A mobile scroll view with auto layout: three buttons a line.
		XGUIScrollViewMobile mobile = Cont<XGUIScrollViewMobile>("Mobile", u, 620, 200, 380, 70, "", 60);
		// Nine 100x40 cells at three per line make three lines, taller than the 70-pixel view, so
		// there is content to scroll vertically.
		Layout(mobile, 3, 10, 10);
		for (int n = 1; n <= 9; n++)
		{
			XGUIButton b = Button<XGUIButton>("Cell" + n, mobile.transform, 0, 0, 100, 40);
			// A button drawn by hand inside the scroll view shows its text through a child label.
			b.drawInsideScrollView = n % 2 == 0;
			if (b.drawInsideScrollView) Cont<XGUILabel>("Cell" + n + "Label", b.transform, 30, 10, 60, 20, b.name, 0, "label");
			// The name is copied into a loop-local string, so each callback records its own cell's
			// name.
			string name = b.name;
			b.onButtonPressed = () => Did.Add("callback " + name);
		}

		// XGUIMotionFx: the title grows in at start, the fx label fades in on PlayFx.
		XGUILabel fxLabel = Cont<XGUILabel>("FxLabel", u, 470, 420, 140, 28, "faded in", 33, "label");
		XGUIMotionFx fx = Add<XGUIMotionFx>(fxGo);
		// An empty slot in the list, as an unassigned inspector entry leaves it.
		fx.observed.Add(FxTarget("grow", XGUIMotionFx.WorkBy.ByStart, XGUIMotionFx.WorkAs.Appearance, title, null, Get<XGUIContainer>("Corner")));
		// The fade runs on a Unity message; Play sends PlayFx through the UnityMessage button and
		// samples FxLabel's alpha three times.
		fx.observed.Add(FxTarget("fade", XGUIMotionFx.WorkBy.ByUnityMessage, XGUIMotionFx.WorkAs.Alpha, fxLabel));

		Showreal(u);
		Menus(u);
		// The rescan comes after Showreal and Menus have added their containers under u, and
		// before the second GUI is made.
		Root.RescanHierarchy(true);

		// A second GUI drawn into a render texture and shown on a 3D screen (made after the main GUI,
		// whose mouse events it uses up), and the render-to-texture test.
		GameObject screen = Kit.Obj("Screen3D");
		XGUIOnGUI onScreen = Add<XGUIOnGUI>(screen);
		onScreen.settings3D.renderToTexture = true;
		// The render-to-texture GUI gets a 256x128 pixel area.
		Pixels(onScreen.settings3D.position, 0, 0, 256, 128);
		Cont<XGUILabel>("ScreenLabel", screen.transform, 10, 10, 200, 24, "on the 3D screen", 1, "label");
		onScreen.RescanHierarchy(true);
		roots.Add(screen);
		GameObject quad = Kit.Obj("ScreenQuad", null, 4, 1, 0);
		// The quad's 4x2 collider is a thin box 0.1 deep.
		quad.AddComponent<BoxCollider>().size = new Vector3(4, 2, 0.1f);
		XGUI3DScreen s3 = quad.AddComponent<XGUI3DScreen>();
		s3.xGuiOnGuiController = onScreen;
		s3.materialWithRenderTexture = new Material(Shader.Find("Unlit/Texture"), "_MainTex") { name = "screen" };
		// Added by hand because the quad is not made through Cont; Play reads its material from
		// here.
		Named["ScreenQuad"] = s3;
		roots.Add(quad);
		GameObject test = Kit.Obj("TestRender3D");
		TestREnder3D tr = test.AddComponent<TestREnder3D>();
		// 200x100 with a 16-bit depth buffer.
		tr.renderTexture = new RenderTexture(200, 100, 16) { name = "test" };
		tr.render = true;
		roots.Add(test);

		// Listeners that report the messages the controls send.
		foreach (MessageName m in new[] { MessageName.Game_Bank_OpenBankMenu, MessageName.Game_Build_OpenBuidlMenu,
			MessageName.Demo_List_BoxSelChanged, MessageName.Game_Buildings_Base_SelectCommandCenter })
		{
			Manager.AllInOne h;
			// Listeners is static, so a second Build finds each handler and does not register it
			// again.
			if (!Listeners.TryGetValue(m, out h))
			{
				// Each handler captures its own copy of the message name. When it runs, it reads
				// Manager.CurrentSender to name the object that sent the message.
				MessageName key = m;
				Listeners[m] = h = () => Did.Add("message " + key + " from " + ((Component)Manager.CurrentSender).name);
				Manager.MessageRegister(Listeners, m, h);
			}
		}
		// FxReport receives PlayFx on the same object as the motion effect and records it in Did.
		fxGo.AddComponent<FxReport>();

		foreach (GameObject r in roots) r.SetActive(true);
	}

	/// <summary>
	/// Shared across every Build call; it holds one handler per message name.
	/// </summary>
	static readonly Dictionary<MessageName, Manager.AllInOne> Listeners = new Dictionary<MessageName, Manager.AllInOne>();

	/// <summary>Reports the Unity message the UnityMessage button sends to the fx object.</summary>
	class FxReport : MonoBehaviour
	{
		/// <summary>
		/// Called by name through Unity's messaging; name is the GameObject's, here "Fx".
		/// </summary>
		void PlayFx() { Did.Add("unity message PlayFx on " + name); }
	}

	/// <summary>The showreal: a vertical mobile scroll view filled from a row source, its buttons and the hot-control label.</summary>
	static void Showreal(Transform u)
	{
		// One row per line with 10 and 5 pixel padding, at drawing order 70.
		XGUIScrollViewMobile view = Cont<XGUIScrollViewMobile>("Showreal", u, 620, 340, 380, 200, "", 70);
		Layout(view, 1, 10, 5);
		XGUIButtonMessage row = Button<XGUIButtonMessage>("Row", view.transform, 0, 0, 360, 30);
		// The row is a template with a format text; Play later presses "Element 2", a text derived
		// from it.
		row.guiContent.text = "Element {0}";
		row.messages.Add(MessageName.Demo_List_BoxSelChanged);
		row.gameObject.AddComponent<XGUI_ShowScrollViewInstance>().contElementText = row;
		XGUI_ShowScrollView show = view.gameObject.AddComponent<XGUI_ShowScrollView>();
		// show.count is 20 rows cloned from the row's object, which is also the source.
		show.count = 20;
		show.source = row.gameObject;
		// The Closed label sits at the view's top-left corner and starts hidden. The close buttons
		// list it in activateOnClose and the view in deactivateOnClose.
		XGUILabel closed = Cont<XGUILabel>("Closed", u, 620, 340, 200, 24, "showreal closed", 71, "label");
		closed.gameObject.SetActive(false);
		string[] modes = { "up", "down", "count", "close", "fullScreen" };
		for (int n = 0; n < modes.Length; n++)
		{
			// The five buttons sit at x = 620 + n*76, so the last one starts at 924 and ends at
			// 994.
			XGUIButton b = Button<XGUIButton>("Show_" + modes[n], u, 620 + n * 76, 550, 70, 26, 72 + n);
			XGUI_ShowScrollViewButton sb = b.gameObject.AddComponent<XGUI_ShowScrollViewButton>();
			// The cast relies on Mode's values 0 to 4 matching the order of the modes array.
			sb.mode = (XGUI_ShowScrollViewButton.Mode)n;
			sb.button = b;
			sb.scroll = view;
			sb.showManager = show;
			sb.count = 5;
			sb.deactivateOnClose = new XGUIContainer[] { view };
			sb.activateOnClose = new XGUIContainer[] { closed };
		}
		XGUILabel debug = Cont<XGUILabel>("HotControl", u, 620, 585, 200, 20, "", 80, "label");
		debug.gameObject.AddComponent<XGUI_DebugLabel>().label = debug;
	}

	/// <summary>The buildings menu (follows the selected command center) and the bank menu, each a
	/// mobile scroll view holding a hidden row template that its creator clones per table row.</summary>
	static void Menus(Transform u)
	{
		// The menu is made at 0,0 with order 90. Play prints its rect after clicking the command
		// center, and the action object is set to control it.
		XGUIContainer menu = Cont<XGUIContainer>("BuildingMenu", u, 0, 0, 220, 140, "Buildings", 90);
		XGUIScrollViewMobile list = Cont<XGUIScrollViewMobile>("BuildingsList", menu.transform, 5, 20, 210, 115, "");
		Layout(list, 1, 5, 5);
		// The row template: its item gets a texture and seven labels, and the creator below is
		// given it as sourceContainer.
		XGUIContainer row = Cont<XGUIContainer>("BuildingRow", list.transform, 0, 0, 200, 60, "");
		XGUI_BuildingsMenuItem item = row.gameObject.AddComponent<XGUI_BuildingsMenuItem>();
		Transform r = row.transform;
		item.imageContainer = Cont<XGUITexture>("Image", r, 2, 2, 40, 40, "");
		item.contTitle = Cont<XGUILabel>("Title", r, 46, 2, 150, 18, "", 0, "label");
		item.contLevel = Cont<XGUILabel>("Level", r, 46, 20, 30, 18, "", 0, "label");
		item.contCostTau = Cont<XGUILabel>("CostTau", r, 80, 20, 40, 18, "", 0, "label");
		item.contCostArg = Cont<XGUILabel>("CostArg", r, 120, 20, 40, 18, "", 0, "label");
		item.contCostAnt = Cont<XGUILabel>("CostAnt", r, 160, 20, 40, 18, "", 0, "label");
		// The time label's format shows, for example, 1, 5 and 9 as 1:05:09.
		item.contTime = Cont<XGUILabel>("Time", r, 2, 42, 60, 18, "{0}:{1:00}:{2:00}", 0, "label");
		item.contDescription = Cont<XGUILabel>("Description", r, 62, 42, 138, 18, "", 0, "label");
		GameObject maker = Kit.Obj("BuildingsMenuCreator", u);
		XGUI_MenuItemImage images = Add<XGUI_MenuItemImage>(maker);
		images.images = new[] { "Command Center", "Laboratory", "Arsenal", "Communication Center", "Storage" }
			.Select(n => new XGUI_MenuItemImage.ImageHolder { keyWord = n, image = new Texture2D(64, 64) { name = n.ToLowerInvariant().Replace(' ', '_') } }).ToArray();
		XGUI_BuildingsMenuItemCreator bc = maker.AddComponent<XGUI_BuildingsMenuItemCreator>();
		bc.sourceContainer = item;
		bc.holderContainer = list;
		// The menu starts inactive after all of its parts are built.
		menu.gameObject.SetActive(false);
		GameObject follow = Kit.Obj("BuildingMenuAction", u);
		XGUIActionBuildingsMenu action = follow.AddComponent<XGUIActionBuildingsMenu>();
		action.controlledContainer = menu;
		action.messages = new[] { MessageName.Game_Buildings_Base_SelectCommandCenter };

		// The bank menu is placed at 720,600, the corner Play later filters the draw list by.
		XGUIContainer bank = Cont<XGUIContainer>("BankMenu", u, 720, 600, 280, 150, "Bank", 91);
		XGUIScrollViewMobile bankList = Cont<XGUIScrollViewMobile>("BankList", bank.transform, 5, 20, 270, 125, "");
		Layout(bankList, 1, 5, 5);
		XGUIContainer bankRow = Cont<XGUIContainer>("BankRow", bankList.transform, 0, 0, 260, 36, "");
		XGUI_BankMenuItem bankItem = bankRow.gameObject.AddComponent<XGUI_BankMenuItem>();
		// These are the text formats for the two bank row labels.
		bankItem.textContainer = Cont<XGUILabel>("Text", bankRow.transform, 4, 2, 250, 16, "{0} tau for {1} votes", 0, "label");
		bankItem.textAddContainer = Cont<XGUILabel>("Bonus", bankRow.transform, 4, 18, 250, 16, "+{0} bonus", 0, "label");
		XGUI_BankMenuItemCreator kc = Kit.Obj("BankMenuCreator", u).AddComponent<XGUI_BankMenuItemCreator>();
		kc.sourceContainer = bankItem;
		kc.holderContainer = bankList;
	}

	/// <summary>A command center: collider, backlight material, select and shadow children.</summary>
	static GameObject Building()
	{
		GameObject b = Kit.Obj("CommandCenter", null, -2, 0, -4);
		// The 1x1x1 collider lets a click on the building hit it.
		b.AddComponent<BoxCollider>().size = new Vector3(1, 1, 1);
		b.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Building"), "_Backlight", "_CausticPower") { name = "buildings" };
		foreach (string part in new[] { "select", "shadow" })
			Kit.Obj(part, b.transform, -2, 0, -4).AddComponent<MeshRenderer>().material = new Material(Shader.Find("Plain")) { name = part };
		// The building is typed as a command center and made selectable.
		b.AddComponent<BaseBuilding>().type = BaseBuilding.Type.command_center;
		b.AddComponent<SelectableBuilding>();
		return b;
	}

	static XGUIMotionFx.TargetContainerSettings FxTarget(string name, XGUIMotionFx.WorkBy by, XGUIMotionFx.WorkAs what, params XGUIContainer[] c)
	{
		// Both effects made here run with a curve time multiplier of 0.5.
		var t = new XGUIMotionFx.TargetContainerSettings { name = name, workBy = by, workAs = what, curveTimeMultiplier = 0.5f };
		t.containers = new List<XGUIContainer>(c);
		return t;
	}

	/// <summary>An XGUI container of type T on a new object, with the given pixel rect, text, order and style.</summary>
	static T Cont<T>(string name, Transform parent, float x, float y, float w, float h, string text, int order = 0, string style = "box") where T : XGUIContainer
	{
		// Add fills the serialized fields before Pixels, order, style and text are set.
		T c = Add<T>(Kit.Obj(name, parent));
		Pixels(c.containerSettings.position, x, y, w, h);
		c.containerSettings.drawingOrder = order;
		c.containerSettings.guiStyleName = style;
		c.guiContent.text = text;
		// The first of a name is kept (menu row templates reuse names).
		if (!Named.ContainsKey(name)) Named[name] = c;
		return c;
	}

	static T Button<T>(string name, Transform parent, float x, float y, float w, float h, int order = 0) where T : XGUIContainer
	{
		// A button's text is its name, which is how Press finds it by text.
		return Cont<T>(name, parent, x, y, w, h, name, order, "button");
	}

	static void Pixels(RectLayouted p, float x, float y, float w, float h)
	{
		p.x.value = x; p.y.value = y; p.width.value = w; p.height.value = h;
		// All four values are marked as pixels, undoing any earlier percent setting.
		p.x.inPercents = p.y.inPercents = p.width.inPercents = p.height.inPercents = false;
	}

	static void Percent(XGUIContainer c, bool x, bool y, bool w, bool h)
	{
		RectLayouted p = c.containerSettings.position;
		// Only the flags change; the values Cont set are then read as percents.
		p.x.inPercents = x; p.y.inPercents = y; p.width.inPercents = w; p.height.inPercents = h;
	}

	static void Layout(XGUIScrollViewMobile v, int perLine, float hPad, float vPad)
	{
		v.autoLayoutSettings.autoLayouting = true;
		v.autoLayoutSettings.maxContainersPerLine = perLine;
		v.autoLayoutSettings.horizontalPadding = hPad;
		v.autoLayoutSettings.verticalPadding = vPad;
		// The scroll view's viewRect is zeroed as four pixel values.
		Pixels(v.viewRect, 0, 0, 0, 0);
	}

	/// <summary>Adds the component with every [Serializable] field filled, as a saved scene holds none null.</summary>
	static T Add<T>(GameObject go) where T : Component
	{
		T c = go.AddComponent<T>();
		// Depth 0 is the component itself.
		Fill(c, 0);
		return c;
	}

	static void Fill(object o, int depth)
	{
		// The loop walks from the most derived type up to MonoBehaviour or object, and
		// DeclaredOnly visits each field once per level. At depth 5 the loop body never runs,
		// which caps recursion into nested serializable classes.
		for (Type t = o.GetType(); depth < 5 && t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				Type ft = f.FieldType;
				// A field counts as custom when its type is a class marked Serializable that is
				// not a Unity object.
				bool custom = ft.IsClass && ft.IsDefined(typeof(SerializableAttribute), false) && !typeof(UnityEngine.Object).IsAssignableFrom(ft);
				bool list = ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>);
				// Readonly fields, private fields without SerializeField, and any type that is not
				// custom, a List<> or an array are skipped.
				if (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !(custom || list || ft.IsArray)) continue;
				object v = f.GetValue(o);
				// A null array becomes a zero-length array. A null list or custom class becomes
				// new through its parameterless constructor, and existing values are kept.
				if (v == null) f.SetValue(o, v = ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : Activator.CreateInstance(ft));
				// Only custom classes are recursed into; list and array contents are left as they
				// are.
				if (custom) Fill(v, depth + 1);
			}
	}

	#endregion

	#region Play

	public static void Play()
	{
		// Three frames run so layout and the draw list exist before any rects are read.
		Host.Step(3);
		Kit.Say("G10 layout: the whole GUI at frame " + Time.renderedFrameCount);
		Console.Write(GUIDrawList.Print());
		foreach (string n in new[] { "Panel", "Corner", "Center", "Clipped", "Back", "Window" })
			Kit.Say(n + " rect " + R(Last(Get<XGUIContainer>(n))) + " order " + Get<XGUIContainer>(n).containerSettings.drawingOrder);
		Kit.Say("draw order of the roots: " + string.Join(", ", Root.containers.Select(c => c.name + ":" + c.containerSettings.drawingOrder)));

		Kit.Say("XGUIMotionFx grows the title in");
		// Four samples 0.15 s apart cover 0.6 s of the grow effect.
		for (int n = 0; n < 4; n++)
		{
			Host.RunSeconds(0.15f);
			Kit.Say("  title width " + F(Get<XGUIContainer>("Title").containerSettings.position.width.value) + " drawn " + R(Drawn("Label", "Hello XGUI"))
				+ ", corner width " + F(Get<XGUIContainer>("Corner").containerSettings.position.width.value));
		}

		Kit.Say("G11 buttons");
		Press("Callback");
		Press("DisabledButton");
		Press("Message");
		Press("Switcher");
		Kit.Say("  Back active: " + Get<XGUIContainer>("Back").gameObject.activeSelf);
		Press("UnityMessage");
		// Three samples 0.2 s apart cover 0.6 s of the fade after PlayFx.
		for (int n = 0; n < 3; n++)
		{
			Host.RunSeconds(0.2f);
			Kit.Say("  fx label alpha " + F(Get<XGUIContainer>("FxLabel").guiColor.a));
		}
		Press("OnTexture");

		Kit.Say("G11 fields");
		// Each \b in the string is sent as a Backspace press.
		Type("Text", "Hello\b!");
		Type("Int", "7");
		Type("Float", "\b7");
		Type("Password", "secret99x");
		Type("Area", "one\ntwo");
		Kit.Say("  text '" + Text("Text") + "' int " + Get<XGUIIntField>("Int").fieldValue + " float " + F(Get<XGUIFloatField>("Float").fieldValue)
			+ " password '" + Text("Password") + "' area '" + Text("Area").Replace("\n", "\\n") + "'");
		Show(i => i.kind.EndsWith("Field") || i.kind == "TextArea" || i.state.Contains("focused") || i.text == "can't edit");

		Kit.Say("G11 sliders");
		Rect hs = ScreenRect("HSlider");
		// If HSlider's root rect is at x 350 and 200 wide, the drag goes from 355 to 500 at its
		// vertical center.
		DragGui(hs.x + 5, hs.center.y, hs.x + hs.width * 0.75f, hs.center.y);
		Rect vsr = ScreenRect("VSlider");
		// The vertical drag starts at the slider's top edge and moves down 40% of its height, 60
		// pixels for a height of 150.
		DragGui(vsr.center.x, vsr.y, vsr.center.x, vsr.y + vsr.height * 0.4f);
		Kit.Say("  horizontal " + F(Get<XGUIHorizontalSlider>("HSlider").sliderValue) + " vertical " + F(Get<XGUIVerticalSlider>("VSlider").sliderValue));
		Show(i => i.kind.EndsWith("Slider"));

		Kit.Say("G10 colour picker");
		Rect pr = ScreenRect("Picker");
		// With the picker at 290,460 the click lands at 306,508, which is 16 right of and 48 below
		// its top-left corner.
		ClickGui(pr.x + 16, pr.y + 48);
		Kit.Say("  picked " + Get<XGUIColorPicker>("Picker").selectedColor);

		Kit.Say("G11 window");
		Show(i => i.kind == "Window" || i.text == "in the window" || i.text == "WindowButton");
		Press("WindowButton");
		Rect w = Drawn("Window", "Window");
		// The pointer starts 20 pixels inside the window's right edge and 10 above its bottom,
		// then moves 50 left and 30 down.
		DragGui(w.x + w.width - 20, w.y + w.height - 10, w.x + w.width - 70, w.y + w.height + 20);
		Host.Step();
		Kit.Say("  window values " + R(Get<XGUIContainer>("Window").containerSettings.position.GetRect()));
		Show(i => i.kind == "Window" || i.text == "in the window" || i.text == "WindowButton");

		Kit.Say("G11 mobile scroll view (auto layout, 3 a line)");
		// A top of 200 picks out the Mobile view, the only scroll view placed at y 200.
		Show(i => i.text != null && i.text.StartsWith("Cell") || i.kind == "ScrollView" && i.screenRect.y == 200);
		Press("Cell1");
		Press("Cell2");
		// A drag that begins on a button scrolls the view and does not press the button.
		Rect m = Drawn("ScrollView", null, 200);
		// Did's count before the drag tells which entries the drag itself added.
		int did = Did.Count;
		DragGui(m.x + 50, m.y + 50, m.x + 50, m.y + 20, 3);
		XGUIScrollViewMobile mobile = Get<XGUIScrollViewMobile>("Mobile");
		Kit.Say("  drag up 30 px from Cell1: scroll " + F(mobile.scrollPosition.y) + ", " + (Did.Count > did ? string.Join("; ", Did.Skip(did)) : "no callback"));
		// These frames after release print the scroll position as it keeps changing, followed by
		// half a second more.
		for (int n = 0; n < 3; n++)
		{
			Host.Step();
			Kit.Say("  sliding " + F(mobile.scrollPosition.y));
		}
		Host.RunSeconds(0.5f);
		Show(i => i.text != null && i.text.StartsWith("Cell") || i.kind == "ScrollView" && i.screenRect.y == 200);

		Kit.Say("G11 showreal");
		XGUIScrollViewMobile show = Get<XGUIScrollViewMobile>("Showreal");
		Kit.Say("  rows " + show.containers.Count(c => c.gameObject.activeInHierarchy));
		Press("Element 2");
		// Show_close is pressed twice so the second press shows its effect while the view is
		// already closed.
		foreach (string b in new[] { "Show_down", "Show_up", "Show_count", "Show_close", "Show_close" })
		{
			Press(b);
			Host.Step();
			Kit.Say("  scroll " + F(show.scrollPosition.y) + " rows " + show.containers.Count(c => c.gameObject.activeInHierarchy)
				+ " showreal " + show.gameObject.activeSelf + " closed label " + Get<XGUIContainer>("Closed").gameObject.activeSelf);
		}
		Kit.Say("  hot control label '" + Text("HotControl") + "', full screen button active " + Get<XGUIContainer>("Show_fullScreen").gameObject.activeSelf);

		Kit.Say("G10 render to texture and the 3D screen");
		Material sm = Get<XGUI3DScreen>("ScreenQuad").materialWithRenderTexture;
		Kit.Say("  3D screen material shows " + (sm.mainTexture != null ? sm.mainTexture.width + "x" + sm.mainTexture.height : "nothing"));
		Show(i => i.state.Contains("to-texture") || i.text != null && i.text.StartsWith("test"));

		Kit.Say("G12 menus from the tables");
		// The server answers in real time: frames with pauses until both tables are in (10 s at most).
		for (int n = 0; n < 500 && (GoogleDriveLoader.Buildings == null || GoogleDriveLoader.Bank == null); n++)
		{
			Host.Step();
			System.Threading.Thread.Sleep(20);
		}
		Host.RunSeconds(0.3f);
		// Returning here skips the menu checks and the final Did printout.
		if (GoogleDriveLoader.Buildings == null || GoogleDriveLoader.Bank == null)
		{
			Kit.Say("  no tables: is the server stand-in running on " + Settings.Get("server.host") + ":" + Settings.Get("server.port") + "?");
			return;
		}
		Kit.Say("  tables: Buildings " + GoogleDriveLoader.Buildings.Count + " rows, Bank " + GoogleDriveLoader.Bank.Count + " rows");
		foreach (XGUIContainer c in Get<XGUIContainer>("BankList").containers)
			Kit.Say("  bank row " + c.name + ": " + string.Join(" | ", c.containers.Select(x => x.guiContent.text)));
		Show(i => i.screenRect.x >= 720 && i.screenRect.y >= 600);

		Kit.Say("G12 selecting the command center moves the buildings menu onto it");
		// WorldToScreenPoint's y counts from the bottom, so Kit.Click takes it unflipped. The
		// printed y is Screen.height - y, to compare with GUI rects.
		Vector3 at = Camera.main.WorldToScreenPoint(GameObject.Find("CommandCenter").transform.position);
		Kit.Click(at.x, at.y);
		Host.Step(2);
		Kit.Say("  building at screen " + F(at.x) + "," + F(Screen.height - at.y) + "; menu at " + R(Last(Get<XGUIContainer>("BuildingMenu"))));
		foreach (XGUIContainer c in Get<XGUIContainer>("BuildingsList").containers)
		{
			Kit.Say("  building row " + c.name + ": " + string.Join(" | ", c.containers.Select(x => x.guiContent.text + (x.guiContent.image != null ? "[" + x.guiContent.image.name + "]" : ""))));
		}
		// Only draw items whose top-left corner lies inside the menu's last rect are kept.
		Show(i => Last(Get<XGUIContainer>("BuildingMenu")).Contains(new Vector2(i.screenRect.x, i.screenRect.y)));
		Kit.Say("what the controls did:");
		foreach (string d in Did) Console.WriteLine("  " + d);
	}

	/// <summary>Clicks the middle of the control drawn with that text (it must be on screen).</summary>
	public static void Press(string text)
	{
		int before = Did.Count;
		// The latest matching draw entry is used; when none matches, Last throws
		// InvalidOperationException.
		Rect r = GUIDrawList.Items.Last(i => i.text == text && (i.kind == "Button" || i.kind == "Box" || i.kind == "Label")).screenRect;
		ClickGui(r.center.x, r.center.y);
		Kit.Say("  click " + text + ": " + (Did.Count > before ? string.Join("; ", Did.Skip(before)) : "no callback or message"));
	}

	/// <summary>Clicks into the field and types (\b is Backspace), a frame for each press and release.</summary>
	public static void Type(string field, string text)
	{
		Rect r = ScreenRect(field);
		// The field is clicked 4 pixels inside its right edge at mid height.
		ClickGui(r.x + r.width - 4, r.center.y);
		foreach (char c in text)
		{
			// Press and release each get their own frame.
			Input.PressKey(c);
			Host.Step();
			Input.ReleaseKey(c);
			Host.Step();
		}
	}

	/// <summary>The container's rect in screen pixels (top-left origin), for a root container.</summary>
	public static Rect ScreenRect(string name) { return Last(Get<XGUIContainer>(name)); }

	/// <summary>The rect the container was last laid out at, relative to its owner.</summary>
	public static Rect Last(XGUIContainer c)
	{
		// The non-public layout result is read through reflection from the container's settings.
		return (Rect)typeof(XGUIContainer.Settings).GetMethod("GetLastCalculatedPosition", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c.containerSettings, null);
	}

	public static string Text(string name) { return Get<XGUIContainer>(name).guiContent.text; }

	/// <summary>
	/// GUI y grows downward while Kit.Click takes y from the bottom: on a 600-high screen, GUI y
	/// 100 becomes 500.
	/// </summary>
	public static void ClickGui(float x, float y) { Kit.Click(x, Screen.height - y); }

	public static void DragGui(float x0, float y0, float x1, float y1, int steps = 5)
	{
		Kit.Drag(x0, Screen.height - y0, x1, Screen.height - y1, 0, steps);
	}

	/// <summary>The screen rect of the last drawn item of that kind and text (any text when null; a given top edge when set).</summary>
	public static Rect Drawn(string kind, string text, float top = float.NaN)
	{
		// The top edge is compared with exact float equality. When nothing matches, the result is
		// an empty rect at 0,0.
		GUIDrawItem[] hits = GUIDrawList.Items.Where(i => i.kind == kind && (text == null || i.text == text) && (float.IsNaN(top) || i.screenRect.y == top)).ToArray();
		return hits.Length > 0 ? hits[hits.Length - 1].screenRect : new Rect(0, 0, 0, 0);
	}

	static void Show(Func<GUIDrawItem, bool> which)
	{
		// The full list is copied, filtered for printing, then put back, so later lookups still
		// see every item.
		List<GUIDrawItem> all = new List<GUIDrawItem>(GUIDrawList.Items);
		GUIDrawList.Items.RemoveAll(i => !which(i));
		Console.Write(GUIDrawList.Print());
		GUIDrawList.Items.Clear();
		GUIDrawList.Items.AddRange(all);
	}

	/// <summary>
	/// Prints at most two decimals with a dot: 1.5 as "1.5", 2 as "2" and 0.333 as "0.33".
	/// </summary>
	static string F(float v) { return v.ToString("0.##", CultureInfo.InvariantCulture); }

	/// <summary>
	/// A rect at 10,20 of size 30x40 prints as "(10, 20, 30 x 40)".
	/// </summary>
	static string R(Rect r) { return "(" + F(r.x) + ", " + F(r.y) + ", " + F(r.width) + " x " + F(r.height) + ")"; }

	#endregion
}
