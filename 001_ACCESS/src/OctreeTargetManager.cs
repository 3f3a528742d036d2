/*
 * Tracks which octree leaves hold which targets and answers nearest-target and all-target queries
 * over a message system. It registers four handlers on Start and removes them on OnDestroy. Each
 * handler packs its TargetMsg and payload into an object array for OnEvent, which routes by the id
 * in slot 0. Two dictionaries are kept in step: nodeMonsterList maps a leaf to its targets, and
 * cashToFindMonsterNodes maps a target's transform to the leaves it was added to. That reverse map
 * lets a move or remove undo the earlier placement without searching the tree.
 */
using System.Collections.Generic;
using DataInfo;
using UnityEngine;
using ACCESS.Message;


public class OctreeTargetManager : MonoBehaviour
{
    [SerializeField]
    Octree octree;

    public OctreeTargetManager()
    {

    }

    /// <summary>
    /// Keys are never removed, so a leaf can remain with an empty list after its targets leave.
    /// </summary>
    readonly Dictionary<OctreeNode, List<TargetInfo>> nodeMonsterList = new Dictionary<OctreeNode, List<TargetInfo>>();
    /// <summary>
    /// Keyed by Transform; the value lists the leaves the target was last added to.
    /// </summary>
    readonly Dictionary<Transform, List<OctreeNode>> cashToFindMonsterNodes = new Dictionary<Transform, List<OctreeNode>>();

    #region MESSAGE
    internal void Start()
    {
        Sybscrible();
    }

    internal void OnDestroy()
    {
        DeSybscrible();
    }
    
   
   
    private void Sybscrible()
    {
        // Keys come from ToStringGetFast, so registering and unregistering use the same cached
        // strings.
        Manager.MessageRegister<TargetInfo>(this, TargetMsg.Target_Move.ToStringGetFast(), OnTargetMove);
        Manager.MessageRegister<TargetInfo>(this, TargetMsg.Target_Remove.ToStringGetFast(), OnTargetRemove);
        Manager.MessageRegister<TargetRequestInfo>(this, TargetMsg.Request_Target_GetNearest.ToStringGetFast(), OnGetNearestTarget);
        Manager.MessageRegister<TargetRequestInfo>(this, TargetMsg.Request_Target_GetAll.ToStringGetFast(), OnGetGetAllTarget);
    }

    private void DeSybscrible()
    {
        Manager.MessageUnRegister<TargetInfo>(this, TargetMsg.Target_Move.ToStringGetFast(), OnTargetMove);
        Manager.MessageUnRegister<TargetInfo>(this, TargetMsg.Target_Remove.ToStringGetFast(), OnTargetRemove);
        Manager.MessageUnRegister<TargetRequestInfo>(this, TargetMsg.Request_Target_GetNearest.ToStringGetFast(), OnGetNearestTarget);
        Manager.MessageUnRegister<TargetRequestInfo>(this, TargetMsg.Request_Target_GetAll.ToStringGetFast(), OnGetGetAllTarget);

    }

    private void OnTargetMove(TargetInfo info)
    {
        OnEvent(TargetMsg.Target_Move, info);
    }

    private void OnTargetRemove(TargetInfo info)
    {
        OnEvent(TargetMsg.Target_Remove, info);
    }

    
    

    private void OnGetGetAllTarget(TargetRequestInfo requestInfo)
    {
        OnEvent(TargetMsg.Request_Target_GetAll, requestInfo);
    }

    private void OnGetNearestTarget(TargetRequestInfo requestInfo)
    {
        OnEvent(TargetMsg.Request_Target_GetNearest, requestInfo);
    }

    private System.Collections.IEnumerator OnEventWaiter(object[] data)
    {
        yield return new WaitForEndOfFrame();
        OnEvent(data);
    }



    /// <summary>
    /// Routes on data[0] and casts data[1] to the matching payload type. The checks are separate
    /// ifs, but a single id can match only one of them.
    /// </summary>
    private void OnEvent(params object[] data)
    {
        if (TargetMessages.IsMyMessage(data, TargetMsg.Target_Move))
        {
            TargetMove((TargetInfo)data[1]);
        }

        if (TargetMessages.IsMyMessage(data, TargetMsg.Target_Remove))
        {
            RemoveTarget((TargetInfo)data[1]);
        }

        if (TargetMessages.IsMyMessage(data, TargetMsg.Request_Target_GetNearest))
        {
            GetNearest((TargetRequestInfo)data[1]);
        }

        if (TargetMessages.IsMyMessage(data, TargetMsg.Request_Target_GetAll))
        {
            GetAll((TargetRequestInfo)data[1]);
        }


    }
    #endregion

