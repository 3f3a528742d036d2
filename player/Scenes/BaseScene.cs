// The base: building and placing, selection, the tower base and its gun, the scene camera (jobs G3, G4, G5, G9).
using System.Globalization;
using System.Linq;
using ACCESS.Message;
using UnityEngine;

public static class BaseScene
{
	/// <summary>The messages the scene's receiver listens for (the game sends them; the build-gun button and menus would act on them).</summary>
	public static readonly MessageName[] Heard =
	{
		MessageName.Game_Common_ClickOnField, MessageName.Game_Buildings_Base_SelectCommandCenter,
		MessageName.Game_Shaft_SelectShaft, MessageName.Game_Shaft_UnSelectShaft,
		MessageName.Game_Towers_Gun_SelectGun01, MessageName.Game_Towers_Gun_UnSelectGun01,
		MessageName.Game_Towers_Gun_BuildGun01, MessageName.Game_Buildings_UnSelectBuilding,
	};

	/// <summary>The scene's switched-off objects: the placing test and the menu.</summary>
	public static GameObject Test, Menu;

	public static void Build()
	{
		Material buildings = new Material(Shader.Find("Buildings"), "_Backlight", "_CausticPower") { name = "buildings" };
		Material plain = new Material(Shader.Find("Unlit"), "_Color") { name = "plain" };

		GameObject marker = Host.CreatePrefab("place_marker");
		marker.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Particles/Additive"), "_TintColor") { name = "marker" };
		GameObject lab = Building(Host.CreatePrefab("laboratory"), BaseBuilding.Type.laboratory, new Vector3(4, 2, 4), 2f, buildings, plain);
		GameObject storage = Building(Host.CreatePrefab("storage"), BaseBuilding.Type.storage, new Vector3(6, 2, 4), 4f, buildings, plain);

		// The gun: its start clip on _Animated; the working parts stay hidden until it has unfolded.
		GameObject gun = Host.CreatePrefab("gun01");
		Animation gunAnim = Child("_Animated", gun).AddComponent<Animation>();
		gunAnim.AddClip(new AnimationClip("gun01_start", 1f), "gun01_start");
		gunAnim.playAutomatically = false;
		Child("_Dynamic", gun).SetActive(false);
		Child("_Tower", gun).SetActive(false);

		// Camera rig: the pivot with SceneCamera; the main camera rides its height path and places and selects.
		GameObject rig = Kit.Obj("CameraRig");
		Camera cam = Kit.MainCamera(Child("Main Camera", rig), new Vector3(45, 0, 0));
		SceneCamera sc = rig.AddComponent<SceneCamera>();
		sc.Camera = cam;
		sc.Heights = new[] { new Vector3(0, 8, -6), new Vector3(0, 16, -12), new Vector3(0, 28, -20) };
		sc.HeightSpeed = 0.002f;
		sc.HeightDamping = 4f;
		sc.TurnSpeed = 0.25f;
		sc.TurnDamping = 4f;
		sc.DragLimit = new Rect(-12, -12, 24, 24);
		BuildingPlacer placer = cam.gameObject.AddComponent<BuildingPlacer>();
		placer.placeMarkerPrefab = marker;
		placer.placeMaterial = new Material(Shader.Find("Transparent"), "_TintColor") { name = "place" };
		placer.buildingMaterial = buildings;
		cam.gameObject.AddComponent<BuildingSelector>().towerGun01 = gun;

		GameObject field = Kit.Obj("BaseField");
		BaseField bf = field.AddComponent<BaseField>();
		bf.buildingPrefabs = new[] { lab, storage };
		bf.debugBuildTauPrice = 120;
		bf.debugBuildArgPrice = 40;
		bf.debugFastBuildTauPrice = 15;

		GameObject cc = Building(Kit.Obj("command_center"), BaseBuilding.Type.command_center, new Vector3(8, 3, 8), 0f, buildings, plain);

		// The tower base (a shaft): the states SelectableTower switches between.
		GameObject tower = Kit.Obj("tower_base", null, -6, 0, -6);
		foreach (string n in new[] { "fixed", "opened", "select", "shadow", "unfixed" }) Child(n, tower);
		Animation baseAnim = Child("animated", tower).AddComponent<Animation>();
		baseAnim.AddClip(new AnimationClip("base_fixing", 0.5f), "base_fixing");
		baseAnim.AddClip(new AnimationClip("base_opening", 0.8f), "base_opening");
		baseAnim.playAutomatically = false;
		BoxCollider tb = tower.AddComponent<BoxCollider>();
		tb.center = new Vector3(0, 0.5f, 0);
		tb.size = new Vector3(2, 1, 2);
		tower.AddComponent<SelectableTower>().backlightColor = Color.cyan;

		// Switched off in the scene: started by hand it places a storage at once.
		Test = Kit.Obj("PlaceBuildingTest");
		Test.AddComponent<PlaceBuildingTest>().buildingPrefab = storage;
		// A menu that hides the scene while shown (off).
		Menu = Kit.Obj("BuildingsMenu");
		Menu.AddComponent<XGUI_CameraEnabler>();

		// The scene's receiver of the game messages.
		GameObject log = Kit.Obj("MessageLog");
		foreach (MessageName m in Heard)
		{
			MessageName name = m;
			Manager.MessageRegister(log, name, () => Kit.Say("message " + name + " from " + Sender()));
		}

		foreach (GameObject go in new[] { rig, field, cc, tower, log }) go.SetActive(true);
	}

