/*
 * Target message codes, where each Request member has a matching Answer member, and target kinds,
 * with ground and fly at 10 and 11 and the other two at 50 and 51.
 */
using UnityEngine;

namespace DataInfo
{
    public enum TargetMsg
    {
        Target_Move = 10,
        Target_Remove = 12,
        Request_Target_GetNearest = 15,
        Request_Target_GetAll = 20,
        Answer_Target_GetNearest = 50,
        Answer_Target_GetAll = 60
    }

    public enum TargetTypeObject
    {
        none = 00,
        ground = 10,
        fly = 11,
        buildingWithProps = 50,
        crystal = 51
    }
}
