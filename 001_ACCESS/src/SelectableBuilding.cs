/*
 * Gives a building its selection look: it lights the renderers that support a backlight on hover
 * and on selection, swaps the select and shadow children, and fades a caustic effect after
 * placement. It reacts to BuildingSelector's hooks and to the OnPlacingBegin and OnPlacingEnd
 * messages from BuildingPlacer.
 */
using UnityEngine;
using System.Collections.Generic;
using ACCESS.Message;

public class SelectableBuilding : SelectableObject 
{
	public GameObject select;
	public GameObject shadow;
	
	public bool selected
	{
		get; private set;
	}
	public bool placed
	{
		get; private set;
	}
	
	public Color backlightColor = new Color(1, 0, 26);
	
	public float causticTime = 2.0f;
	[Range(0, 1)] public float causticPower = 0.8f;
	private float causticSpeed;
	private float lastCaustic;
	
	private List<Renderer> usedRenderers = new List<Renderer>();
	
	void Awake () 
	{
		placed = true;
		selected = false;
		
		// Collects renderers whose material has a _Backlight property; only these receive
		// backlight and caustic values.
		Renderer[] rends = GetComponentsInChildren<Renderer>();
		foreach (Renderer rend in rends)
		{
			if (rend.material.HasProperty("_Backlight"))
			{
				usedRenderers.Add(rend);
			}
		}
		if (renderer && renderer.material.HasProperty("_Backlight"))
		{
			usedRenderers.Add(renderer);
		}
		
		// Falls back to children named select and shadow when none are assigned.
		if (!select)
		{
			select = transform.Find("select").gameObject;
		}
		if (!shadow)
		{
			shadow = transform.Find("shadow").gameObject;
		}
		
		select.renderer.enabled = false;
		shadow.renderer.enabled = true;
	}
	

	void Update () 
	{
		// Lowers _CausticPower linearly to zero: with causticPower at 0.8 and causticTime at 2,
		// the speed is 0.4 per second, so the fade ends after about 2 seconds.
		if (causticSpeed > 0)
		{
			float delta = causticSpeed * Time.deltaTime;
			
			// The last step sets exactly zero and stops the fade instead of going negative.
			if (lastCaustic-delta < 0)
			{
				foreach (Renderer rend in usedRenderers)
				{
					rend.material.SetFloat("_CausticPower", 0);
				}
				
				causticSpeed = 0;
			}
			else
			{
				lastCaustic -= delta;
			
				foreach (Renderer rend in usedRenderers)
				{
					rend.material.SetFloat("_CausticPower", lastCaustic);
				}
			}
		}
	}
	
	void OnPlacingBegin ()
	{
		placed = false;
	}
	
	void OnPlacingEnd ()
	{
		placed = true;
		
		// Collected again because BuildingPlacer sets the building materials back just before
		// sending this message.
		usedRenderers.Clear();
		Renderer[] rends = GetComponentsInChildren<Renderer>();
		foreach (Renderer rend in rends)
		{
			if (rend.material.HasProperty("_Backlight"))
			{
				usedRenderers.Add(rend);
			}
		}
		if (renderer && renderer.material.HasProperty("_Backlight"))
		{
			usedRenderers.Add(renderer);
		}
		
		foreach (Renderer rend in usedRenderers)
		{
			rend.material.SetFloat("_CausticPower", causticPower);
		}
		causticSpeed = causticPower/causticTime;
		lastCaustic = causticPower;
	}
	
	public override void OnSelect ()
	{	
		Vector3 pos = collider.bounds.center;
		
		foreach (Renderer rend in usedRenderers)
		{
			rend.material.SetColor("_Backlight", backlightColor);
		}
		
		selected = true;
		select.renderer.enabled = true;
		shadow.renderer.enabled = false;
		
		// Expects a BaseBuilding component on the same object.
		if (GetComponent<BaseBuilding>().type == BaseBuilding.Type.command_center)
		{
			Manager.MessageCall(this, Message2VisualStudio.Game.Buildings.Base.SelectCommandCenter);
		}
	}
	
	public override void OnDeselect ()
	{
		foreach (Renderer rend in usedRenderers)
		{
			rend.material.SetColor("_Backlight", Color.black);
		}
		
		selected = false;
		select.renderer.enabled = false;
		shadow.renderer.enabled = true;
	}
	
	public override void OnSelectMouseOver ()
	{
		// A selected building keeps its backlight when the mouse enters or leaves it.
		if (!selected)
		{
			foreach (Renderer rend in usedRenderers)
			{
				rend.material.SetColor("_Backlight", backlightColor);
			}
		}
	}
	
	public override void OnSelectMouseLeave ()
	{
		if (!selected)
		{
			foreach (Renderer rend in usedRenderers)
			{
				rend.material.SetColor("_Backlight", Color.black);
			}
		}
	}
}