    #region ADD_REE_LIST_OBJECTS
    /// <summary>
    /// The old placement is cleared before the new one is added, so a target is never left listed
    /// in leaves it has moved out of.
    /// </summary>
    private void TargetMove(TargetInfo targetInfo)
    {
        if (cashToFindMonsterNodes.ContainsKey(targetInfo.transform))
        {
            RemoveFromNodes(targetInfo);
        }

        // A 0.1 radius becomes a 0.2-unit box, so a target near a cell border can be filed in two
        // or more neighbouring leaves.
        var nodes = octree.GetNodesInRadius(targetInfo.transform.position, 0.1f);
        AddMeToNodes(targetInfo, nodes);
    }

    private void RemoveTarget(TargetInfo targetInfo)
    {
        RemoveFromNodes(targetInfo);
    }

    private void RemoveFromNodes(TargetInfo objInfo)
    {
        if (!cashToFindMonsterNodes.ContainsKey(objInfo.transform))
            return;

        var occupiedNodes = cashToFindMonsterNodes[objInfo.transform];
        int nodesCount = occupiedNodes.Count;
        for (int i = 0; i < nodesCount; i++)
        {
            var node = occupiedNodes[i];
            // Uses the stored leaf list, so no tree search is needed.
            nodeMonsterList[node].Remove(objInfo);
        }

        cashToFindMonsterNodes.Remove(objInfo.transform);
    }

    /// <summary>
    /// Adds the target to each given leaf and records each leaf under its transform. An empty list,
    /// such as for a position outside the tree, records nothing, so later queries cannot find the
    /// target.
    /// </summary>
    void AddMeToNodes(TargetInfo objInfo, List<OctreeNode> nodes)
    {
        int nodesCount = nodes.Count;
        for (int i = 0; i < nodesCount; i++)
        {
            // ADD TO OCCUPIED NODES
            if (!nodeMonsterList.ContainsKey(nodes[i]))
            {
                nodeMonsterList.Add(nodes[i], new List<TargetInfo>() { objInfo });
            }
            else
            {
                nodeMonsterList[nodes[i]].Add(objInfo);
            }

            // SAVE HISTORY ABOUT NODES
            if (!cashToFindMonsterNodes.ContainsKey(objInfo.transform))
            {
                cashToFindMonsterNodes.Add(objInfo.transform, new List<OctreeNode>() { nodes[i] });
            }
            else
            {
                cashToFindMonsterNodes[objInfo.transform].Add(nodes[i]);
            }
        }
    }
    #endregion









    /// <summary>
    /// Null requests are ignored. The search area is a cube of side 2 × aroundArea, so targets in
    /// its corners beyond that radius can still be chosen. A candidate must match a requested type
    /// and is ranked by straight-line distance to point; no answer is sent when nothing matches.
    /// </summary>
    private void GetNearest(TargetRequestInfo requestInfo)
    {
        if (requestInfo == null )
            return;

        var nodesList = octree.GetNodesInRadius(requestInfo.point, requestInfo.aroundArea);
        var monsterList = GetObjectsInLocation(nodesList);

        var targetTypeCount = requestInfo.targetType.Count;
        float distance = float.MaxValue;
        TargetInfo result = null;

        // All types share one best distance, so the nearest target of any requested type wins.
        // Example: matching targets at 3 and 5 units give the one at 3, whatever order the types
        // are listed in. A target filed in two leaves is simply checked twice.
        for (int typeIndex = 0; typeIndex < targetTypeCount; typeIndex++)
        {
            var currentTargetType = requestInfo.targetType[typeIndex];
            int monsterCount = monsterList.Count ;
            for (int monsterIndex = 0; monsterIndex < monsterCount ; monsterIndex++)
            {
                var monster = monsterList[monsterIndex];
                float currDist = Vector3.Distance(requestInfo.point, monster.transform.position);
                if (currDist < distance && monster.type == currentTargetType)
                {
                    distance = currDist;
                    result = monster;
                }
            }
        }

        if (result != null)
            Manager.MessageCall(this, TargetMsg.Answer_Target_GetNearest.ToStringGetFast(), requestInfo.requester, result);
    }

    private void GetAll(TargetRequestInfo requestInfo)
    {
        var nodesList = octree.GetNodesInRadius(requestInfo.point, requestInfo.aroundArea);
        var monsterList = GetObjectsInLocation(nodesList);
        // Keeps only targets whose type appears in targetType; a target filed in several leaves
        // appears once per leaf.
        monsterList.RemoveAll(monster => !requestInfo.targetType.Contains(monster.type));

        // Sent even when the filtered list is empty.
        Manager.MessageCall(this, TargetMsg.Answer_Target_GetAll.ToStringGetFast(), requestInfo.requester ,monsterList);
    }

    /// <summary>
    /// Concatenates the target lists of the given leaves, skipping leaves that were never written
    /// to.
    /// </summary>
    List<TargetInfo> GetObjectsInLocation(List<OctreeNode> location)
    {
        List<TargetInfo> result = new List<TargetInfo>();
        foreach (var node in location)
        {
            if (!nodeMonsterList.ContainsKey(node))
                continue;

            result.AddRange(nodeMonsterList[node]);

        }

        return result;
    }
   
}