	/// <summary>A building: box collider, body renderer with the "buildings" material, select/shadow children.</summary>
	static GameObject Building(GameObject go, BaseBuilding.Type type, Vector3 size, float buildTime, Material body, Material plain)
	{
		Child("select", go).AddComponent<MeshRenderer>().material = plain;
		Child("shadow", go).AddComponent<MeshRenderer>().material = plain;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = new Vector3(0, size.y / 2, 0);
		box.size = size;
		go.AddComponent<MeshRenderer>().material = body;
		BaseBuilding b = go.AddComponent<BaseBuilding>();
		b.type = type;
		b.buildTime = buildTime;
		go.AddComponent<SelectableBuilding>();
		return go;
	}

	static GameObject Child(string name, GameObject parent)
	{
		Vector3 p = parent.transform.position;
		return Kit.Obj(name, parent.transform, p.x, p.y, p.z);
	}

	static string Sender()
	{
		Component c = Manager.CurrentSender as Component;
		return c != null ? c.name : Manager.CurrentSender + "";
	}

	// ---- the scripted input ----

	static Camera cam;

	public static void Play()
	{
		cam = Camera.main;
		BuildingSelector selector = cam.GetComponent<BuildingSelector>();
		SceneCamera sc = UnityEngine.Object.FindObjectOfType<SceneCamera>();
		BaseField field = UnityEngine.Object.FindObjectOfType<BaseField>();
		SelectableBuilding cc = field.GetBuildingOfType(BaseBuilding.Type.command_center).GetComponent<SelectableBuilding>();
		Host.Step(2);
		Kit.Say("camera " + V(cam.transform.position) + ", rig " + V(sc.transform.position) + ", height " + F(sc.Height) + ", drag limit " + sc.DragLimit.x + ".." + sc.DragLimit.xMax);
		Kit.Say("command center at " + V(cc.transform.position) + ", box " + V(cc.collider.bounds.min) + ".." + V(cc.collider.bounds.max));

		Kit.Say("G3: PlaceBuildingTest switched on");
		Test.SetActive(true);
		Host.Step();
		GameObject placing = Placing();
		Kit.Say("placing " + placing.name + ": " + Placement(placing) + ", selector enabled " + selector.enabled);
		MoveToCell(4, 4);
		Kit.Say("mouse over cell (4,4): " + Placement(placing));
		Kit.Click(Input.mousePosition.x, Input.mousePosition.y, 1);
		Host.Step();
		Kit.Say("right click: storage alive " + (placing != null) + ", selector enabled " + selector.enabled);

		Kit.Say("BaseField.Build(laboratory), prices tau " + field.GetBuildTauPrice(BaseBuilding.Type.laboratory) + " arg " + field.GetBuildArgPrice(BaseBuilding.Type.laboratory) + " fast " + field.GetFastBuildTauPrice(BaseBuilding.Type.laboratory));
		BaseBuilding lab = field.Build(BaseBuilding.Type.laboratory);
		Kit.Say("placing " + lab.name + ": " + Placement(lab.gameObject));
		MoveToCell(4, 2);
		Kit.Say("over the command center, cell (4,2): " + Placement(lab.gameObject));
		Kit.Click(Input.mousePosition.x, Input.mousePosition.y);
		Kit.Say("left click there: " + Placement(lab.gameObject));
		MoveToCell(12, 0);
		Kit.Say("cell (12,0), past the drag limit: " + Placement(lab.gameObject));
		MoveToCell(6, 0);
		Kit.Say("cell (6,0): " + Placement(lab.gameObject));
		Kit.Click(Input.mousePosition.x, Input.mousePosition.y);
		Host.Step();
		Kit.Say("left click: " + Placement(lab.gameObject) + ", selector enabled " + selector.enabled);
		for (int i = 0; i < 5; i++)
		{
			Host.RunSeconds(0.5f);
			Kit.Say("t+" + F(0.5f * (i + 1)) + "s: caustic " + F(lab.renderer.material.GetFloat("_CausticPower")) + ", build time left " + F(lab.buildTime));
		}
		Kit.Say("GetBuildingOfType(laboratory) = " + field.GetBuildingOfType(BaseBuilding.Type.laboratory).name + " at " + V(field.GetBuildingOfType(BaseBuilding.Type.laboratory).transform.position));

		Kit.Say("G4: hover and select");
		SelectableBuilding sLab = lab.selectableBuilding;
		MoveTo(lab.collider.bounds.center);
		Kit.Say("hover laboratory: " + Sel(sLab));
		MoveTo(new Vector3(-8, 0, 6));
		Kit.Say("hover the field: " + Sel(sLab));
		ClickAt(lab.collider.bounds.center);
		Kit.Say("click laboratory: " + Sel(sLab));
		ClickAt(cc.collider.bounds.center);
		Kit.Say("click command center: laboratory " + Sel(sLab) + "; command center " + Sel(cc));
		ClickAt(cc.collider.bounds.center);
		Kit.Say("click it again: command center " + Sel(cc));
		ClickAt(cc.collider.bounds.center);
		ClickAt(new Vector3(-8, 0, 6));
		Kit.Say("select it, click the field: command center " + Sel(cc));
		ClickAt(lab.collider.bounds.center);
		Manager.MessageCall("buildings menu close", MessageName.Game_Buildings_UnSelectBuilding);
		Host.Step();
		Kit.Say("select laboratory, UnSelectBuilding: " + Sel(sLab));

		Kit.Say("G5: the tower base");
		GameObject tower = GameObject.Find("tower_base");
		Animation baseAnim = tower.transform.Find("animated").GetComponent<Animation>();
		Kit.Say("tower base: " + Kids(tower));
		ClickAt(tower.collider.bounds.center);
		Kit.Say("click the tower base: " + Kids(tower) + "; " + Anim(baseAnim, "base_fixing"));
		Host.RunSeconds(0.7f);
		Kit.Say("0.7 s later: " + Kids(tower) + "; " + Anim(baseAnim, "base_fixing"));
		BuildGun(tower, baseAnim);
		Kit.Say("select the tower base again");
		ClickAt(tower.collider.bounds.center);
		Kit.Say("tower base: " + Kids(tower));
		GameObject first = GameObject.Find("gun01(Clone)");
		BuildGun(tower, baseAnim);
		Kit.Say("first gun alive " + (first != null) + ", guns in the scene " + UnityEngine.Object.FindObjectsOfType<GameObject>().Count(g => g.name == "gun01(Clone)"));

		Kit.Say("G9: the camera");
		Kit.Drag(512, 384, 412, 434, 0, 5);
		Host.RunSeconds(0.5f);
		Kit.Say("left drag 100 px left, 50 up: rig " + V(sc.transform.position) + ", camera " + V(cam.transform.position));
		Kit.Drag(512, 384, 20, 740, 0, 10);
		Kit.Drag(512, 384, 20, 740, 0, 10);
		Host.RunSeconds(0.5f);
		Kit.Say("two long drags to the upper left: rig " + V(sc.transform.position) + " (drag limit " + sc.DragLimit.x + ".." + sc.DragLimit.xMax + "), camera " + V(cam.transform.position));
		Kit.Drag(512, 384, 612, 584, 1, 10);
		Host.RunSeconds(1f);
		Kit.Say("right drag up and right: height " + F(sc.Height) + ", turn " + F(sc.transform.eulerAngles.y) + ", camera " + V(cam.transform.position));
		Kit.Drag(512, 384, 412, 84, 1, 10);
		Host.RunSeconds(1f);
		Kit.Say("right drag down and left: height " + F(sc.Height) + ", turn " + F(sc.transform.eulerAngles.y) + ", camera " + V(cam.transform.position));
		Menu.SetActive(true);
		Kit.Say("menu shown: main camera " + (Camera.main != null ? Camera.main.name : "none") + ", enabled " + cam.enabled);
		Menu.SetActive(false);
		Kit.Say("menu hidden: main camera " + (Camera.main != null ? Camera.main.name : "none") + ", enabled " + cam.enabled);
	}

