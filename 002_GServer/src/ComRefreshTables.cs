/*
 * Defines a network command that carries a boolean result and a local id for refreshing tables,
 * and routes it to subscribed handlers. Build writes the command id, CommandToID, Result and
 * LocalId in that order, and Decode reads them back the same way. Execute decodes bytes only when
 * onCommand has handlers, attaches the connection and calls them. The static AddEvent methods
 * register a default instance in GCommands before subscribing, and the per-module overloads keep
 * OnCommandList and onCommand in step under GCommands.ComLocker.
 */
using System;
using System.Collections.Generic;

namespace GServer
{
    public struct ComRefreshTables : IGCommand
    {
        //Данные
        private IGConnection cl;
        public IGConnection Client
        {
          get 
            {
                return cl;
            }
          set
            {
                cl = value;
            }
        }
        /// <summary>
        /// Unlike the range commands, Result here is a plain bool and is included in the field
        /// lists, the dictionary fill and the string form.
        /// </summary>
        public bool Result;
        public UIN LocalId;
       
        /// <summary>
        /// Each struct value keeps its own delegate field, so subscriptions made on one copy do not
        /// reach copies taken earlier.
        /// </summary>
        private _ComRefreshTablesEvent onCommand;

        //Команда для обновления таблиц

        public override string ToString()
        {
            return Commandname;
        }

        /// <summary>
        /// Two slots in the same order as GetFieldNameList: Result at 0 and LocalId at 1; trueValue
        /// and falseValue are passed on to GConvert.ObjectToString.
        /// </summary>
        public string[] GetFieldValueList(string trueValue, string falseValue)
        {
            return new string[]
			{
				GConvert.ObjectToString(Result, trueValue, falseValue),
				GConvert.ObjectToString(LocalId, trueValue, falseValue)
			};
        }

        public string[] GetFieldNameList()
        {
            return new string[]
			{
				"Result",
				"LocalId"
			};
        }

        /// <summary>
        /// At least 2 entries are needed; a shorter array gives back a new empty command after
        /// defaulting this instance's LocalId.
        /// </summary>
        public IGCommand FillCommand(string[] fieldList)
        {
            if (fieldList.Length >= 2)
            {
                ComRefreshTables com = default(ComRefreshTables);
                com.Result = GConvert.StringToObject<bool>(fieldList[0]);
                com.LocalId = GConvert.StringToObject<UIN>(fieldList[1]);

                return com;
            }

            if (LocalId == null)
            {
                LocalId = UIN.EmptyUin;
            }

            return new ComRefreshTables();
        }

        /// <summary>
        /// An empty dictionary gives Result false and LocalId empty; keys are matched in lower
        /// case, for example "result" and "localid".
        /// </summary>
        public IGCommand FillCommand(Dictionary<string, string> dic)
        {
            ComRefreshTables com = default(ComRefreshTables);
            if (dic.Count > 0)
            {
                if (dic.ContainsKey("Result".ToLower()))
                {
                    com.Result = GConvert.StringToObject<bool>(dic["Result".ToLower()]);
                }
                if (dic.ContainsKey("LocalId".ToLower()))
                {
                    com.LocalId = GConvert.StringToObject<UIN>(dic["LocalId".ToLower()]);
                }
            }

            // LocalId is made non-null so BuildToString and Build always have an id to write.
            if (com.LocalId == null)
            {
                com.LocalId = UIN.EmptyUin;
            }

            return com;
        }

        public static string Commandname
        {
            get
            {
                return "ComRefreshTables";
            }
        }

        /// <summary>
        /// Parsed from its fixed string on every access; it opens every Build output and keys the
        /// registration in GCommands.
        /// </summary>
        public static UIN Commandid
        {
            get
            {
                return UIN.LoadFromString("F75E46F1F98FD503");
            }
        }

        #region IGCommand Members

        public UIN CommandID
        {
            get { return Commandid; }
        }

        #region Command TO

        public UIN CommandToID { get; set; }

        #endregion

        public string CommandName
        {
            get { return Commandname; }
        }

