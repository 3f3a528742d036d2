/*
 * Base class with empty hover and selection hooks that BuildingSelector calls; subclasses override
 * the hooks they need.
 */
using UnityEngine;

public class SelectableObject : MonoBehaviour 
{   
    public SelectableObject() { }

	public virtual void OnSelect () { }
	public virtual void OnDeselect () { }
	public virtual void OnSelectMouseOver () { }
	public virtual void OnSelectMouseLeave () { }
}
