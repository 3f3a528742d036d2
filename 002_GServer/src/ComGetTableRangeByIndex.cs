/*
 * Defines a network command that carries a table range request addressed by table index, along
 * with a local id and a result code, and hands it to subscribed handlers. Build writes the fields
 * into a binary buffer after the command id, and Decode reads them back in exactly that order, so
 * the two must always change together. Incoming bytes reach Execute, which decodes only when a
 * handler is attached, attaches the connection and invokes onCommand. The static AddEvent methods
 * first register one default instance in GCommands, while the per-module overloads also record
 * each handler under GCommands.ComLocker. FillCommand and BuildToString map the same fields to
 * string arrays, lowercase-keyed dictionaries and a JSON-like text.
 */
using System;
using System.Collections.Generic;

namespace GServer
{
    public struct ComGetTableRangeByIndex : IGCommand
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
        /// The four bounds are stored and sent exactly as given; nothing in this struct checks that
        /// a start value is not greater than its end value.
        /// </summary>
        public Int32 StartRow;
        public Int32 StartColumn;
        public Int32 EndRow;
        public Int32 EndColumn;
        public TableRange TableRange;
        public Int32 TableIndex;
        /// <summary>
        /// Result goes into the binary form as a plain Int32 and comes back by a cast, but it is
        /// left out of the field lists, the dictionary fill and the string form.
        /// </summary>
        public GoogleDocsCommandResult Result;
        public UIN LocalId;
       
        /// <summary>
        /// Each struct value holds its own delegate reference, so handlers added to one copy are
        /// not seen by copies taken before the addition.
        /// </summary>
        private _ComGetTableRangeByIndexEvent onCommand;

        //Команда для получения диапазона по индексу таблицы

        public override string ToString()
        {
            return Commandname;
        }

        /// <summary>
        /// The eight slots line up one-to-one with GetFieldNameList; the null entries sit in the
        /// positions of TableRange (4) and Result (6), which have no string form.
        /// </summary>
        public string[] GetFieldValueList(string trueValue, string falseValue)
        {
            return new string[]
			{
				GConvert.ObjectToString(StartRow, trueValue, falseValue),
				GConvert.ObjectToString(StartColumn, trueValue, falseValue),
				GConvert.ObjectToString(EndRow, trueValue, falseValue),
				GConvert.ObjectToString(EndColumn, trueValue, falseValue),
				null,
				GConvert.ObjectToString(TableIndex, trueValue, falseValue),
				null,
				GConvert.ObjectToString(LocalId, trueValue, falseValue)
			};
        }

        public string[] GetFieldNameList()
        {
            return new string[]
			{
				"StartRow",
				"StartColumn",
				"EndRow",
				"EndColumn",
				null,
				"TableIndex",
				null,
				"LocalId"
			};
        }

        /// <summary>
        /// Reads positions 0–3, 5 and 7 of the same layout as GetFieldNameList, so an array of at
        /// least 8 entries is needed to get a filled command.
        /// </summary>
        public IGCommand FillCommand(string[] fieldList)
        {
            if (fieldList.Length >= 8)
            {
                ComGetTableRangeByIndex com = default(ComGetTableRangeByIndex);
                com.StartRow = GConvert.StringToObject<Int32>(fieldList[0]);
                com.StartColumn = GConvert.StringToObject<Int32>(fieldList[1]);
                com.EndRow = GConvert.StringToObject<Int32>(fieldList[2]);
                com.EndColumn = GConvert.StringToObject<Int32>(fieldList[3]);
                com.TableIndex = GConvert.StringToObject<Int32>(fieldList[5]);
                com.LocalId = GConvert.StringToObject<UIN>(fieldList[7]);

                return com;
            }

            // With fewer than 8 entries the defaults are applied to this instance, and the caller
            // receives a fresh empty command rather than a partial one.
            if (TableRange == null)
            {
                TableRange = new TableRange();
            }

            if (LocalId == null)
            {
                LocalId = UIN.EmptyUin;
            }

            return new ComGetTableRangeByIndex();
        }