	/// <summary>Sends the build-gun message (as the shaft menu's button does) and follows the build.</summary>
	static void BuildGun(GameObject tower, Animation baseAnim)
	{
		Manager.MessageCall("build gun button", MessageName.Game_Towers_Gun_BuildGun01);
		Host.Step();
		for (int i = 0; i < 20; i++)
		{
			GameObject gun = GameObject.Find("gun01(Clone)");
			string g = gun == null ? "no gun" : "gun " + Kids(gun) + "; " + Anim(gun.transform.Find("_Animated").GetComponent<Animation>(), "gun01_start");
			Kit.Say("t+" + F(0.25f * i) + "s: base " + Kids(tower) + "; " + Anim(baseAnim, "base_opening") + "; " + Anim(baseAnim, "base_fixing") + "; " + g);
			if (gun != null && gun.transform.Find("_Tower").gameObject.activeSelf && i > 0) break;
			Host.RunSeconds(0.25f);
		}
	}


	/// <summary>The building being placed (its collider is off).</summary>
	static GameObject Placing() => UnityEngine.Object.FindObjectsOfType<SelectableBuilding>().Select(s => s.gameObject).First(g => !g.collider.enabled);

	static string Placement(GameObject b)
	{
		if (b == null) return "gone";
		Color red = cam.GetComponent<BuildingPlacer>().redMarkerColor;
		var marks = b.transform.Cast<Transform>().Where(t => t.name.StartsWith("place_marker"))
			.Select(t => F(t.position.x) + "," + F(t.position.z) + (t.GetComponent<Renderer>().material.GetColor("_TintColor") == red ? " red" : " green"));
		return "at " + V(b.transform.position) + ", collider " + (b.collider.enabled ? "on" : "off") + ", material " + b.renderer.material.name
			+ ", placed " + b.GetComponent<SelectableBuilding>().placed + ", build time " + F(b.GetComponent<BaseBuilding>().buildTime)
			+ ", markers [" + string.Join("; ", marks) + "]";
	}

