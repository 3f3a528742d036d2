using System.Collections.Generic;
using System.Linq;
using ACCESS.Message;
using UnityEngine;
using Xunit;

/// <summary>
/// The player's base scene: placing buildings (G3), selection (G4), the tower base and its gun (G5)
/// and the scene camera (G9).
/// </summary>
public class BaseTests
{
	readonly List<MessageName> heard = new List<MessageName>();
	Camera cam;
	BaseField field;

	void Start()
	{
		World.Start("base");
		GameObject owner = new GameObject("test listener");
		foreach (MessageName m in BaseScene.Heard)
		{
			MessageName name = m;
			Manager.MessageRegister(owner, name, () => heard.Add(name));
		}
		cam = Camera.main;
		field = Object.FindObjectOfType<BaseField>();
		Host.Step(2);
	}

	List<MessageName> Take()
	{
		List<MessageName> taken = heard.ToList();
		heard.Clear();
		return taken;
	}

	void Move(float x, float z)
	{
		Vector3 s = cam.WorldToScreenPoint(new Vector3(x, 0, z));
		Kit.Move(s.x, s.y);
	}

	void Click(Vector3 world, int button = 0)
	{
		Vector3 s = cam.WorldToScreenPoint(world);
		Kit.Click(s.x, s.y, button);
		Host.Step();
	}

	static int Red(BaseBuilding b) =>
		b.transform.Cast<Transform>().Count(t => t.name.StartsWith("place_marker") && t.renderer.material.GetColor("_TintColor") == Color.red);

	// G3: the building follows the mouse on the 2-unit grid; red markers over the command center or past the
	// drag limit refuse the click; a free cell takes it and the build countdown starts only then; the next building
	// over that cell is refused; a second Build replaces the pending one; a right click cancels.
	[Fact]
	public void PlacingSnapsRefusesPlacesAndCancels()
	{
		Start();
		BaseBuilding lab = field.Build(BaseBuilding.Type.laboratory);
		Move(3.1f, 1.2f);
		Assert.Equal(new Vector3(4, 0, 2), lab.transform.position);
		Assert.Equal(2, Red(lab));
		Click(new Vector3(3.1f, 0, 1.2f));
		Move(11.5f, -0.5f);
		Assert.Equal(2, Red(lab));
		Click(new Vector3(11.5f, 0, -0.5f));
		Assert.False(lab.collider.enabled);
		Assert.Equal(2f, lab.buildTime);

		Move(5.2f, -0.9f);
		Assert.Equal(new Vector3(6, 0, 0), lab.transform.position);
		Assert.Equal(0, Red(lab));
		Click(new Vector3(5.2f, 0, -0.9f));
		Assert.True(lab.collider.enabled && lab.selectableBuilding.placed);
		Assert.Equal("buildings (Instance)", lab.renderer.material.name);
		Assert.DoesNotContain(lab.transform.Cast<Transform>(), t => t.name.StartsWith("place_marker"));
		Host.RunSeconds(1f);
		Assert.InRange(lab.buildTime, 0.9f, 1.05f);
		Assert.InRange(lab.renderer.material.GetFloat("_CausticPower"), 0.3f, 0.45f);
		Host.RunSeconds(1.2f);
		Assert.Equal(0f, lab.buildTime);
		Assert.Equal(0f, lab.renderer.material.GetFloat("_CausticPower"));
		Assert.Same(lab, field.GetBuildingOfType(BaseBuilding.Type.laboratory));

		BaseBuilding storage = field.Build(BaseBuilding.Type.storage);
		Click(new Vector3(5.2f, 0, -0.9f));
		Assert.False(storage.collider.enabled);
		Assert.NotEqual(0, Red(storage));
		storage = field.Build(BaseBuilding.Type.storage);
		Host.Step();
		Assert.False(cam.GetComponent<BuildingSelector>().enabled);
		Click(new Vector3(-7, 0, 7), 1);
		Assert.True(storage == null);
		Assert.True(cam.GetComponent<BuildingSelector>().enabled);
		Assert.Null(field.GetBuildingOfType(BaseBuilding.Type.storage));
	}

