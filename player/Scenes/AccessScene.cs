// The access scene: the ACCESS handlers on a few objects (keys, a relay, a beacon the camera sees, a
// trigger zone, a button with a collider and an XGUI box, a panel, a door animation, FSM states and a
// label); a Manager listener prints every message that arrives with its sender and payload.
using System;
using System.Collections.Generic;
using ACCESS.FSM;
using ACCESS.Message;
using ACCESS.MultiLanguage;
using UnityEngine;
using XGUI.Helpers;

public static class AccessScene
{
	/// <summary>The messages the scene's handlers send, and the one the relay listens for.</summary>
	public static readonly MessageName[] Messages =
	{
		MessageName.Demo_Button_LButton, MessageName.Demo_Button_LButtonDown, MessageName.Demo_Button_LButtonUp,
		MessageName.Game_Start, MessageName.Game_End,
		MessageName.Demo_SlidePanel_SwitchPage1, MessageName.Demo_SlidePanel_SwitchPage2,
		MessageName.Demo_Checkbox_ShowObjCheckChanged,
		MessageName.Demo_Button_RButtonDown, MessageName.Demo_Button_RButtonUp, MessageName.Demo_Button_RButton,
		MessageName.Game_Common_ClickOnField, MessageName.Demo_List_BoxSelChanged,
		MessageName.Demo_SlidePanel_SetPage1, MessageName.Demo_SlidePanel_SetPage2,
		MessageName.Demo_SlidePanelAddPage_AddFront, MessageName.Demo_SlidePanelAddPage_AddBack,
		MessageName.Demo_SlidePanel_SwitchPage3, MessageName.Demo_SlidePanel_SetPage3,
		MessageName.Demo_List_BoxSelSet,
	};

	/// <summary>The button's collider and XGUI box are both at the screen's centre.</summary>
	public static readonly Vector2 ButtonPoint = new Vector2(512, 384);

	/// <summary>The objects the script moves or switches.</summary>
	public static GameObject Beacon, Crate, Panel, Door;

	static T On<T>(GameObject go, MessageName message) where T : AccessEventHandler
	{
		T handler = go.AddComponent<T>();
		handler.messages = new List<MessageName> { message };
		return handler;
	}

	public static void Build()
	{
		GameObject cam = Kit.Obj("Main Camera", null, 0, 0, -10);
		Camera camera = Kit.MainCamera(cam, Vector3.zero);
		GameObject root = Kit.Obj("Handlers");

		GameObject keys = Kit.Obj("Keys", root.transform);
		AccessOnInputGetKey held = On<AccessOnInputGetKey>(keys, MessageName.Demo_Button_LButton);
		held.key = KeyCode.Space;
		held.alternativeKeys = new[] { KeyCode.Return };
		AccessOnInputGetKeyDown down = On<AccessOnInputGetKeyDown>(keys, MessageName.Demo_Button_LButtonDown);
		down.key = KeyCode.Space;
		down.alternativeKeys = new[] { KeyCode.Return };
		AccessOnInputGetKeyUp up = On<AccessOnInputGetKeyUp>(keys, MessageName.Demo_Button_LButtonUp);
		up.key = KeyCode.Space;
		up.alternativeKeys = new[] { KeyCode.Return };

		AccessOnReceiveMessage relay = On<AccessOnReceiveMessage>(Kit.Obj("Relay", root.transform), MessageName.Game_End);
		relay.messageName = MessageName.Game_Start;
		relay.moreMessageNames = new MessageName[0];
		relay.sender = new List<Component>();

		// Out of view at first; the script moves it in and out.
		Beacon = Kit.Obj("Beacon", root.transform, 0, 100, 0);
		Beacon.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse")) { name = "beacon" };
		On<AccessOnBecameVisible>(Beacon, MessageName.Demo_SlidePanel_SwitchPage1).controllCamera = camera;
		On<AccessOnBecameInvisible>(Beacon, MessageName.Demo_SlidePanel_SwitchPage2).controllCamera = camera;

		GameObject zone = Kit.Obj("Zone", root.transform, 20, 0, 0);
		zone.AddComponent<BoxCollider>().isTrigger = true;
		On<AccessOnTriggerEnter>(zone, MessageName.Demo_Checkbox_ShowObjCheckChanged);
		Crate = Kit.Obj("Crate", root.transform, 20, 5, 0);
		Crate.AddComponent<BoxCollider>();

		// The button: a collider in front of the camera and the XGUI box drawn over it.
		GameObject gui = Kit.Obj("GUI");
		XGUIOnGUI onGui = gui.AddComponent<XGUIOnGUI>();
		onGui.settings3D = new XGUIOnGUI.Settings3D { position = new RectLayouted() };
		GameObject button = Kit.Obj("Button", gui.transform);
		button.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
		XGUIContainer box = button.AddComponent<XGUIContainer>();
		box.containerSettings = new XGUIContainer.Settings { checkForMouseOver = true, position = Pixels(412, 284, 200, 200), rotationSettings = new XGUIContainer.RotationSettings() };
		box.guiContent = new GUIContent("Button");
		On<AccessOnPress>(button, MessageName.Demo_Button_RButtonDown);
		On<AccessOnRelease>(button, MessageName.Demo_Button_RButtonUp);
		On<AccessOnClick>(button, MessageName.Demo_Button_RButton);
		On<AccessOnMouseUpAsButton>(button, MessageName.Game_Common_ClickOnField);
		On<AccessOnMouseDrag>(button, MessageName.Demo_List_BoxSelChanged);
		onGui.RescanHierarchy(true);

		// Saved inactive; the script switches it on and off.
		Panel = Kit.Obj("Panel");
		On<AccessOnEnabled>(Panel, MessageName.Demo_SlidePanel_SetPage1);
		On<AccessOnDisabled>(Panel, MessageName.Demo_SlidePanel_SetPage2);

		Door = Kit.Obj("Door", root.transform);
		Animation animation = Door.AddComponent<Animation>();
		AnimationClip open = new AnimationClip("Open", 0.5f);
		animation.AddClip(open, "Open");
		animation.playAutomatically = false;
		AccessOnAnimationState started = On<AccessOnAnimationState>(Door, MessageName.Demo_SlidePanelAddPage_AddFront);
		started.animationClip = open;
		started.ifStart = true;
		AccessOnAnimationState stopped = On<AccessOnAnimationState>(Door, MessageName.Demo_SlidePanelAddPage_AddBack);
		stopped.animationClip = open;
		stopped.ifStop = true;

		GameObject fsm = Kit.Obj("Fsm", root.transform);
		foreach (AccessEventHandler h in new AccessEventHandler[] {
			On<AccessOnFsmStateEnabled>(fsm, MessageName.Demo_SlidePanel_SwitchPage3),
			On<AccessOnFsmStateDisabled>(fsm, MessageName.Demo_SlidePanel_SetPage3) })
		{
			h.usingFsm = true;
			h.fsmStates = new[] { FSMStates.Mouse_Mobile_OnDragEnable };
		}

		On<StaticLabelHandler>(Kit.Obj("HelpLabel", root.transform), MessageName.Demo_List_BoxSelSet).tagName = MultiLangTagName.Game_Settings_HelpLabel;

		cam.SetActive(true);
		root.SetActive(true);
		gui.SetActive(true);
	}