	static string Sel(SelectableBuilding b) =>
		"selected " + b.selected + ", select " + (b.select.renderer.enabled ? "on" : "off") + ", shadow " + (b.shadow.renderer.enabled ? "on" : "off")
		+ ", backlight " + C(b.renderer.material.GetColor("_Backlight"));

	static string Kids(GameObject go) =>
		string.Join(" ", go.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));

	static string Anim(Animation a, string clip)
	{
		AnimationState s = a[clip];
		return clip + (s.enabled ? " playing" : " stopped") + " t=" + F(s.time) + " speed " + F(s.speed);
	}

	/// <summary>The mouse over the middle of a 2-unit grid cell that snaps to (x, z).</summary>
	static void MoveToCell(float x, float z) => MoveTo(new Vector3(x - 1, 0, z - 1));

	static void MoveTo(Vector3 world)
	{
		Vector3 s = cam.WorldToScreenPoint(world);
		Kit.Move(s.x, s.y);
	}

	static void ClickAt(Vector3 world)
	{
		Vector3 s = cam.WorldToScreenPoint(world);
		Kit.Click(s.x, s.y);
		Host.Step();
	}

	static string F(float f) => (Mathf.Abs(f) < 0.005f ? 0f : f).ToString("0.##", CultureInfo.InvariantCulture);
	static string V(Vector3 v) => "(" + F(v.x) + ", " + F(v.y) + ", " + F(v.z) + ")";
	static string C(Color c) => "(" + F(c.r) + ", " + F(c.g) + ", " + F(c.b) + ")";
}
