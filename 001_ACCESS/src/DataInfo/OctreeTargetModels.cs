/*
 * Holds the data passed through target messaging. TargetInfo is what a tracked object reports
 * about itself, and TargetRequestInfo is what a querier sends. TargetMessages turns TargetMsg
 * values into cached strings, which serve as the message keys when handlers are registered and
 * called. It also groups the message ids as constants and checks whether an object array carries a
 * given message.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DataInfo
{
    #region TARGET

    [System.Serializable]
    public class TargetInfo
    {
        /// <summary>
        /// Hidden in the Inspector because the owning component fills it at runtime.
        /// </summary>
        [HideInInspector]
        public Transform transform;
        public TargetTypeObject type;
    }

    #endregion

    #region REQUEST_INFO

    [System.Serializable]
    public class TargetRequestInfo
    {
        public GameObject requester;
        public Vector3 point;
        public float aroundArea;
        public List<TargetTypeObject> targetType;
    }

    #endregion

    #region MESSAGES

    public static class TargetMessages
    {
        /// <summary>
        /// Filled lazily with one entry per enum value, so each value is converted to a string only
        /// once.
        /// </summary>
        static Dictionary<TargetMsg, string> messageNameCash = new Dictionary<TargetMsg, string>();

        public static string ToStringGetFast(this TargetMsg msg)
        {
            string tmp = string.Empty;
            if (!messageNameCash.TryGetValue(msg, out tmp))
            {
                // The assignment inside the call stores the string in tmp and in the cache in a
                // single step.
                messageNameCash.Add(msg, tmp = msg.ToString());
            }
            return tmp;
        }

        public static class TargetCore
        {
            public const TargetMsg Move = TargetMsg.Target_Move;
            public const TargetMsg Remove = TargetMsg.Target_Remove;
        }

        public static class Request
        {
            public static class Target
            {
                public const TargetMsg GetNearest = TargetMsg.Request_Target_GetNearest;
                public const TargetMsg GetAll = TargetMsg.Request_Target_GetAll;
            }
        }

        public static class Answer
        {
            public static class Target {
                public const TargetMsg  GetNearest = TargetMsg.Answer_Target_GetNearest;
                public const TargetMsg  GetAll = TargetMsg.Answer_Target_GetAll;
            }
        }

        /// <summary>
        /// Expects the message id in slot 0, and a non-TargetMsg there gives false. Equals on the
        /// boxed enum compares values. An empty array throws at data[0].
        /// </summary>
        public static bool IsMyMessage(object[] data, TargetMsg msg)
        {
            if (!(data[0] is TargetMsg))
                return false;

            if (!data[0].Equals(msg))
                return false;

            return true;
        }
    }

    #endregion
}
