/*
 * One cell of the tree, holding its bounds, a depth counter, its children and an enableNode flag.
 * CalculateTreeNodes builds the whole subtree recursively, splitting each cell into eight equal
 * boxes until depth reaches 0. SetActive and AddLowLevelNodesToList walk that subtree with a query
 * box, and Draw renders it as gizmos. The class is serializable so the built tree is saved with
 * its owning component.
 */
using System;

using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class OctreeNode
{
    public Bounds bounds;
    public OctreeNode[] childNodes;
    /// <summary>
    /// Counts down: the root holds the full depth and leaves hold 0.
    /// </summary>
    public int depthNode;
    /// <summary>
    /// A node is a leaf when childNodes is null or empty.
    /// </summary>
    public bool IsParent
    { 
        get{
            return childNodes != null && childNodes.Length > 0;
        }
    }

    public bool enableNode;

    public Color nodeDebugColor = Color.grey;

    public void CalculateTreeNodes(Bounds destinationBounds, int depth, int nodesCount)
    {
        this.bounds = destinationBounds;
        this.depthNode = depth;

        var childBounds = new Bounds[nodesCount];
        CalculateBounds(childBounds, nodesCount);
        // At depth 0, childNodes stays null, which makes IsParent false.
        if (depth > 0)
        {
            childNodes = new OctreeNode[nodesCount];
            for (int i = 0; i < nodesCount; i++)
            {
                childNodes[i] = new OctreeNode();
                childNodes[i].CalculateTreeNodes(childBounds[i], depth - 1, nodesCount);
            }
        }
    }

    void CalculateBounds(Bounds[] boundsNodes, int nodesCount)
    {
        Vector3 center = bounds.center;
        Vector3 min = bounds.min;
        Vector3 max = bounds.max;


        // Example: a cell from (0,0,0) to (2,2,2) has centre (1,1,1). Child 2 spans
        // (0,0,0)–(1,1,1) and child 5 spans (1,1,1)–(2,2,2). Indexes 0–3 take the low-z half and
        // 4–7 the high-z half; odd indexes take high x, and 0, 1, 4, 5 take high y.
        if (nodesCount == 8)
        {
            boundsNodes[0].SetMinMax(new Vector3(min.x, center.y, min.z), new Vector3(center.x, max.y, center.z));
            boundsNodes[1].SetMinMax(new Vector3(center.x, center.y, min.z), new Vector3(max.x, max.y, center.z));
            boundsNodes[2].SetMinMax(new Vector3(min.x, min.y, min.z), new Vector3(center.x, center.y, center.z));
            boundsNodes[3].SetMinMax(new Vector3(center.x, min.y, min.z), new Vector3(max.x, center.y, center.z));

            boundsNodes[4].SetMinMax(new Vector3(min.x, center.y, center.z), new Vector3(center.x, max.y, max.z));
            boundsNodes[5].SetMinMax(new Vector3(center.x, center.y, center.z), new Vector3(max.x, max.y, max.z));
            boundsNodes[6].SetMinMax(new Vector3(min.x, min.y, center.z), new Vector3(center.x, center.y, max.z));
            boundsNodes[7].SetMinMax(new Vector3(center.x, min.y, center.z), new Vector3(max.x, center.y, max.z));
        }
    }

    public void Draw()
    {
        // Children draw before this node's grey outline.
        if (childNodes != null && childNodes.Length > 0)
        {
            for (int i = 0; i < childNodes.Length; i++)
            {
                var child = childNodes[i];
                child.Draw();
            }
        }

        Gizmos.color = Color.grey;
        Gizmos.DrawWireCube(bounds.center, bounds.size);

        if (!IsParent && enableNode)
        {
            // Debug of Low level nodes
            Gizmos.color = enableNode ? Color.green : new Color(1,0,0,.25f);
            // The leaf outline is shrunk by 2 units per axis so it sits inside the grey cell
            // outline.
            Gizmos.DrawWireCube(bounds.center, bounds.size - Vector3.one * 2);
        }
    }

	/// <summary>
	/// Recurses into every child whether or not it overlaps. It then sets this node's own flag if
	/// bbox intersects, so parents and leaves along the query both take the new state.
	/// </summary>
	public void SetActive(Bounds bbox, bool newActiveState)
	{
        if (childNodes != null)
        {
            for (int i = 0; i < childNodes.Length; i++)
            {
                var item = childNodes[i];
                item.SetActive(bbox, newActiveState);
            }
        }

	    if (IsParent)
		{
            if (bbox.Intersects(bounds))
                enableNode = newActiveState;
		}
		else
		{
            if (bbox.Intersects(bounds))
                enableNode = newActiveState;
		}

	}

    /// <summary>
    /// Descends only into children whose bounds intersect bbox and adds the intersecting leaves.
    /// resultNodes is appended to and never cleared here.
    /// </summary>
    public void AddLowLevelNodesToList(Bounds bbox, List<OctreeNode> resultNodes)
    {
        if (childNodes != null)
        {
            for (int i = 0; i < childNodes.Length; i++)
            {
                var target = childNodes[i];
                if (bbox.Intersects(target.bounds))
                {
                    target.AddLowLevelNodesToList(bbox, resultNodes);
                }
            }
        }

        // Every visited node turns magenta and each intersecting leaf cyan; the colour stays until
        // a later query visits that node.
        nodeDebugColor = Color.magenta;

        if (!IsParent)
        {
            if (bbox.Intersects(bounds))
            {
                nodeDebugColor = Color.cyan;
                resultNodes.Add(this);
            }
        }
    }
}
