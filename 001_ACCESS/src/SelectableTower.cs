/*
 * Tower base that opens up and holds one gun, driven by the selection hooks and by BuildGun. Named
 * children (fixed, animated, opened, select, shadow, unfixed) are switched on and off while the
 * legacy clips base_fixing and base_opening play forward or backward. Coroutines swap in the
 * resting child once a clip's time has passed. Selecting and deselecting send shaft messages while
 * the tower is empty, or the gun's own messages once a gun is built. Building a new gun on a
 * filled tower first runs the removal and waits until empty is true again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ACCESS.Message;

public class SelectableTower : SelectableObject 
{
	public Color backlightColor;
	public GameObject testGunPrefab;
	
	private GameObject fix;
	private GameObject animated;
	private GameObject opened;
	private GameObject select;
	private GameObject shadow;
	private GameObject unfixed;
	
	/// <summary>
	/// True while no gun is built, and again once a removal has finished; BuildGun and
	/// RemoveAndBuild rely on it.
	/// </summary>
	private bool empty = true;
	private GameObject gun;
	private GameObject gunAnimated;
	private AnimationClip gunStartClip;
	
	private MessageName selectGunMessage;
	private MessageName unselectGunMessage;
	
	private bool backlighted;
	private bool selected;
	
	/// <summary>
	/// Starting state: unfixed and shadow are shown, and all other children are hidden.
	/// </summary>
	void Start () 
	{
		fix = transform.Find("fixed").gameObject;
		animated = transform.Find("animated").gameObject;
		opened = transform.Find("opened").gameObject;
		select = transform.Find("select").gameObject;
		shadow = transform.Find("shadow").gameObject;
		unfixed = transform.Find("unfixed").gameObject;
		
		unfixed.SetActive(true);
		fix.SetActive(false);
		animated.SetActive(false);
		opened.SetActive(false);
		select.SetActive(false);
		shadow.SetActive(true);
	}

	public override void OnSelect ()
	{
		selected = true;
		
		shadow.SetActive(false);
		select.SetActive(true);
		// An empty base plays base_fixing forward and then switches to the fixed child.
		if (empty)
		{
			unfixed.SetActive(false);
			animated.SetActive(true);
			animated.animation["base_fixing"].speed = 1f;
			animated.animation.Play("base_fixing");
			StartCoroutine(OnSelectAnimation());
		}
		
		if (empty)
		{
			Manager.MessageCall(this, Message2VisualStudio.Game.Shaft.SelectShaft);
		}
		else
		{
			Manager.MessageCall(this, selectGunMessage);
		}
	}
	
	IEnumerator OnSelectAnimation ()
	{
		// Waits the clip length plus 0.1 s. It then swaps only if the tower is still selected and
		// the clip time reads zero, so a deselect in between leaves the animated child up.
		yield return new WaitForSeconds(animated.animation["base_fixing"].length + 0.1f);
		
		if (selected && animated.animation["base_fixing"].time == 0)
		{
			animated.SetActive(false);
			fix.SetActive(true);
		}
	}
	
	public override void OnDeselect ()
	{
		selected = false;
		
		select.SetActive(false);
		shadow.SetActive(true);
		if (empty)
		{
			Manager.MessageCall(this, Message2VisualStudio.Game.Shaft.UnSelectShaft);
			
			fix.SetActive(false);
			animated.SetActive(true);
			animated.animation["base_fixing"].speed = -1f;
			// When the time reads zero, reverse playback starts from the end of the clip;
			// otherwise it reverses from where it is.
			if (animated.animation["base_fixing"].time == 0)
			{
				animated.animation["base_fixing"].time = animated.animation["base_fixing"].length;
			}
			animated.animation.Play("base_fixing");
			StartCoroutine(OnDeselectAnimation());
		}
		else
		{
			Manager.MessageCall(this, unselectGunMessage);
		}
	}
	
	IEnumerator OnDeselectAnimation ()
	{
		yield return new WaitForSeconds(animated.animation["base_fixing"].length + 0.1f);
		
		if (!selected && animated.animation["base_fixing"].time == 0)
		{
			animated.SetActive(false);
			unfixed.SetActive(true);
		}
	}
	
	public override void OnSelectMouseOver ()
	{
		backlighted = true;
	}
	
	public override void OnSelectMouseLeave ()
	{
		backlighted = false;
	}
	
	public void BuildGun (GameObject gunPrefab, MessageName selectMessage, MessageName unselectMessage)
	{
		// A tower that already holds a gun removes it first and rebuilds once it is empty again.
		if (!empty)
		{
			StartCoroutine(RemoveAndBuild(gunPrefab, selectMessage, unselectMessage));
			return;
		}
		
		empty = false;
		if (gun)
		{
			Destroy(gun);
		}
		gun = Instantiate(gunPrefab, transform.position, Quaternion.identity) as GameObject;
		gunAnimated = gun.transform.Find("_Animated").gameObject;
		gunAnimated.SetActive(true);
		
		// The first animation state of the gun's _Animated child is taken as its build clip.
		foreach (AnimationState state in gunAnimated.animation)
		{
			gunStartClip = state.clip;
			break;
		}
		// A speed of 0 holds the gun on the clip's first pose while the base opens.
		gunAnimated.animation[gunStartClip.name].speed = 0;
		gunAnimated.animation.Play(gunStartClip.name);
		
		fix.SetActive(false);
		animated.SetActive(true);
		animated.animation["base_opening"].speed = 1;
		animated.animation["base_opening"].time = 0;
		animated.animation.Play("base_opening");
		
		selectGunMessage = selectMessage;
		unselectGunMessage = unselectMessage;
		
		StartCoroutine(BuildGunAnimation());
	}
	
	IEnumerator RemoveAndBuild (GameObject gunPrefab, MessageName selectMessage, MessageName unselectMessage)
	{
		RemoveGun();
		
		// Checked every physics step; RemoveGunAnimation sets empty only at its very end.
		while (!empty)
		{
			yield return new WaitForFixedUpdate();
		}
		
		BuildGun(gunPrefab, selectMessage, unselectMessage);
	}
	
	IEnumerator BuildGunAnimation ()
	{
		// After the base opens, the gun's build clip plays. The animated gun is then replaced by
		// its _Dynamic and _Tower parts, and the selection is cleared through BuildingSelector.
		yield return new WaitForSeconds(animated.animation["base_opening"].length);
		
		animated.SetActive(false);
		opened.SetActive(true);
		gunAnimated.animation[gunStartClip.name].speed = 1;
		gunAnimated.animation.Play(gunStartClip.name);
		
		yield return new WaitForSeconds(gunStartClip.length);
		
		gunAnimated.SetActive(false);
		gun.transform.Find("_Dynamic").gameObject.SetActive(true);
		gun.transform.Find("_Tower").gameObject.SetActive(true);
		(GameObject.FindObjectOfType(typeof(BuildingSelector))as BuildingSelector).DeselectObject();
	}
	
	public void RemoveGun ()
	{
		if (empty) return;
		
		gunAnimated.SetActive(true);
		gun.transform.Find("_Dynamic").gameObject.SetActive(false);
		gun.transform.Find("_Tower").gameObject.SetActive(false);
		
		// Hides the working gun parts and plays the build clip backward from its end.
		gunAnimated.animation[gunStartClip.name].speed = -1;
		gunAnimated.animation[gunStartClip.name].time = gunStartClip.length;
		gunAnimated.animation.Play(gunStartClip.name);
		
		StartCoroutine(RemoveGunAnimation());
	}
	
	IEnumerator RemoveGunAnimation ()
	{
		yield return new WaitForSeconds(gunStartClip.length);
		
		Destroy(gun);
		gun = null;
		opened.SetActive(false);
		animated.SetActive(true);
		animated.animation["base_opening"].speed = -1;
		animated.animation["base_opening"].time = animated.animation["base_opening"].length;
		animated.animation.Play("base_opening");
		
		yield return new WaitForSeconds(animated.animation["base_opening"].length);
		
		// If the tower was deselected meanwhile, the base also closes, as it does in OnDeselect.
		if (!selected)
		{
			animated.SetActive(true);
			animated.animation["base_fixing"].speed = -1f;
			if (animated.animation["base_fixing"].time == 0)
			{
				animated.animation["base_fixing"].time = animated.animation["base_fixing"].length;
			}
			animated.animation.Play("base_fixing");
			StartCoroutine(OnDeselectAnimation());
		}
		
		empty = true;
	}
}