        /// <summary>
        /// Вызов команды общего списка команд
        /// </summary>
        /// <param name="client"></param>
        /// <param name="data"></param>
        public void Execute(IGConnection client, byte[] data)
        {
            try
            {
                // The data is not decoded when no handler is attached.
                if (onCommand != null)
                {
                    ComRefreshTables com = Decode(data);
                    // Decode always leaves the connection null, so it is set here before the
                    // handlers run.
                    com.cl = client;
                    onCommand(com);
                }
            }
            catch (Exception e)
            {
                // On the server the failure is logged and swallowed; otherwise it is rethrown with
                // its stack intact.
                if (GCommands.IsServer == true)
                {
                    GError.AddError("ComRefreshTables.Execute " + e.Message);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Вызов команды по Command
        /// </summary>
        /// <param name="com"></param>
        public void Execute(IGCommand com)
        {
            try
            {
                if (onCommand != null)
                {
                    // Commands of other types are ignored silently.
                    if (com is ComRefreshTables)
                    {
                        onCommand((ComRefreshTables)com);
                    }
                }
            }
            catch (Exception e)
            {
                if (GCommands.IsServer == true)
                {
                    GError.AddError("ComRefreshTables.Execute(IGCommand) " + e.Message);
                }
                else
                {
                    throw;
                }
            }
        }

        public void ClearEvents()
        {
            onCommand = null;
        }

        /// <summary>
        /// Registers a default instance and the name once per id; later calls find the id in
        /// ComList and skip.
        /// </summary>
        private static void addCommand()
        {
            if (GCommands.ComList.ContainsKey(Commandid) == false)
            {
                GCommands.AddCommand(Commandid, new ComRefreshTables());
                GCommands.AddCommandName(Commandid, "ComRefreshTables");
            }
        }

        /// <summary>
        /// Добавить событие на команду
        /// </summary>
        /// <param name="comEvent"></param>
        /// <param name="ObjID"></param>
        public static void AddEvent(_ComRefreshTablesEvent comEvent, UIN objID)
        {
            addCommand();
            // addCommand runs first so the registry has an instance for this id before the handler
            // is added.
            GCommands.Add<ComRefreshTables, _ComRefreshTablesEvent>(Commandid, comEvent, objID);
        }

        /// <summary>
        /// Добавить событие на команду
        /// </summary>
        /// <param name="comEvent"></param>
        public static void AddEvent(_ComRefreshTablesEvent comEvent)
        {
            addCommand();
            GCommands.Add<_ComRefreshTablesEvent>(Commandid, comEvent);
        }

        /// <summary>
        /// Удалить событие для команды
        /// </summary>
        /// <param name="comEvent"></param>
        /// <param name="ObjID"></param>
        public static void RemoveEvent(_ComRefreshTablesEvent comEvent, UIN objID)
        {
            GCommands.Remove<_ComRefreshTablesEvent>(Commandid, comEvent, objID);
        }

        /// <summary>
        /// Удалить событие для команды
        /// </summary>
        /// <param name="comEvent"></param>
        public static void RemoveEvent(_ComRefreshTablesEvent comEvent)
        {
            GCommands.Remove<_ComRefreshTablesEvent>(Commandid, comEvent);
        }

        /// <summary>
        /// Добавить событие на команду
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="e"></param>
        public void AddEvent<T>(T e)
        {
            if (e is _ComRefreshTablesEvent)
            {
                // The cast goes through object because a generic T cannot be converted straight to
                // the delegate type.
                onCommand += (_ComRefreshTablesEvent)(object)e;
            }
        }

        /// <summary>
        /// Удалить событие
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="e"></param>
        public void RemoveEvent<T>(T e)
        {
            if (e is _ComRefreshTablesEvent)
            {
                onCommand -= (_ComRefreshTablesEvent)(object)e;
            }
        }

        public void RemoveModuleEvents(UIN dmid)
        {
            GCommands.RemoveByModule(dmid);
        }

        public void AddEvent<T>(UIN dmid, T e)
        {
            if (e is _ComRefreshTablesEvent)
            {
                // Both the module record and the subscription change under the same lock; the
                // module's list is created on first use.
                lock (GCommands.ComLocker)
                {
                    if (GCommands.OnCommandList.ContainsKey(dmid) == false)
                    {
                        GCommands.OnCommandList.Add(dmid, new List<GModuleCommandItem>());
                    }
                    GCommands.OnCommandList[dmid].Add(new GModuleCommandItem() { CommandID = CommandID, CommandEvent = e });
                    onCommand += (_ComRefreshTablesEvent)(object)e;
                }
            }
        }

        public void RemoveEvent<T>(UIN dmid, T e)
        {
         _ComRefreshTablesEvent e1 = e as _ComRefreshTablesEvent;
         // The handler is detached only when RemoveModuleItem reports true for this module and
         // command.
         lock (GCommands.ComLocker) if (e1 != null && GCommands.RemoveModuleItem(dmid, CommandID, e)) onCommand -= e1;
        }
		
		public byte[] Build()
		{
			byte[] retVal;
			using (GBufferWriter pw = new GBufferWriter())
			{
				// Layout is command id, CommandToID, Result, LocalId; Decode must read in this
				// order.
				pw.Write(CommandID);
				pw.WriteOptimized(CommandToID);
				pw.WriteOptimized(Result);
				pw.WriteOptimized(LocalId);
				retVal = pw.ToArray();
			}
			return retVal;
		}
		
		/// <summary>
		/// Only Binary produces bytes; other protocol types return null.
		/// </summary>
		public byte[] Build(GProtocolType pType)
		{
			if(pType == GProtocolType.Binary)
			{
				return Build();
			}
			else
			{
				return null;
			}
		}
		
		/// <summary>
		/// Keys are the lowercase names read by FillCommand(Dictionary); with Result true the text
		/// starts {"result":"True", since bool.ToString gives "True" or "False".
		/// </summary>
		public string BuildToString()
		{
			if (LocalId == null)
			{
				LocalId = UIN.EmptyUin;
			}
			
			string strVal = "{";
			strVal += "\"result\":\"" + Result.ToString().Replace("\"", "\\\"") + "\"" ;
			strVal += ",\"localid\":\"" + LocalId.ToString().Replace("\"", "\\\"") + "\"" ;
			
			
			strVal += "}";
			return strVal;
		}

		public static ComRefreshTables Decode(byte[] data)
		{
			using (GBufferReader pr = new GBufferReader(data))
			{
				// The leading command id is read only to skip it.
				pr.ReadUIN("Command = ComRefreshTables.Pusto");
				ComRefreshTables obj = default(ComRefreshTables);
				obj.cl = null;
				obj.CommandToID = pr.ReadOptimizedUIN("Command = ComRefreshTables.CommandToID");
				// Result is read with the optimized boolean reader to match the WriteOptimized
				// call in Build.
				obj.Result = pr.ReadOptimizedBoolean("Command = ComRefreshTables.Result");
				obj.LocalId = pr.ReadOptimizedUIN("Command = ComRefreshTables.LocalId");
				return obj;
			}
		}

		#endregion
    }
}
