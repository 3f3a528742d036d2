/*
 * Owns a uniform tree of OctreeNode cells and answers spatial queries against it.
 * BuildTree_EditTime must run first, since every other method reads rootNode, which is serialized
 * so the built tree persists with the object. Box and sphere queries are both turned into
 * axis-aligned Bounds and passed down to the nodes. SetNodeState flips enableNode,
 * GetNodesInRadius collects intersecting leaves, GetNodeWithPoint descends toward the leaf holding
 * a point, and GetSceneNodeInFrustum collects nodes that touch a camera's view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Octree : MonoBehaviour {

    public Bounds smallNodeBounds;
    public int depth;
    bool quadTree;

    [SerializeField, HideInInspector]
    OctreeNode rootNode;

    public bool drawDebugAlways;

    public void BuildTree_EditTime()
    {
        // smallNodeBounds is one leaf: the root spans 2^depth leaves a side around its center.
        rootNode = new OctreeNode();
        // Example: depth 3 with a 1-unit leaf gives an 8-unit root (1 << 3 = 8), and passing 8
        // makes every level split into eight children.
        rootNode.CalculateTreeNodes(new Bounds(smallNodeBounds.center, smallNodeBounds.size * (1 << depth)), depth, 8);
    }

    public void SetNodeState(Bounds bounds, bool active)
    {
        rootNode.SetActive(bounds, active);
    }

    public void SetNodeState(Vector3 center, float radius, bool active)
    {
        // A radius r becomes a cube of side 2r, so the cube's corners beyond the true sphere are
        // included too.
        SetNodeState(new Bounds(center, Vector3.one * radius * 2), active);
    }

    public List<OctreeNode> GetNodesInRadius(Vector3 center, float radius)
    {
        List<OctreeNode> resultNodes = new List<OctreeNode>();
        rootNode.AddLowLevelNodesToList(new Bounds(center, Vector3.one*radius * 2), resultNodes);
        return resultNodes;
    }




    public OctreeNode GetNodeWithPoint(Vector3 point)
    {
        // Points outside the root cell give null without walking the tree.
        if (!rootNode.bounds.Contains(point))
            return null;

        OctreeNode current = rootNode;
        while (current != null && current.IsParent)
        {
            if (current.bounds.Contains(point))
            {
                var count = current.childNodes.Length;

                for (int i = 0; i < count; i++)
                {
                    var child = current.childNodes[i];
                    if (child.bounds.Contains(point))
                    {
                        if (!child.IsParent)
                            return child;
                        else
                            current = child;
                    }
                }
            }

        }

        return current;
    }

    void RecursiveCheckNodes(OctreeNode[] childs, Plane[] planes, List<OctreeNode> nodes, bool inheritedDisabled)
    {
        if (childs != null && childs.Length > 0)
        {
            int length = childs.Length;
            for (int i = 0; i < length; i++)
            {
                OctreeNode[] currentChildren = childs[i].childNodes;
                RecursiveCheckNodes(currentChildren, planes, nodes, inheritedDisabled);

                // Children are visited before their parent is tested, and a parent outside the
                // frustum does not stop its children from being tested. As a result the list holds
                // deeper nodes ahead of their ancestors.
                if (GeometryUtility.TestPlanesAABB(planes, childs[i].bounds))
                    nodes.Add(childs[i]);
            }
        }
    }

    public OctreeNode[] GetSceneNodeInFrustum(Camera cam, bool inheritedDisabled)
    {
        Plane[] camPlanes = GeometryUtility.CalculateFrustumPlanes(cam);

        List<OctreeNode> finallyNodes = new List<OctreeNode>();
        // The root itself is never tested; only its descendants can be returned.
        RecursiveCheckNodes(rootNode.childNodes, camPlanes, finallyNodes, inheritedDisabled);

        return finallyNodes.ToArray();
    }



}