	// G4: a click selects (select shown, shadow hidden), the command center says so, a second click
	// deselects, a click on the field deselects with ClickOnField, and with nothing selected says nothing.
	[Fact]
	public void SelectDeselectAndFieldClick()
	{
		Start();
		SelectableBuilding cc = field.GetBuildingOfType(BaseBuilding.Type.command_center).selectableBuilding;
		Vector3 at = cc.collider.bounds.center;
		Click(at);
		Assert.True(cc.selected && cc.select.renderer.enabled && !cc.shadow.renderer.enabled);
		Assert.Equal(new[] { MessageName.Game_Buildings_Base_SelectCommandCenter }, Take());
		Click(at);
		Assert.False(cc.selected || cc.select.renderer.enabled);
		Assert.Empty(Take());
		Click(at);
		Click(new Vector3(-8, 0, 6));
		Assert.False(cc.selected);
		Assert.True(cc.shadow.renderer.enabled);
		Assert.Equal(new[] { MessageName.Game_Buildings_Base_SelectCommandCenter, MessageName.Game_Common_ClickOnField }, Take());
		Click(new Vector3(-8, 0, 6));
		Assert.Empty(Take());
	}

	// G5: selecting the empty base fixes it; the build message opens it, unfolds the gun, shows its working
	// parts and clears the selection; building again on the selected base removes the old gun first.
	[Fact]
	public void GunBuildAndRebuild()
	{
		Start();
		GameObject tower = GameObject.Find("tower_base");
		Click(tower.collider.bounds.center);
		Assert.Equal(new[] { MessageName.Game_Shaft_SelectShaft }, Take());
		Assert.True(tower.transform.Find("animated").animation.IsPlaying("base_fixing"));
		Host.RunSeconds(0.7f);
		Assert.True(tower.transform.Find("fixed").gameObject.activeSelf);
		Assert.False(tower.transform.Find("animated").gameObject.activeSelf);

		Manager.MessageCall(this, MessageName.Game_Towers_Gun_BuildGun01);
		Host.RunSeconds(2f);
		GameObject gun = GameObject.Find("gun01(Clone)");
		Assert.True(gun.transform.Find("_Dynamic").gameObject.activeSelf && gun.transform.Find("_Tower").gameObject.activeSelf);
		Assert.False(gun.transform.Find("_Animated").gameObject.activeSelf);
		Assert.True(tower.transform.Find("opened").gameObject.activeSelf);
		Assert.Equal(new[] { MessageName.Game_Towers_Gun_BuildGun01, MessageName.Game_Common_ClickOnField, MessageName.Game_Towers_Gun_UnSelectGun01 }, Take());

		Click(tower.collider.bounds.center);
		Manager.MessageCall(this, MessageName.Game_Towers_Gun_BuildGun01);
		Host.RunSeconds(1.2f);
		Assert.True(gun == null);
		Assert.Null(GameObject.Find("gun01(Clone)"));
		Host.RunSeconds(2.5f);
		GameObject second = GameObject.Find("gun01(Clone)");
		Assert.True(second.transform.Find("_Tower").gameObject.activeSelf);
		Assert.Single(Object.FindObjectsOfType<GameObject>(), g => g.name == "gun01(Clone)");
		Assert.Equal(new[] { MessageName.Game_Towers_Gun_SelectGun01, MessageName.Game_Towers_Gun_BuildGun01,
			MessageName.Game_Common_ClickOnField, MessageName.Game_Towers_Gun_UnSelectGun01 }, Take());
	}

	// G9: a left drag pans the rig against the mouse and stops at DragLimit; a right drag moves the camera
	// along its height path and turns the rig.
	[Fact]
	public void CameraPanStopsAtLimitAndRidesHeightPath()
	{
		Start();
		SceneCamera sc = Object.FindObjectOfType<SceneCamera>();
		Kit.Drag(512, 384, 412, 434);
		Assert.InRange(sc.transform.position.x, 0.5f, 11f);
		Assert.InRange(sc.transform.position.z, -11f, -0.5f);
		for (int i = 0; i < 3; i++) Kit.Drag(512, 384, 20, 740, 0, 10);
		Host.RunSeconds(0.5f);
		Assert.True(sc.transform.position == new Vector3(12, 0, -12), sc.transform.position.ToString());

		Kit.Drag(512, 384, 612, 584, 1, 10);
		Host.RunSeconds(1.5f);
		Assert.InRange(sc.Height, 0.85f, 0.9f);
		Assert.InRange(sc.transform.eulerAngles.y, 20f, 25.1f);
		Assert.InRange((iTween.PointOnPath(sc.Heights, sc.Height) - cam.transform.localPosition).magnitude, 0f, 0.05f);
	}
}
