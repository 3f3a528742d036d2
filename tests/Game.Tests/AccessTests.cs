/*
 * Drives the game's access scene frame by frame and checks which messages the ACCESS handler
 * components send. It also covers the language label and LanguageService, the ServerConfig and
 * UserInfo settings, Singleton, enum parsing, MD5Hash, ObjectReflector, the chaining of bounding
 * boxes and InputUtility. Start loads the scene with optional settings, attaches a listener that
 * records each message as text, switches to Russian and steps one frame. Take hands over the
 * record and clears it, so each assertion sees only what happened since the last call. Key, mouse
 * and frame input goes through the Input, Kit and Host helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ACCESS.FSM;
using ACCESS.Message;
using ACCESS.MultiLanguage;
using ACCESS.Reflection;
using TalteFen.Patterns;
using UnityEngine;
using Xunit;

/// <summary>
/// The ACCESS handlers in the player's access scene (G13), the language labels and LanguageService
/// (G14), and the settings and helpers (G17).
/// </summary>
public class AccessTests
{
	/// <summary>
	/// Lines recorded by the listener that Start attaches; emptied by Take.
	/// </summary>
	readonly List<string> heard = new List<string>();

	/// <summary>Loads the scene in Russian and records each message as "Message Handler[ payload]" from the first frame on.</summary>
	void Start(params string[] settings)
	{
		World.Start("access", settings);
		// A sender that is a Component is shown by its type name, anything else as itself. A
		// payload adds a space and its text, so an empty payload still leaves a trailing space.
		AccessScene.Listen(GameObject.Find("Main Camera"), (n, s, p) =>
			heard.Add(n + " " + (s is Component c ? c.GetType().Name : s) + (p != null ? " " + p : "")));
		GameSetting.LanguageBehaviour.ChangeLanguage(SystemLanguage.Russian);
		// One frame is stepped so that handlers reporting on their first frame fire before the
		// test body runs.
		Host.Step();
	}

	List<string> Take()
	{
		// Copies the lines before clearing so the returned list stays filled.
		List<string> taken = heard.ToList();
		heard.Clear();
		return taken;
	}

	static T Find<T>(string name) where T : Component
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	static void Key(KeyCode key, bool down)
	{
		if (down) Input.PressKey(key); else Input.ReleaseKey(key);
		// One frame per key change, so each press or release is seen in the frame that follows it.
		Host.Step();
	}

	// G13: held / down / up for the key and its alternative, one event per frame when both are held.
	[Fact]
	public void KeyHandlersFireOnHeldDownAndUp()
	{
		Start();
		// Drops what the first frame produced.
		Take();
		Key(KeyCode.Space, true);
		// The extra frame with Space still held adds one more held event but no second down event.
		Host.Step();
		Key(KeyCode.Space, false);
		Key(KeyCode.Return, true);
		Key(KeyCode.Return, false);
		// A is bound to no handler, so it adds nothing to the expected list.
		Key(KeyCode.A, true);
		Assert.Equal(new[] {
			"Demo_Button_LButton AccessOnInputGetKey", "Demo_Button_LButtonDown AccessOnInputGetKeyDown",
			"Demo_Button_LButton AccessOnInputGetKey", "Demo_Button_LButtonUp AccessOnInputGetKeyUp",
			"Demo_Button_LButton AccessOnInputGetKey", "Demo_Button_LButtonDown AccessOnInputGetKeyDown",
			"Demo_Button_LButtonUp AccessOnInputGetKeyUp" }, Take());
		Input.PressKey(KeyCode.Space);
		// Space goes down without a frame and Return goes down with one, so both keys go down in
		// the same frame. Only one held event and one down event are expected.
		Key(KeyCode.Return, true);
		Assert.Equal(new[] { "Demo_Button_LButton AccessOnInputGetKey", "Demo_Button_LButtonDown AccessOnInputGetKeyDown" }, Take());
	}

	// G13: a received message is relayed; disabling unregisters it; the extra names relay too.
	[Fact]
	public void ReceiveMessageRelaysUntilDisabled()
	{
		Start();
		Take();
		Manager.MessageCall("test", MessageName.Game_Start);
		// The relay answers Game_Start by sending Game_End, and its line is recorded before the
		// listener's own record of Game_Start with sender "test".
		Assert.Equal(new[] { "Game_End AccessOnReceiveMessage", "Game_Start test" }, Take());
		AccessOnReceiveMessage relay = Find<AccessOnReceiveMessage>("Relay");
		// Deactivating the relay unregisters it, so only the original message is recorded.
		relay.gameObject.SetActive(false);
		Manager.MessageCall("test", MessageName.Game_Start);
		Assert.Equal(new[] { "Game_Start test" }, Take());
		// moreMessageNames is set while the relay is inactive and takes effect when it is enabled
		// again. ArsenalBack alone then makes the relay send Game_End.
		relay.moreMessageNames = new[] { MessageName.Game_Common_ArsenalBack };
		relay.gameObject.SetActive(true);
		Manager.MessageCall("test", MessageName.Game_Common_ArsenalBack);
		Assert.Equal(new[] { "Game_End AccessOnReceiveMessage" }, Take());
	}

	// G13: with a camera only that camera's frustum counts; without one every report fires.
	[Theory]
	[InlineData(true, "Demo_SlidePanel_SwitchPage2,Demo_SlidePanel_SwitchPage1")]
	[InlineData(false, "Demo_SlidePanel_SwitchPage1,Demo_SlidePanel_SwitchPage2,Demo_SlidePanel_SwitchPage1")]
	public void VisibilityHandlersFollowTheirCamera(bool withCamera, string expected)
	{
		Start();
		Take();
		GameObject beacon = AccessScene.Beacon;
		if (!withCamera)
		{
			// With controllCamera cleared on both handlers, reports from any camera count,
			// including Watcher below; this gives the extra leading SwitchPage1 in the second row.
			beacon.GetComponent<AccessOnBecameVisible>().controllCamera = null;
			beacon.GetComponent<AccessOnBecameInvisible>().controllCamera = null;
		}
		GameObject watcher = new GameObject("Watcher");
		watcher.transform.position = new Vector3(0, 100, -10);
		watcher.AddComponent<Camera>();
		Host.Step();
		beacon.transform.position = new Vector3(0, -100, 0);
		Host.Step();
		beacon.transform.position = new Vector3(2, 1, 0);
		Host.Step();
		// Only the message names, the text before the first space, are compared.
		Assert.Equal(expected, string.Join(",", Take().Select(l => l.Split(' ')[0])));
	}

	// G13: a trigger fires once per entry.
	[Fact]
	public void TriggerEnterFiresOncePerEntry()
	{
		Start();
		Take();
		Transform crate = AccessScene.Crate.transform;
		crate.position = new Vector3(20, 0.5f, 0);
		// Two frames inside the trigger count as one entry. Lifting the crate out to height 5 and
		// lowering it back in gives the second entry.
		Host.Step(2);
		crate.position = new Vector3(20, 5, 0);
		Host.Step();
		crate.position = new Vector3(20, 0.5f, 0);
		Host.Step();
		Assert.Equal(new[] { "Demo_Checkbox_ShowObjCheckChanged AccessOnTriggerEnter", "Demo_Checkbox_ShowObjCheckChanged AccessOnTriggerEnter" }, Take());
	}

	// G13: the engine's mouse messages drive press, release, click, mouse-up-as-button and drag.
	[Fact]
	public void PointerHandlersFollowTheMouse()
	{
		Start();
		Take();
		Kit.Click(AccessScene.ButtonPoint.x, AccessScene.ButtonPoint.y);
		Assert.Equal(new[] {
			"Demo_Button_RButtonDown AccessOnPress", "Demo_Button_RButtonUp AccessOnRelease",
			"Demo_Button_RButton AccessOnClick", "Game_Common_ClickOnField AccessOnMouseUpAsButton" }, Take());
		// A drag yields a press, two drag reports and a release, and neither a click nor a
		// mouse-up-as-button event.
		Kit.Drag(AccessScene.ButtonPoint.x, AccessScene.ButtonPoint.y, 900, 700, 0, 2);
		Assert.Equal(new[] {
			"Demo_Button_RButtonDown AccessOnPress", "Demo_List_BoxSelChanged AccessOnMouseDrag",
			"Demo_List_BoxSelChanged AccessOnMouseDrag", "Demo_Button_RButtonUp AccessOnRelease" }, Take());
	}

	// G13: a click needs the XGUI box under the pointer unless forced; a disabled press handler is silent.
	[Fact]
	public void ClickNeedsTheGuiBoxUnlessForced()
	{
		Start();
		GameObject button = GameObject.Find("Button");
		// With checkForMouseOver off and the press handler disabled, the click gives only the
		// release and mouse-up-as-button events.
		button.GetComponent<XGUIContainer>().containerSettings.checkForMouseOver = false;
		button.GetComponent<AccessOnPress>().enabled = false;
		Take();
		Kit.Click(AccessScene.ButtonPoint.x, AccessScene.ButtonPoint.y);
		Assert.Equal(new[] { "Demo_Button_RButtonUp AccessOnRelease", "Game_Common_ClickOnField AccessOnMouseUpAsButton" }, Take());
		AccessOnClick click = button.GetComponent<AccessOnClick>();
		// OnEvent(true) sends the click despite the box check. After the collider is disabled, the
		// same forced call sends nothing, so only one AccessOnClick is expected.
		click.OnEvent(true);
		button.GetComponent<Collider>().enabled = false;
		click.OnEvent(true);
		Assert.Equal(new[] { "Demo_Button_RButton AccessOnClick" }, Take());
	}

	// G13: enabled fires (at once or a frame later), disabled fires until the listeners are cleared.
	[Fact]
	public void EnableAndDisableHandlers()
	{
		Start();
		Take();
		GameObject panel = AccessScene.Panel;
		panel.SetActive(true);
		Host.Step();
		panel.SetActive(false);
		Assert.Equal(new[] { "Demo_SlidePanel_SetPage1 AccessOnEnabled", "Demo_SlidePanel_SetPage2 AccessOnDisabled" }, Take());
		// With waitOneFrame set, enabling records nothing until the next Host.Step.
		panel.GetComponent<AccessOnEnabled>().waitOneFrame = true;
		panel.SetActive(true);
		Assert.Empty(Take());
		Host.Step();
		Assert.Equal(new[] { "Demo_SlidePanel_SetPage1 AccessOnEnabled" }, Take());
		Manager.ClearListeners();
		// After ClearListeners a fresh listener is attached that records names only; deactivating
		// the panel then records nothing.
		AccessScene.Listen(GameObject.Find("Main Camera"), (n, s, p) => heard.Add(n.ToString()));
		panel.SetActive(false);
		Assert.Empty(Take());
	}

	// G13: one event when the clip starts and one when it stops.
	[Fact]
	public void AnimationStateFiresOnStartAndStop()
	{
		Start();
		Take();
		AccessScene.Door.GetComponent<Animation>().Play("Open");
		// Three frames after Play give only the start event; one second of game time later the
		// stop event has fired.
		Host.Step(3);
		Assert.Equal(new[] { "Demo_SlidePanelAddPage_AddFront AccessOnAnimationState" }, Take());
		Host.RunSeconds(1);
		Assert.Equal(new[] { "Demo_SlidePanelAddPage_AddBack AccessOnAnimationState" }, Take());
	}

	// G13: the FSM manager's (state, entered) messages reach the state handlers while they are enabled.
	[Fact]
	public void FsmStateHandlersFireOnEnterAndLeave()
	{
		Start();
		Take();
		// Entering OnDragEnable and entering OnDragDisable each report once, and leaving
		// OnDragEnable reports nothing.
		AccessScene.SetFsmState(FSMStates.Mouse_Mobile_OnDragEnable, true);
		AccessScene.SetFsmState(FSMStates.Mouse_Mobile_OnDragDisable, true);
		AccessScene.SetFsmState(FSMStates.Mouse_Mobile_OnDragEnable, false);
		Assert.Equal(new[] { "Demo_SlidePanel_SwitchPage3 AccessOnFsmStateEnabled", "Demo_SlidePanel_SetPage3 AccessOnFsmStateDisabled" }, Take());
		// With the Fsm object inactive, the same state changes report nothing.
		GameObject.Find("Fsm").SetActive(false);
		AccessScene.SetFsmState(FSMStates.Mouse_Mobile_OnDragEnable, true);
		AccessScene.SetFsmState(FSMStates.Mouse_Mobile_OnDragEnable, false);
		Assert.Empty(Take());
	}

	// G14: the label pushes its text from the language asset, again on each change, and not after it is gone.
	[Fact]
	public void LabelPushesTextOfTheCurrentLanguage()
	{
		Start();
		// No Take after Start, so this is the label's Russian text pushed when Start switched
		// language.
		Assert.Equal(new[] { "Demo_List_BoxSelSet StaticLabelHandler Помощь" }, Take());
		GameSetting.LanguageBehaviour.ChangeLanguage(SystemLanguage.English);
		GameSetting.LanguageBehaviour.ChangeLanguage(SystemLanguage.Chinese);
		// Chinese has no text for this tag, so the payload is empty and the line ends in a space.
		Assert.Equal(new[] { "Demo_List_BoxSelSet StaticLabelHandler Help", "Demo_List_BoxSelSet StaticLabelHandler " }, Take());
		UnityEngine.Object.Destroy(GameObject.Find("HelpLabel"));
		// The destroy takes effect over the frame, after which a language change pushes nothing.
		Host.Step();
		GameSetting.LanguageBehaviour.ChangeLanguage(SystemLanguage.Russian);
		Assert.Empty(Take());
	}

	// G14: tag and language edits through the asset provider are saved into the asset; the game's copy refuses them.
	[Fact]
	public void LanguageServiceEditsTagsAndLanguages()
	{
		World.Start("access");
		LanguageService service = new LanguageService(new LangAssetProvider(PrefabLanguageService.prefabName));
		service.AddSupportLanguage(SystemLanguage.Chinese);
		service.SetTagText(SystemLanguage.Chinese, MultiLangTagName.Game_Settings_Back, "返回");
		// Removing and re-adding the tag drops the Chinese text set just before, which is why the
		// saved service returns null for it.
		service.RemoveTag(MultiLangTagName.Game_Settings_Back);
		service.AddNewTag(MultiLangTagName.Game_Settings_Back);
		service.SetTagText(SystemLanguage.English, MultiLangTagName.Game_Settings_Back, "Return");
		service.RemoveSupportLanguage(SystemLanguage.Russian);
		service.RemoveSupportLanguage(SystemLanguage.French);

		// A second service over the same asset sees every edit, so each call wrote through the
		// provider.
		LanguageService saved = new LanguageService(new LangAssetProvider(PrefabLanguageService.prefabName));
		Assert.Equal(new[] { SystemLanguage.English, SystemLanguage.Chinese }, saved.SupportLanguages());
		Assert.Equal("Return", saved.GetTagText(SystemLanguage.English, MultiLangTagName.Game_Settings_Back));
		Assert.Null(saved.GetTagText(SystemLanguage.Chinese, MultiLangTagName.Game_Settings_Back));
		Assert.Equal("Game_Settings_HelpLabel", saved.GetTagText(SystemLanguage.Chinese, MultiLangTagName.Game_Settings_HelpLabel));
		Assert.Equal("", saved.GetTagText(SystemLanguage.Russian, MultiLangTagName.Game_Settings_HelpLabel));
		Assert.Empty(new LangAssetProvider("NoSuchAsset").LoadLangData());
		Assert.Throws<NotSupportedException>(() => new LanguageService(new LangClientProvider(PrefabLanguageService.prefabName)).AddNewTag(MultiLangTagName.NONE));
	}

	// G17: the singletons read PlayerPrefs when first asked for.
	[Fact]
	public void ServerConfigAndUserInfoComeFromPlayerPrefs()
	{
		World.Start("access", "PlayerPrefs.ServerConfig_Address=http://127.0.0.1:9/v1/api", "PlayerPrefs.ServerConfig_DebugMode=0",
			"PlayerPrefs.UserInfo_Id=42", "PlayerPrefs.UserInfo_AuthKey=secret1234");
		Assert.Equal("http://127.0.0.1:9/v1/api", ServerConfig.Instance.ApiUrl);
		Assert.False(ServerConfig.Instance.DebugMode);
		Assert.Equal("42", UserInfo.Instance.Id);
		// A ten-character auth key is expected masked as six stars followed by its last four
		// characters.
		Assert.Equal("******1234", UserInfo.Instance.HiddenAuthKey);
	}

	class PublicCtor { public PublicCtor() { } }
	class InternalCtor { internal InternalCtor() { } }
	class ProtectedCtor { protected ProtectedCtor() { } }

	// G17: only a private or protected parameterless constructor is accepted.
	[Fact]
	public void SingletonRefusesPublicAndInternalConstructors()
	{
		Assert.Throws<SingletonException>(() => Singleton<PublicCtor>.Instance);
		Assert.Throws<SingletonException>(() => Singleton<InternalCtor>.Instance);
		// Two reads must return the same instance.
		Assert.Same(Singleton<ProtectedCtor>.Instance, Singleton<ProtectedCtor>.Instance);
	}

	[Theory]
	[InlineData("Game_End", true, MessageName.Game_End)]
	[InlineData("game start", true, MessageName.Game_Start)]
	[InlineData("Game Over", false, MessageName.NONE)]
	public void EnumTryParseTakesSpacesAndAnyCase(string text, bool ok, MessageName expected)
	{
		MessageName result;
		// "game start" shows that spaces and lower case still parse; on failure the out value is
		// expected to be NONE.
		Assert.Equal(ok, EnumUtilites.TryParse(text, out result));
		Assert.Equal(expected, result);
	}

	[Theory]
	[InlineData("abc", "900150983cd24fb0d6963f7d28e17f72")]
	[InlineData(null, null)]
	public void MD5HashIsLowercaseHex(string input, string hash)
	{
		// A null input gives null rather than an exception.
		Assert.Equal(hash, MD5Hash.GetHash(input));
	}

	/// <summary>
	/// Has one member for each ObjectReflector rule: two Run overloads, object and out parameters,
	/// a static field, and properties with public and private setters.
	/// </summary>
	public class Probe
	{
		public int Field;
		public static int Shared;
		public int Settable { get; set; }
		public int ReadOnly { get; private set; }
		public void Run() { }
		public void Run(int count, float scale) { }
		public void Take(object value) { }
		public void Fetch(out int value) { value = 0; }
	}

	// G17: one reflector per type; ordinary methods without object/ref/out parameters, fields, publicly settable properties.
	[Fact]
	public void ObjectReflectorListsUsableMembers()
	{
		ObjectReflector r = ObjectReflector.CreateReflector(typeof(Probe));
		// A reflector built from an instance is the same cached one built from the type.
		Assert.Same(r, ObjectReflector.CreateReflector(new Probe()));
		Assert.Null(ObjectReflector.CreateReflector(null));
		// Overload order is not asserted, so the argument strings are sorted; the parameterless
		// Run prints as an empty string.
		Assert.Equal(new[] { "", "int count, float scale" },
			new[] { 0, 1 }.Select(i => ObjectReflector.GetArgumentString(r.GetMethodByNameAndNumber("Run", i).GetParameters())).OrderBy(s => s));
		Assert.Null(r.GetMethodByNameAndNumber("Take", 0));
		Assert.Null(r.GetMethodByNameAndNumber("Fetch", 0));
		Assert.DoesNotContain(r.GetAllReflectedMethods(), m => m.IsSpecialName);
		// The static field Shared is listed along with the instance field.
		Assert.Equal(new[] { "Field", "Shared" }, r.GetAllReflectedFields().Select(f => f.Name).OrderBy(n => n));
		Assert.Equal(new[] { "Settable" }, r.GetAllReflectedProperties().Select(p => p.Name));
		Assert.Equal("void", ObjectReflector.ValidateTypeName("System.Void"));
	}

	// G17: the start node chains every bounding box by distance from itself, once.
	[Fact]
	public void CalculatePathChainsBoxesByDistance()
	{
		World.Start("access");
		CustomMeshBoundingBox[] boxes = new[] { 0f, 5f, 2f }.Select(x =>
		{
			GameObject go = new GameObject("Box" + x);
			go.transform.position = new Vector3(x, 0, 0);
			CustomMeshBoundingBox box = go.AddComponent<CustomMeshBoundingBox>();
			box.Neighborhoods = new List<CustomMeshBoundingBox.Neighborhood>();
			return box;
		}).ToArray();
		// Only the start node builds the chain; a frame runs before CalculatePath is called.
		boxes[0].startNode = true;
		Host.Step();
		boxes[0].CalculatePath(boxes[1].transform);
		Func<Transform, string> name = t => t == null ? "-" : t.name;
		// Sorted by distance from Box0 (0, 2, 5), each entry holds the previous, current and next
		// box, with "-" at the ends; the target Box5 gets no list of its own.
		Assert.Equal(new[] { "- Box0 Box2", "Box0 Box2 Box5", "Box2 Box5 -" },
			boxes[0].Neighborhoods.Select(n => name(n.transformBackward) + " " + name(n.transform) + " " + name(n.transformForward)));
		Assert.Empty(boxes[1].Neighborhoods);
	}

	// G17: any of the three mouse buttons, and nothing for a fourth.
	[Fact]
	public void InputUtilityWatchesThreeMouseButtons()
	{
		World.Start("access");
		Input.PressMouse(2);
		Host.Step();
		// Button 2 counts in the frame it goes down; one frame later AnyButtonDown is false again.
		Assert.True(InputUtility.GetMouseAnyButtonDown() && InputUtility.GetMouseAnyButton());
		Host.Step();
		Assert.False(InputUtility.GetMouseAnyButtonDown());
		Input.ReleaseMouse(2);
		// Button 3 is outside the three watched buttons, so AnyButton and AnyButtonDown stay
		// false. Button 2's release in the same frame makes AnyButtonUp true.
		Input.PressMouse(3);
		Host.Step();
		Assert.True(InputUtility.GetMouseAnyButtonUp() && InputUtility.GetOverGUIMouseButton(3));
		Assert.False(InputUtility.GetMouseAnyButton() || InputUtility.GetMouseAnyButtonDown());
	}
}
