/*
 * Marks a region of an Octree as active or inactive every frame, using a sphere or a cube centred
 * on this object. Separately, it reports its TargetInfo through the message manager every 0.1 to
 * 0.2 seconds, so a manager can track where it is. It runs in edit mode too, so the marking and
 * the gizmo update in the editor.
 */
using System;
using System.Collections;
using DataInfo;
using UnityEngine;
using ACCESS.Message;

[ExecuteInEditMode]
public class MarkerForOctree : MonoBehaviour
{
    public TargetInfo targetInfo;

    public float sphereRadius;
    public float boundsSize;

    public bool occludeOfSphere;

    public Octree tree;

    public bool state;

    public Vector3 point;

    /// <summary>
    /// The loop starts in Start, again in OnEnable once Start has run, and stops in OnDisable, so
    /// position reports run only while this component is enabled.
    /// </summary>
    void Start()
    {
        // Filled here because TargetInfo hides this field; OnEnable treats a non-null value as the
        // sign that Start has already run.
        targetInfo.transform = transform;
        StartCoroutine("Walk");
    }

    void OnEnable()
    {
        if (targetInfo.transform)
        {
            StartCoroutine("Walk");
        }
    }

    void OnDisable()
    {
        StopCoroutine("Walk");
    }

    IEnumerator Walk()
    {
        while (true)
        {
            Manager.MessageCall<TargetInfo>(this, TargetMsg.Target_Move.ToStringGetFast(), targetInfo);
            // The random spacing spreads reports from many markers across different frames.
            yield return new WaitForSeconds(UnityEngine.Random.Range(.1f, .2f));
        }
    }



	public void Update ()
	{
        if (tree == null)
            return;

		if (occludeOfSphere)
		{
            // The tree works with Bounds, so the sphere is passed on as its enclosing cube with
            // side 2 × radius.
            tree.SetNodeState(transform.position, sphereRadius, state);
		}
		else
		{
			tree.SetNodeState(new Bounds(transform.position, Vector3.one * boundsSize), state);
		}
	}

	public void OnDrawGizmos()
	{
		var previousColor = Gizmos.color;
		Gizmos.color = Color.yellow;
		if (occludeOfSphere)
			Gizmos.DrawWireSphere(transform.position, sphereRadius);
		else
			Gizmos.DrawWireCube(transform.position, Vector3.one * boundsSize);

		Gizmos.color = previousColor;
	}
}
