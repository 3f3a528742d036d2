/*
 * Tracks which selectable object is under the mouse and which one is selected, and calls their
 * hover and selection hooks as these change. Update raycasts every frame to find the hovered
 * object, and a short left click selects an object, toggles it off or clears the selection.
 * Messages from the message manager either build a gun on the selected tower or clear the
 * selection.
 */
using UnityEngine;
using ACCESS.Message;

public class BuildingSelector : MonoBehaviour 
{
	public GameObject towerGun01;
	
	public float staticMouseLimit = 2.0f;
	
	private SelectableObject lastBacklighted;
	private SelectableObject lastSelected;
	private Vector3 lastMousePos;
	
	void Start ()
	{
		// Handlers registered here are removed in OnDestroy with the same arguments.
		Manager.MessageRegister(this, Message2VisualStudio.Game.Towers.Gun.BuildGun01, OnBuildGun01);
		Manager.MessageRegister(this, Message2VisualStudio.Game.Buildings.UnSelectBuilding, OnUnSelectBuilding);
	}

	
	void OnBuildGun01()
	{
		// Treats the selection as a SelectableTower and passes the gun prefab and its select and
		// unselect message names to BuildGun.
		if (lastSelected)
		{
			(lastSelected as SelectableTower).BuildGun(towerGun01, 
				Message2VisualStudio.Game.Towers.Gun.SelectGun01,
				Message2VisualStudio.Game.Towers.Gun.UnSelectGun01);
		}
	}
	
	void OnUnSelectBuilding()
	{
		if (lastSelected)
		{
			lastSelected.OnDeselect();
			lastSelected = null;
		}
	}
	
	void OnDestroy ()
	{
		Manager.MessageUnRegister(this, Message2VisualStudio.Game.Towers.Gun.BuildGun01, OnBuildGun01);
		Manager.MessageUnRegister(this, Message2VisualStudio.Game.Buildings.UnSelectBuilding, OnUnSelectBuilding);
	}
	
	public void DeselectObject()
	{
		if (lastSelected)
		{
			// Unlike OnUnSelectBuilding, this also sends ClickOnField; SelectableTower calls it
			// when a gun finishes building.
			Manager.MessageCall(this, Message2VisualStudio.Game.Common.ClickOnField);
			
			lastSelected.OnDeselect();
			lastSelected = null;
		}
	}
	
	void Update () 
	{
		if (XGUIGlobal.MouseOverGUI) return;
		
		Ray ray = camera.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		// Hits farther than 500 units, or on objects without a SelectableObject, clear the hover.
		if (Physics.Raycast(ray, out hit, 500.0f))
		{
			SelectableObject selected = hit.transform.gameObject.GetComponent<SelectableObject>();
			if (selected)
			{
				if (!object.ReferenceEquals(selected, lastBacklighted))
				{
					if (lastBacklighted)
					{
						lastBacklighted.OnSelectMouseLeave();
					}
					
					selected.OnSelectMouseOver();
					
					lastBacklighted = selected;
				}
			}
			else
			{
				if (lastBacklighted)
				{
					lastBacklighted.OnSelectMouseLeave();
					lastBacklighted = null;
				}
			}
		}
		else
		{
			if (lastBacklighted)
			{
				lastBacklighted.OnSelectMouseLeave();
				lastBacklighted = null;
			}
		}
		
		if (Input.GetMouseButtonDown(0))
		{
			lastMousePos = Input.mousePosition;
		}
		if (Input.GetMouseButtonUp(0))
		{
			if ((lastMousePos-Input.mousePosition).sqrMagnitude < Mathf.Pow(staticMouseLimit, 2))
			{
				// Clicking the selected object again deselects it, then restores its hover look
				// because the mouse is still over it.
				if (object.ReferenceEquals(lastBacklighted, lastSelected) && lastBacklighted)
				{
					lastSelected.OnDeselect();
					lastSelected.OnSelectMouseOver();
					lastSelected = null;
				}
				else if (lastBacklighted)
				{
					if (lastSelected)
					{
						lastSelected.OnDeselect();
					}
					lastBacklighted.OnSelect();
					lastSelected = lastBacklighted;
				}
				else if (lastSelected)
				{
					// Clicking empty space clears the selection and reports ClickOnField.
					Manager.MessageCall(this, Message2VisualStudio.Game.Common.ClickOnField);
					
					lastSelected.OnDeselect();
					lastSelected = null;
				}
			}
		}
	}
}