        /// <summary>
        /// Missing keys leave fields at their defaults (0 for the integers), so an empty dictionary
        /// yields a zeroed command with a new TableRange and an empty LocalId.
        /// </summary>
        public IGCommand FillCommand(Dictionary<string, string> dic)
        {
            ComGetTableRangeByIndex com = default(ComGetTableRangeByIndex);
            if (dic.Count > 0)
            {
                // Keys are looked up in lower case, for example "startrow", which matches the key
                // names written by BuildToString.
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
                if (dic.ContainsKey("TableIndex".ToLower()))
                {
                    com.TableIndex = GConvert.StringToObject<Int32>(dic["TableIndex".ToLower()]);
                }
                if (dic.ContainsKey("LocalId".ToLower()))
                {
                    com.LocalId = GConvert.StringToObject<UIN>(dic["LocalId".ToLower()]);
                }
            }

            // A command built this way never carries a null TableRange or LocalId, unlike one made
            // with default().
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
                return "ComGetTableRangeByIndex";
            }
        }

        /// <summary>
        /// The id is parsed from its fixed string on every access; it is the first value Build
        /// writes and the key under which addCommand registers this type.
        /// </summary>
        public static UIN Commandid
        {
            get
            {
                return UIN.LoadFromString("A77AFD714FF94901");
            }
        }

        #region IGCommand Members

        public UIN CommandID
        {
            get { return Commandid; }
        }

        #region Command TO

        /// <summary>
        /// Written right after the command id in Build and restored by Decode; no other code here
        /// sets it.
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
                // With no handler attached, the data is not decoded at all and the call does
                // nothing.
                if (onCommand != null)
                {
                    ComGetTableRangeByIndex com = Decode(data);
                    // Decode always leaves the connection null, so it has to be set here before
                    // handlers see the command.
                    com.cl = client;
                    onCommand(com);
                }
            }
            catch (Exception e)
            {
                // On the server a failure in decoding or in a handler is only logged by message
                // and swallowed; otherwise the exception is rethrown with its original stack.
                if (GCommands.IsServer == true)
                {
                    GError.AddError("ComGetTableRangeByIndex.Execute " + e.Message);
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
                    // A command of any other type is ignored silently, without raising an error.
                    if (com is ComGetTableRangeByIndex)
                    {
                        onCommand((ComGetTableRangeByIndex)com);
                    }
                }
            }
            catch (Exception e)
            {
                if (GCommands.IsServer == true)
                {
                    GError.AddError("ComGetTableRangeByIndex.Execute(IGCommand) " + e.Message);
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
        /// Registers one default instance and its name in GCommands the first time any static
        /// AddEvent runs; later calls find the id and skip both steps.
        /// </summary>
        private static void addCommand()
        {
            if (GCommands.ComList.ContainsKey(Commandid) == false)
            {
                GCommands.AddCommand(Commandid, new ComGetTableRangeByIndex());
                GCommands.AddCommandName(Commandid, "ComGetTableRangeByIndex");
            }
        }

        /// <summary>
        /// Добавить событие на команду
        /// </summary>
        /// <param name="comEvent"></param>
        /// <param name="ObjID"></param>
        public static void AddEvent(_ComGetTableRangeByIndexEvent comEvent, UIN objID)
        {
            addCommand();
            // addCommand has to run first so that GCommands holds an instance for this id before
            // the handler is attached to it.
            GCommands.Add<ComGetTableRangeByIndex, _ComGetTableRangeByIndexEvent>(Commandid, comEvent, objID);
        }

        /// <summary>
        /// Добавить событие на команду
        /// </summary>
        /// <param name="comEvent"></param>
        public static void AddEvent(_ComGetTableRangeByIndexEvent comEvent)
        {
            addCommand();
            GCommands.Add<_ComGetTableRangeByIndexEvent>(Commandid, comEvent);
        }

        /// <summary>
        /// Удалить событие для команды
        /// </summary>
        /// <param name="comEvent"></param>
        /// <param name="ObjID"></param>
        public static void RemoveEvent(_ComGetTableRangeByIndexEvent comEvent, UIN objID)
        {
            // Unlike AddEvent, removal does not register the command first.
            GCommands.Remove<_ComGetTableRangeByIndexEvent>(Commandid, comEvent, objID);
        }

        /// <summary>
        /// Удалить событие для команды
        /// </summary>
        /// <param name="comEvent"></param>
        public static void RemoveEvent(_ComGetTableRangeByIndexEvent comEvent)
        {
            GCommands.Remove<_ComGetTableRangeByIndexEvent>(Commandid, comEvent);
        }

        /// <summary>
        /// Добавить событие на команду
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="e"></param>
        public void AddEvent<T>(T e)
        {
            if (e is _ComGetTableRangeByIndexEvent)
            {
                // A generic T cannot be cast straight to a delegate type, so the value is cast
                // through object; any other handler type is ignored.
                onCommand += (_ComGetTableRangeByIndexEvent)(object)e;
            }
        }

        /// <summary>
        /// Удалить событие
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="e"></param>
        public void RemoveEvent<T>(T e)
        {
            if (e is _ComGetTableRangeByIndexEvent)
            {
                onCommand -= (_ComGetTableRangeByIndexEvent)(object)e;
            }
        }

        public void RemoveModuleEvents(UIN dmid)
        {
            GCommands.RemoveByModule(dmid);
        }

        public void AddEvent<T>(UIN dmid, T e)
        {
            if (e is _ComGetTableRangeByIndexEvent)
            {
                // Recording the handler in OnCommandList and adding it to onCommand both happen
                // under the same lock, so the module list and the subscription change together.
                lock (GCommands.ComLocker)
                {
                    if (GCommands.OnCommandList.ContainsKey(dmid) == false)
                    {
                        GCommands.OnCommandList.Add(dmid, new List<GModuleCommandItem>());
                    }
                    GCommands.OnCommandList[dmid].Add(new GModuleCommandItem() { CommandID = CommandID, CommandEvent = e });
                    onCommand += (_ComGetTableRangeByIndexEvent)(object)e;
                }
            }
        }

        public void RemoveEvent<T>(UIN dmid, T e)
        {
         _ComGetTableRangeByIndexEvent e1 = e as _ComGetTableRangeByIndexEvent;
         // The handler is detached only when RemoveModuleItem reports true, so a handler not
         // recorded for this module id stays attached.
         lock (GCommands.ComLocker) if (e1 != null && GCommands.RemoveModuleItem(dmid, CommandID, e)) onCommand -= e1;
        }
		
		/// <summary>
		/// Binary layout: command id, CommandToID, the four bounds, the TableRange block,
		/// TableIndex, Result, LocalId; Decode relies on this exact order.
		/// </summary>
		public byte[] Build()
		{
			byte[] retVal;
			using (GBufferWriter pw = new GBufferWriter())
			{
				pw.Write(CommandID);
				pw.WriteOptimized(CommandToID);
				pw.WriteOptimized(StartRow);
				pw.WriteOptimized(StartColumn);
				pw.WriteOptimized(EndRow);
				pw.WriteOptimized(EndColumn);
				// A null TableRange is written as the empty UIN where a class id would otherwise
				// go, followed by no serialized body.
				if (TableRange == null)
				{
					pw.Write(UIN.EmptyUin);
				}
				else
				{
					pw.Write(TableRange.ClassID);
					((IGSerialize)TableRange).Serialize(pw);
				}
				pw.WriteOptimized(TableIndex);
				// Result is written at a fixed Int32 width, not optimized, to match pr.ReadInt32
				// in Decode.
				pw.Write((Int32)Result);
				pw.WriteOptimized(LocalId);
				retVal = pw.ToArray();
			}
			return retVal;
		}
		
		/// <summary>
		/// Only the Binary protocol produces bytes; every other protocol type returns null, so
		/// callers must check the result.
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
		/// Produces a flat object whose keys match the lowercase dictionary keys, with every value
		/// quoted as a string; TableRange and Result are not included.
		/// </summary>
		public string BuildToString()
		{
			if (TableRange == null)
			{
				TableRange = new TableRange();
			}
			if (LocalId == null)
			{
				LocalId = UIN.EmptyUin;
			}
			
			string strVal = "{";
			// For StartRow 1, StartColumn 2, EndRow 3, EndColumn 4 and TableIndex 0, the text
			// begins
			// {"startrow":"1","startcolumn":"2","endrow":"3","endcolumn":"4","tableindex":"0",
			// then localid as given by LocalId.ToString().
			strVal += "\"startrow\":\"" + StartRow.ToString().Replace("\"", "\\\"") + "\"" ;
			strVal += ",\"startcolumn\":\"" + StartColumn.ToString().Replace("\"", "\\\"") + "\"" ;
			strVal += ",\"endrow\":\"" + EndRow.ToString().Replace("\"", "\\\"") + "\"" ;
			strVal += ",\"endcolumn\":\"" + EndColumn.ToString().Replace("\"", "\\\"") + "\"" ;
			strVal += ",\"tableindex\":\"" + TableIndex.ToString().Replace("\"", "\\\"") + "\"" ;
			strVal += ",\"localid\":\"" + LocalId.ToString().Replace("\"", "\\\"") + "\"" ;
			
			
			strVal += "}";
			return strVal;
		}

		public static ComGetTableRangeByIndex Decode(byte[] data)
		{
			using (GBufferReader pr = new GBufferReader(data))
			{
				// The leading command id is consumed only to move the reader past it; its value is
				// discarded.
				pr.ReadUIN("Command = ComGetTableRangeByIndex.Pusto");
				ComGetTableRangeByIndex obj = default(ComGetTableRangeByIndex);
				obj.cl = null;
				obj.CommandToID = pr.ReadOptimizedUIN("Command = ComGetTableRangeByIndex.CommandToID");
				obj.StartRow = pr.ReadOptimizedInt32("Command = ComGetTableRangeByIndex.StartRow");
				obj.StartColumn = pr.ReadOptimizedInt32("Command = ComGetTableRangeByIndex.StartColumn");
				obj.EndRow = pr.ReadOptimizedInt32("Command = ComGetTableRangeByIndex.EndRow");
				obj.EndColumn = pr.ReadOptimizedInt32("Command = ComGetTableRangeByIndex.EndColumn");
				// GObjectManager.Deserialize consumes the TableRange block that Build wrote at
				// this point, and its result is cast to TableRange.
				obj.TableRange = (TableRange)GObjectManager.Deserialize(pr);
				obj.TableIndex = pr.ReadOptimizedInt32("Command = ComGetTableRangeByIndex.TableIndex");
				obj.Result = (GoogleDocsCommandResult)pr.ReadInt32();
				obj.LocalId = pr.ReadOptimizedUIN("Command = ComGetTableRangeByIndex.LocalId");
				return obj;
			}
		}

		#endregion
    }
}
