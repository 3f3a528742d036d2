/*
 * Extension methods turn MessageName and FSMStates values into their names, each enum with its own
 * dictionary that is filled on first request.
 */
using System.Collections.Generic;
using ACCESS.FSM;

namespace ACCESS.Message
{
    /// <summary>
    /// Cached enum names, as TargetMessages.ToStringGetFast: the text equals ToString(), so keys
    /// built either way match.
    /// </summary>
    public static class EnumConvert
    {
        static Dictionary<MessageName, string> messageNames = new Dictionary<MessageName, string>();
        static Dictionary<FSMStates, string> stateNames = new Dictionary<FSMStates, string>();

        public static string ConvertToString(this MessageName msg)
        {
            string tmp;
            if (!messageNames.TryGetValue(msg, out tmp))
            {
                // The assignment inside Add stores and returns the same string, so later calls for
                // this value skip ToString and return that same instance.
                messageNames.Add(msg, tmp = msg.ToString());
            }
            return tmp;
        }

        public static string ConvertToString(this FSMStates state)
        {
            string tmp;
            if (!stateNames.TryGetValue(state, out tmp))
            {
                stateNames.Add(state, tmp = state.ToString());
            }
            return tmp;
        }
    }
}