	static RectLayouted Pixels(float x, float y, float width, float height)
	{
		return new RectLayouted
		{
			x = new floatLayouted { value = x }, y = new floatLayouted { value = y },
			width = new floatLayouted { value = width }, height = new floatLayouted { value = height },
		};
	}

	/// <summary>Registers a listener (owned by owner) for every message of the scene: (message, sender, first payload value).</summary>
	public static void Listen(object owner, Action<MessageName, object, object> heard)
	{
		foreach (MessageName name in Messages)
		{
			MessageName n = name;
			Manager.MessageRegister<object>(owner, n.ConvertToString(), payload => heard(n, Manager.CurrentSender, payload));
		}
	}

	/// <summary>What the missing FSM manager does: tells the state's listeners it was entered (true) or left (false).</summary>
	public static void SetFsmState(FSMStates state, bool entered)
	{
		Manager.MessageCall<bool>("FSM manager", state.ConvertToString(), entered);
	}

	public static void Play()
	{
		Listen(GameObject.Find("Main Camera"), (name, sender, payload) =>
			Console.WriteLine("   " + name + " <- " + sender + (payload != null ? ": " + payload : "")));

		Kit.Say("first frame: the label pushes its text");
		Host.Step();

		Kit.Say("Space held for two frames, then released");
		Input.PressKey(KeyCode.Space);
		Host.Step(2);
		Input.ReleaseKey(KeyCode.Space);
		Host.Step();
		Kit.Say("Return (the alternative key) pressed and released");
		Input.PressKey(KeyCode.Return);
		Host.Step();
		Input.ReleaseKey(KeyCode.Return);
		Host.Step();

		Kit.Say("Game_Start sent through Manager; the relay answers");
		Manager.MessageCall("script", MessageName.Game_Start);

		Kit.Say("the beacon moves into the camera's view, then out");
		Beacon.transform.position = new Vector3(2, 1, 0);
		Host.Step();
		Beacon.transform.position = new Vector3(0, 100, 0);
		Host.Step();

		Kit.Say("the crate drops into the trigger zone");
		Crate.transform.position = new Vector3(20, 0.5f, 0);
		Host.Step();

		Kit.Say("click on the button");
		Kit.Click(ButtonPoint.x, ButtonPoint.y);
		Kit.Say("drag from the button and release elsewhere");
		Kit.Drag(ButtonPoint.x, ButtonPoint.y, 900, 700, 0, 2);

		Kit.Say("the panel is switched on, then off");
		Panel.SetActive(true);
		Host.Step();
		Panel.SetActive(false);
		Host.Step();

		Kit.Say("the door plays its 0.5 s animation");
		Door.GetComponent<Animation>().Play("Open");
		Host.RunSeconds(1);

		Kit.Say("FSM state Mouse_Mobile_OnDragEnable entered, then left");
		SetFsmState(FSMStates.Mouse_Mobile_OnDragEnable, true);
		SetFsmState(FSMStates.Mouse_Mobile_OnDragEnable, false);

		Kit.Say("language changed to English");
		GameSetting.LanguageBehaviour.ChangeLanguage(SystemLanguage.English);
	}
}
