/*
 * Defines a network command that asks for a table range by table name, with bounds, a local id and
 * a result code, and delivers it to subscribed handlers. Build serializes the fields after the
 * command id, and Decode must read them in exactly that order, TableName first after CommandToID.
 * Execute decodes incoming bytes only when onCommand has handlers, sets the connection and calls
 * them; on the server a failure is logged, elsewhere it is rethrown. The static AddEvent methods
 * first register one default instance in GCommands, and the per-module overloads keep
 * GCommands.OnCommandList and onCommand in step under GCommands.ComLocker.
 */
using System;
using System.Collections.Generic;

namespace GServer
{
    public struct ComGetTableRangeByName : IGCommand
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
        /// Name of the table being addressed; the fill methods and BuildToString replace null with
        /// an empty string.
        /// </summary>
        public string TableName;
        public Int32 StartRow;
        public Int32 StartColumn;
        public Int32 EndRow;
        public Int32 EndColumn;
        public TableRange TableRange;
        /// <summary>
        /// Carried only in the binary form (as a plain Int32); the field lists, the dictionary fill
        /// and the string form skip it.
        /// </summary>
        public GoogleDocsCommandResult Result;
        public UIN LocalId;
       
        /// <summary>
        /// A delegate held by value in the struct: adding a handler changes only this copy's field,
        /// not copies made earlier.
        /// </summary>
        private _ComGetTableRangeByNameEvent onCommand;

        //Команда для получения диапазона по имени

        public override string ToString()
        {
            return Commandname;
        }

        /// <summary>
        /// Slot order matches GetFieldNameList; slots 5 and 6 are null for TableRange and Result,
        /// which have no string form here.
        /// </summary>
        public string[] GetFieldValueList(string trueValue, string falseValue)
        {
            return new string[]
			{
				GConvert.ObjectToString(TableName, trueValue, falseValue),
				GConvert.ObjectToString(StartRow, trueValue, falseValue),
				GConvert.ObjectToString(StartColumn, trueValue, falseValue),
				GConvert.ObjectToString(EndRow, trueValue, falseValue),
				GConvert.ObjectToString(EndColumn, trueValue, falseValue),
				null,
				null,
				GConvert.ObjectToString(LocalId, trueValue, falseValue)
			};
        }

        public string[] GetFieldNameList()
        {
            return new string[]
			{
				"TableName",
				"StartRow",
				"StartColumn",
				"EndRow",
				"EndColumn",
				null,
				null,
				"LocalId"
			};
        }

        /// <summary>
        /// A filled command needs at least 8 entries; positions 0–4 and 7 are parsed, and 5 and 6
        /// are skipped.
        /// </summary>
        public IGCommand FillCommand(string[] fieldList)
        {
            if (fieldList.Length >= 8)
            {
                ComGetTableRangeByName com = default(ComGetTableRangeByName);
                com.TableName = GConvert.StringToObject<string>(fieldList[0]);
                com.StartRow = GConvert.StringToObject<Int32>(fieldList[1]);
                com.StartColumn = GConvert.StringToObject<Int32>(fieldList[2]);
                com.EndRow = GConvert.StringToObject<Int32>(fieldList[3]);
                com.EndColumn = GConvert.StringToObject<Int32>(fieldList[4]);
                com.LocalId = GConvert.StringToObject<UIN>(fieldList[7]);

                return com;
            }

            // With a short array the null fields of this instance get defaults, but the caller
            // gets back a new empty command, not this one.
            if (TableName == null)
            {
                TableName = "";
            }

            if (TableRange == null)
            {
                TableRange = new TableRange();
            }

            if (LocalId == null)
            {
                LocalId = UIN.EmptyUin;
            }

            return new ComGetTableRangeByName();
        }

