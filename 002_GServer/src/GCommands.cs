using System;
using System.Collections.Generic;

namespace GServer
{
    /// <summary>
    /// Registry of the commands this side handles, keyed by command id, and the dispatch of
    /// received commands to them.
    /// </summary>
    public static class GCommands
    {
        /// <summary>
        /// On the server a failing handler is logged; on the client it is rethrown.
        /// </summary>
        public static bool IsServer;

        public static readonly object ComLocker = new object();

        /// <summary>
        /// One template per command id. Commands are structs: the stored value is a box, so the
        /// handlers added through it stay on it.
        /// </summary>
        public static Dictionary<UIN, IGCommand> ComList = new Dictionary<UIN, IGCommand>();

        public static Dictionary<UIN, string> ComNameList = new Dictionary<UIN, string>();

        /// <summary>
        /// The handlers added for each module id.
        /// </summary>
        public static Dictionary<UIN, List<GModuleCommandItem>> OnCommandList = new Dictionary<UIN, List<GModuleCommandItem>>();

        public static void AddCommand(UIN comID, IGCommand com)
        {
            lock (ComLocker)
            {
                ComList[comID] = com;
            }
        }

        public static void AddCommandName(UIN comID, string name)
        {
            lock (ComLocker)
            {
                ComNameList[comID] = name;
            }
        }

        public static void Add<TEvent>(UIN comID, TEvent e)
        {
            lock (ComLocker)
            {
                ComList[comID].AddEvent(e);
            }
        }

        /// <summary>
        /// Adds the handler for the module objID, registering a TCom template if there is none.
        /// </summary>
        public static void Add<TCom, TEvent>(UIN comID, TEvent e, UIN objID) where TCom : IGCommand, new()
        {
            lock (ComLocker)
            {
                if (!ComList.ContainsKey(comID))
                {
                    ComList[comID] = new TCom();
                }
                ComList[comID].AddEvent(objID, e);
            }
        }

        public static void Remove<TEvent>(UIN comID, TEvent e)
        {
            IGCommand com;
            lock (ComLocker)
            {
                if (ComList.TryGetValue(comID, out com))
                {
                    com.RemoveEvent(e);
                }
            }
        }

        public static void Remove<TEvent>(UIN comID, TEvent e, UIN objID)
        {
            IGCommand com;
            lock (ComLocker)
            {
                if (ComList.TryGetValue(comID, out com))
                {
                    com.RemoveEvent(objID, e);
                }
            }
        }

        /// <summary>
        /// Removes every handler added for the module.
        /// </summary>
        public static void RemoveByModule(UIN dmid)
        {
            List<GModuleCommandItem> items;
            IGCommand com;
            lock (ComLocker)
            {
                if (!OnCommandList.TryGetValue(dmid, out items))
                {
                    return;
                }
                OnCommandList.Remove(dmid);
                foreach (GModuleCommandItem item in items)
                {
                    if (ComList.TryGetValue(item.CommandID, out com))
                    {
                        com.RemoveEvent(item.CommandEvent);
                    }
                }
            }
        }

        /// <summary>
        /// Drops one record of the handler e on the command from the module's list; true when
        /// there was one, and the command then detaches the handler.
        /// </summary>
        internal static bool RemoveModuleItem(UIN dmid, UIN comID, object e)
        {
            List<GModuleCommandItem> items;
            lock (ComLocker)
            {
                if (!OnCommandList.TryGetValue(dmid, out items))
                {
                    return false;
                }
                int i = items.FindIndex(item => item.CommandID == comID && Equals(item.CommandEvent, e));
                if (i < 0)
                {
                    return false;
                }
                items.RemoveAt(i);
                if (items.Count == 0)
                {
                    OnCommandList.Remove(dmid);
                }
                return true;
            }
        }

        /// <summary>
        /// Hands one received command to its template: reads the leading command id and calls
        /// Execute(client, data). False when no command is registered under that id.
        /// </summary>
        public static bool ExecuteCommand(IGConnection client, byte[] data)
        {
            IGCommand com;
            UIN comID;
            using (GBufferReader br = new GBufferReader(data))
            {
                comID = br.ReadUIN("command id");
            }
            lock (ComLocker)
            {
                if (!ComList.TryGetValue(comID, out com))
                {
                    return false;
                }
            }
            com.Execute(client, data);
            return true;
        }
    }
}