        /// <summary>
        /// Each present key overwrites its field; absent keys keep the default, so a dictionary
        /// with only "tablename" yields that name and zero bounds.
        /// </summary>
        public IGCommand FillCommand(Dictionary<string, string> dic)
        {
            ComGetTableRangeByName com = default(ComGetTableRangeByName);
            if (dic.Count > 0)
            {
                // Keys are compared in lower case, for example "tablename", which is the same
                // spelling BuildToString writes.
                if (dic.ContainsKey("TableName".ToLower()))
                {
                    com.TableName = GConvert.StringToObject<string>(dic["TableName".ToLower()]);
                }
                if (dic.ContainsKey("StartRow".ToLower()))
                {
                    com.StartRow = GConvert.StringToObject<Int32>(dic["StartRow".ToLower()]);
                }
                if (dic.ContainsKey("StartColumn".ToLower()))
                {
                    com.StartColumn = GConvert.StringToObject<Int32>(dic["StartColumn".ToLower()]);
                }
                if (dic.ContainsKey("EndRow".ToLower()))
                {
                    com.EndRow = GConvert.StringToObject<Int32>(dic["EndRow".ToLower()]);
                }
                if (dic.ContainsKey("EndColumn".ToLower()))
                {
                    com.EndColumn = GConvert.StringToObject<Int32>(dic["EndColumn".ToLower()]);
                }
                if (dic.ContainsKey("LocalId".ToLower()))
                {
                    com.LocalId = GConvert.StringToObject<UIN>(dic["LocalId".ToLower()]);
                }
            }

            // After this step TableName, TableRange and LocalId are never null in the returned
            // command.
            if (com.TableName == null)
            {
                com.TableName = "";
            }

            if (com.TableRange == null)
            {
                com.TableRange = new TableRange();
            }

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
                return "ComGetTableRangeByName";
            }
        }

        /// <summary>
        /// Parsed from its fixed string on every access; it opens every Build output and is the key
        /// for registration in GCommands.
        /// </summary>
        public static UIN Commandid
        {
            get
            {
                return UIN.LoadFromString("C77B066EA8F52302");
            }
        }

        #region IGCommand Members

        public UIN CommandID
        {
            get { return Commandid; }
        }

        #region Command TO

        /// <summary>
        /// Carried in the binary form right after the command id; nothing else here reads or sets
        /// it.
        /// </summary>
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
                // Nothing is decoded while no handler is attached, so undecodable data goes
                // unnoticed in that case.
                if (onCommand != null)
                {
                    ComGetTableRangeByName com = Decode(data);
                    // Decode leaves the connection empty; it is filled here from the caller so
                    // handlers can reply on it.
                    com.cl = client;
                    onCommand(com);
                }
            }
            catch (Exception e)
            {
                // GCommands.IsServer decides between logging the message and swallowing the error,
                // or rethrowing with the original stack.
                if (GCommands.IsServer == true)
                {
                    GError.AddError("ComGetTableRangeByName.Execute " + e.Message);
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
                    // Commands of another type are ignored without error.
                    if (com is ComGetTableRangeByName)
                    {
                        onCommand((ComGetTableRangeByName)com);
                    }
                }
            }
            catch (Exception e)
            {
                if (GCommands.IsServer == true)
                {
                    GError.AddError("ComGetTableRangeByName.Execute(IGCommand) " + e.Message);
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
        /// Adds the default instance and name to GCommands only when the id is not yet in ComList,
        /// so repeated AddEvent calls register once.
        /// </summary>
        private static void addCommand()
        {
            if (GCommands.ComList.ContainsKey(Commandid) == false)
            {
                GCommands.AddCommand(Commandid, new ComGetTableRangeByName());
                GCommands.AddCommandName(Commandid, "ComGetTableRangeByName");
            }
        }

        /// <summary>
        /// Добавить событие на команду
        /// </summary>
        /// <param name="comEvent"></param>
        /// <param name="ObjID"></param>
        public static void AddEvent(_ComGetTableRangeByNameEvent comEvent, UIN objID)
        {
            addCommand();
            // Registration comes before the handler is added, so GCommands already holds an
            // instance for this id.
            GCommands.Add<ComGetTableRangeByName, _ComGetTableRangeByNameEvent>(Commandid, comEvent, objID);
        }

        /// <summary>
        /// Добавить событие на команду
        /// </summary>
        /// <param name="comEvent"></param>
        public static void AddEvent(_ComGetTableRangeByNameEvent comEvent)
        {
            addCommand();
            GCommands.Add<_ComGetTableRangeByNameEvent>(Commandid, comEvent);
        }

        /// <summary>
        /// Удалить событие для команды
        /// </summary>
        /// <param name="comEvent"></param>
        /// <param name="ObjID"></param>
        public static void RemoveEvent(_ComGetTableRangeByNameEvent comEvent, UIN objID)
        {
            // Removal does not register the command, so it does nothing to ComList.
            GCommands.Remove<_ComGetTableRangeByNameEvent>(Commandid, comEvent, objID);
        }

        /// <summary>
        /// Удалить событие для команды
        /// </summary>
        /// <param name="comEvent"></param>
        public static void RemoveEvent(_ComGetTableRangeByNameEvent comEvent)
        {
            GCommands.Remove<_ComGetTableRangeByNameEvent>(Commandid, comEvent);
        }

        /// <summary>
        /// Добавить событие на команду
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="e"></param>
        public void AddEvent<T>(T e)
        {
            if (e is _ComGetTableRangeByNameEvent)
            {
                // The handler is cast through object because a generic T has no direct conversion
                // to the delegate type; handlers of other types are ignored.
                onCommand += (_ComGetTableRangeByNameEvent)(object)e;
            }
        }

        /// <summary>
        /// Удалить событие
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="e"></param>
        public void RemoveEvent<T>(T e)
        {
            if (e is _ComGetTableRangeByNameEvent)
            {
                onCommand -= (_ComGetTableRangeByNameEvent)(object)e;
            }
        }

        public void RemoveModuleEvents(UIN dmid)
        {
            GCommands.RemoveByModule(dmid);
        }

        public void AddEvent<T>(UIN dmid, T e)
        {
            if (e is _ComGetTableRangeByNameEvent)
            {
                // The module record and the delegate subscription are both updated inside the
                // lock; the list for a module id is created on first use.
                lock (GCommands.ComLocker)
                {
                    if (GCommands.OnCommandList.ContainsKey(dmid) == false)
                    {
                        GCommands.OnCommandList.Add(dmid, new List<GModuleCommandItem>());
                    }
                    GCommands.OnCommandList[dmid].Add(new GModuleCommandItem() { CommandID = CommandID, CommandEvent = e });
                    onCommand += (_ComGetTableRangeByNameEvent)(object)e;
                }
            }
        }

        public void RemoveEvent<T>(UIN dmid, T e)
        {
         _ComGetTableRangeByNameEvent e1 = e as _ComGetTableRangeByNameEvent;
         // The handler is unsubscribed only if RemoveModuleItem reports that it removed the
         // module's record.
         lock (GCommands.ComLocker) if (e1 != null && GCommands.RemoveModuleItem(dmid, CommandID, e)) onCommand -= e1;
        }
		
		/// <summary>
		/// Layout: command id, CommandToID, TableName, four bounds, TableRange block, Result,
		/// LocalId; Decode reads exactly this sequence.
		/// </summary>
		public byte[] Build()
		{
			byte[] retVal;
			using (GBufferWriter pw = new GBufferWriter())
			{
				pw.Write(CommandID);
				pw.WriteOptimized(CommandToID);
				pw.WriteOptimized(TableName);
				pw.WriteOptimized(StartRow);
				pw.WriteOptimized(StartColumn);
				pw.WriteOptimized(EndRow);
				pw.WriteOptimized(EndColumn);
				// A null TableRange is sent as the empty UIN in place of a class id, with no body
				// after it.
				if (TableRange == null)
				{
					pw.Write(UIN.EmptyUin);
				}
				else
				{
					pw.Write(TableRange.ClassID);
					((IGSerialize)TableRange).Serialize(pw);
				}
				// Fixed-width Int32, paired with ReadInt32 in Decode; changing it to an optimized
				// write would shift every later field.
				pw.Write((Int32)Result);
				pw.WriteOptimized(LocalId);
				retVal = pw.ToArray();
			}
			return retVal;
		}
		
		/// <summary>
		/// Any protocol other than Binary yields null instead of bytes.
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
		/// Writes lowercase keys in the form FillCommand(Dictionary) reads, with every value
		/// quoted; TableRange and Result are left out.
		/// </summary>
		public string BuildToString()
		{
			if (TableName == null)
			{
				TableName = "";
			}
			if (TableRange == null)
			{
				TableRange = new TableRange();
			}
			if (LocalId == null)
			{
				LocalId = UIN.EmptyUin;
			}
			
			string strVal = "{";
			// Only double quotes are escaped, so a table name a"b is written as
			// "tablename":"a\"b".
			strVal += "\"tablename\":\"" + TableName.Replace("\"", "\\\"") + "\"" ;
			strVal += ",\"startrow\":\"" + StartRow.ToString().Replace("\"", "\\\"") + "\"" ;
			strVal += ",\"startcolumn\":\"" + StartColumn.ToString().Replace("\"", "\\\"") + "\"" ;
			strVal += ",\"endrow\":\"" + EndRow.ToString().Replace("\"", "\\\"") + "\"" ;
			strVal += ",\"endcolumn\":\"" + EndColumn.ToString().Replace("\"", "\\\"") + "\"" ;
			strVal += ",\"localid\":\"" + LocalId.ToString().Replace("\"", "\\\"") + "\"" ;
			
			
			strVal += "}";
			return strVal;
		}

		public static ComGetTableRangeByName Decode(byte[] data)
		{
			using (GBufferReader pr = new GBufferReader(data))
			{
				// The command id at the front is read and dropped; the caller has already picked
				// this type by it.
				pr.ReadUIN("Command = ComGetTableRangeByName.Pusto");
				ComGetTableRangeByName obj = default(ComGetTableRangeByName);
				obj.cl = null;
				obj.CommandToID = pr.ReadOptimizedUIN("Command = ComGetTableRangeByName.CommandToID");
				// TableName is read immediately after CommandToID, matching its position in Build.
				obj.TableName = pr.ReadOptimizedString("Command = ComGetTableRangeByName.TableName");
				obj.StartRow = pr.ReadOptimizedInt32("Command = ComGetTableRangeByName.StartRow");
				obj.StartColumn = pr.ReadOptimizedInt32("Command = ComGetTableRangeByName.StartColumn");
				obj.EndRow = pr.ReadOptimizedInt32("Command = ComGetTableRangeByName.EndRow");
				obj.EndColumn = pr.ReadOptimizedInt32("Command = ComGetTableRangeByName.EndColumn");
				// GObjectManager.Deserialize reads the TableRange block from this point in the
				// buffer, and its result is cast to TableRange.
				obj.TableRange = (TableRange)GObjectManager.Deserialize(pr);
				obj.Result = (GoogleDocsCommandResult)pr.ReadInt32();
				obj.LocalId = pr.ReadOptimizedUIN("Command = ComGetTableRangeByName.LocalId");
				return obj;
			}
		}

		#endregion
    }
}
