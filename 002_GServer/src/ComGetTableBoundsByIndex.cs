/*
 * Defines a network command that carries a table index, row and column counts, a
 * GoogleDocsCommandResult and a local id. It converts that data between three forms: a binary
 * buffer (Build and Decode), positional or keyed string lists (GetFieldValueList, GetFieldNameList
 * and the two FillCommand overloads), and a flat JSON-like string (BuildToString). Handlers are
 * attached in one of two ways. The static AddEvent first registers a default instance under the
 * fixed command id and then hands the handler to GCommands; the instance AddEvent<T> attaches it
 * to the private onCommand delegate. Incoming bytes reach Execute, which decodes them only when a
 * handler is attached and then calls that handler. Result travels only in the binary form.
 */
using System;
using System.Collections.Generic;

namespace GServer
{
    public struct ComGetTableBoundsByIndex : IGCommand
    {
        /// <summary>
        /// Connection the command came from. Decode leaves it null, and Execute sets it on the
        /// decoded copy before any handler runs; the Client property reads and writes it.
        /// </summary>
        IGConnection cl;

        /// <summary>
        /// Handlers belong to this struct value alone. A copy taken before AddEvent&lt;T&gt; does
        /// not see later handlers, and values made by Decode or FillCommand start with none.
        /// </summary>
        _ComGetTableBoundsByIndexEvent onCommand;

        public int TableIndex;//$GET$/GET$ //$GECOUNT$  /$CET$

        public int Rows;//$GET$/GET$ //$GECOUNT$  /$CET$

        public int Columns;//$GET$/GET$ //$GECOUNT$  /$CET$

        /// <summary>
        /// Only Build and Decode carry Result. The field lists, both FillCommand overloads and
        /// BuildToString leave it out, so outside the binary path it keeps its default value.
        /// </summary>
        public GoogleDocsCommandResult Result;//$GET$/GET$ //$GECOUNT$  /$CET$

        public UIN LocalId;//$GET$/GET$ //$GECOUNT$  /$CET$

        /// <summary>
        /// Имя команды ComGetTableBoundsByIndex
        /// </summary>
        public static string Commandname
        {
            get
            {
                return "ComGetTableBoundsByIndex";
            }
        }

        /// <summary>
        /// Parsed from the same fixed string on every access. Build writes it first, and addCommand
        /// uses it as the key in GCommands.
        /// </summary>
        public static UIN Commandid
        {
            get
            {
                return UIN.LoadFromString("C77B06CE757FC203");
            }
        }

        public UIN CommandID//$GET$ $CET$
        {
            get { return Commandid; }
        }
        public UIN CommandToID { get; set; }//$GET$/SET$ //$GECOUNT$ /$CET$
        public string CommandName//$GET$ $CET$
        {
            get { return Commandname; }
        }

        public IGConnection Client//$GET$/SET$ //$GECOUNT$  /$CET$
        {
            get { return cl; }
            set { cl = value; }
        }

        public override string ToString()
        {
            return Commandname;
        }

        /// <summary>
        /// Slots match GetFieldNameList by position: 0 TableIndex, 1 Rows, 2 Columns, 4 LocalId.
        /// Slot 3 stays null in both lists.
        /// </summary>
        public string[] GetFieldValueList(string trueValue, string falseValue)//$GFLIST1$  /$CFLIST1$
        {
            string[] ret = new string[5];
            ret[0] = GConvert.ObjectToString(TableIndex, trueValue, falseValue);
            ret[1] = GConvert.ObjectToString(Rows, trueValue, falseValue);
            ret[2] = GConvert.ObjectToString(Columns, trueValue, falseValue);
            ret[4] = GConvert.ObjectToString(LocalId, trueValue, falseValue);
            return ret;
        }

        public string[] GetFieldNameList()//$GFLIST$  /$CFLIST$
        {
            string[] ret = new string[5];
            ret[0] = "TableIndex";
            ret[1] = "Rows";
            ret[2] = "Columns";
            ret[4] = "LocalId";
            return ret;
        }

        public IGCommand FillCommand(string[] fieldList)//$FC$ /$CFC$
        {
            // Slot 3 is never filled by GetFieldValueList, so a valid list has five entries with
            // index 3 left null; shorter lists fall through to a default command with an empty
            // LocalId.
            if (fieldList.Length >= 5)
            {
                // Each slot is converted by GConvert.StringToObject, so an input such as
                // {"2","10","3",null,id} yields TableIndex 2, Rows 10, Columns 3 and that LocalId;
                // Result keeps its default.
                ComGetTableBoundsByIndex res = default(ComGetTableBoundsByIndex);
                res.TableIndex = GConvert.StringToObject<int>(fieldList[0]); //ComGetTableBoundsByIndex.TableIndex $LSNSPC$LSNSPC$
                res.Rows = GConvert.StringToObject<int>(fieldList[1]); //ComGetTableBoundsByIndex.Rows $LSNSPC$LSNSPC$
                res.Columns = GConvert.StringToObject<int>(fieldList[2]); //ComGetTableBoundsByIndex.Columns $LSNSPC$LSNSPC$
                res.LocalId = GConvert.StringToObject<UIN>(fieldList[4]); //ComGetTableBoundsByIndex.LocalId $LSPUIN$LSPUIN$
                return res;//$CFC$
            }
             
            ComGetTableBoundsByIndex empty = default(ComGetTableBoundsByIndex);
            empty.LocalId = UIN.EmptyUin;
            return empty;
        }
        /// <summary>
        /// Keys are looked up in lower case, the same keys BuildToString writes, so "TableIndex"
        /// spelled with capitals is not found unless the dictionary's comparer ignores case. Any
        /// missing key leaves its field at the default, so an empty dictionary gives zeros and an
        /// empty LocalId.
        /// </summary>
        public IGCommand FillCommand(Dictionary<string, string> dic)//$FCO$ /$CFCO$
        {
            ComGetTableBoundsByIndex res = default(ComGetTableBoundsByIndex);
            if (dic.Count > 0)
            {
                if (dic.ContainsKey("TableIndex".ToLower())) { res.TableIndex = GConvert.StringToObject<int>(dic["TableIndex".ToLower()]); }
                if (dic.ContainsKey("Rows".ToLower())) { res.Rows = GConvert.StringToObject<int>(dic["Rows".ToLower()]); }
                if (dic.ContainsKey("Columns".ToLower())) { res.Columns = GConvert.StringToObject<int>(dic["Columns".ToLower()]); }
                if (dic.ContainsKey("LocalId".ToLower())) { res.LocalId = GConvert.StringToObject<UIN>(dic["LocalId".ToLower()]); }
            }
            // A null LocalId is replaced with UIN.EmptyUin, so this overload does not return a
            // null id.
            if (res.LocalId == (UIN)null) { res.LocalId = UIN.EmptyUin; }
            return res;
        }

        /// <summary>
        /// When no handler is attached, the data is not parsed at all.
        /// </summary>
        public void Execute(IGConnection client, byte[] data)//$E$ /$CE$
        {
            try
            {
                if (onCommand != null)
                {
                    ComGetTableBoundsByIndex com = Decode(data);
                    // The decoded value is a new struct with no handlers, so setting the client
                    // here is what lets a handler read the sender through Client.
                    com.cl = client;
                    onCommand(com);
                }
            }
            catch (Exception exep)
            {
                // On the server, an exception from decoding or from a handler is logged through
                // GError and not passed to the caller. Everywhere else it is rethrown with its
                // original stack.
                if (GCommands.IsServer) { GError.AddError("ComGetTableBoundsByIndex.Execute " + exep.Message); } else { throw; } 
            }
        }

        public void Execute(IGCommand com)//$EO$ /$CEO$ 
        {
            try
            {
                // Commands of any other type are ignored. The handler receives the passed command
                // as it is, so its Client is whatever the caller set.
                if (onCommand != null && com is ComGetTableBoundsByIndex) { onCommand((ComGetTableBoundsByIndex)com); }
            }
            catch (Exception exep)
            {
                if (GCommands.IsServer) { GError.AddError("ComGetTableBoundsByIndex.Execute(IGCommand) " + exep.Message); } else { throw; }
            }
        }

        /// <summary>
        /// Detaches only this value's instance handlers; registrations kept by GCommands are not
        /// touched.
        /// </summary>
        public void ClearEvents()
        {
            onCommand = null;
        }

        /// <summary>
        /// The ContainsKey check means the default instance and the name are added under Commandid
        /// only once, however often the static AddEvent is called.
        /// </summary>
        static void addCommand()
        {
            if (!GCommands.ComList.ContainsKey(Commandid))
            {
                GCommands.AddCommand(Commandid, default(ComGetTableBoundsByIndex));
                GCommands.AddCommandName(Commandid,"ComGetTableBoundsByIndex");
            }
        }

        /// <summary>
        /// Добавить событие для команды 
        /// </summary>
        /// <param name="comEvent">событие при обработке команды</param>
        /// <param name="objID">ID объекта</param>
        public static void AddEvent(_ComGetTableBoundsByIndexEvent comEvent, UIN objID)
        {
            addCommand();
            GCommands.Add<ComGetTableBoundsByIndex, _ComGetTableBoundsByIndexEvent>(Commandid, comEvent, objID);
        }
        /// <summary>
        /// Добавить событие для команды 
        /// </summary>
        /// <param name="comEvent">событие при обработке команды</param>
        public static void AddEvent(_ComGetTableBoundsByIndexEvent comEvent)
        {
            addCommand();
            GCommands.Add<_ComGetTableBoundsByIndexEvent>(Commandid, comEvent);
        }

        public static void RemoveEvent(_ComGetTableBoundsByIndexEvent comEvent, UIN objID)
        {
            GCommands.Remove<_ComGetTableBoundsByIndexEvent>(Commandid, comEvent, objID);
        }

        public static void RemoveEvent(_ComGetTableBoundsByIndexEvent comEvent)
        {
            GCommands.Remove<_ComGetTableBoundsByIndexEvent>(Commandid, comEvent);
        }

        /// <summary>
        /// Добавить событие для получения команды 
        /// </summary>
        /// <typeparam name="T">_ComGetTableBoundsByIndexEvent</typeparam>
        /// <param name="e">Event</param>
        public void AddEvent<T>(T e)
        {
            // Arguments of any other type are ignored. The cast goes through object because a
            // generic T cannot be converted straight to the delegate type.
            if (e is _ComGetTableBoundsByIndexEvent) { onCommand +=(_ComGetTableBoundsByIndexEvent)((object)e); }
        }
        /// <summary>
        /// Удалить событие для команды 
        /// </summary>
        /// <typeparam name="T">_ComGetTableBoundsByIndexEvent</typeparam>
        /// <param name="e">событие при обработке команды</param>
        public void RemoveEvent<T>(T e)
        {
            if (e is _ComGetTableBoundsByIndexEvent) { onCommand -= (_ComGetTableBoundsByIndexEvent)((object)e); }
        }

        /// <summary>
        /// Удаляет все события, которые связаны с модулем
        /// </summary>
        public void RemoveModuleEvents(UIN dmid)
        {
            GCommands.RemoveByModule(dmid);
        }

        /// <summary>
        /// Добавляет событие для команды с указанием модуля
        /// </summary>
        /// <typeparam name="T">_ComGetTableBoundsByIndexEvent</typeparam>
        /// <param name="dmid">Модуль</param>
        /// <param name="e">метод события</param>
        public void AddEvent<T>(UIN dmid, T e)
        {
            if (e is _ComGetTableBoundsByIndexEvent)
            {
                // The module record and this value's delegate are changed together under
                // ComLocker.
                lock (GCommands.ComLocker)
                {
                    if (!GCommands.OnCommandList.ContainsKey(dmid))
                    {
                        GCommands.OnCommandList[dmid] = new List<GModuleCommandItem>();
                    }
                    GCommands.OnCommandList[dmid].Add(new GModuleCommandItem() { CommandID = CommandID, CommandEvent = e });
                    onCommand += (_ComGetTableBoundsByIndexEvent)((object)e);
                }
            }
        }
        /// <summary>
        /// Удаляет событие для команды
        /// </summary>
        /// <typeparam name="T">_ComGetTableBoundsByIndexEvent</typeparam>
        /// <param name="dmid">Модуль</param>
        /// <param name="e">метод события</param>
        public void RemoveEvent<T>(UIN dmid, T e)
        {
            var s = e as _ComGetTableBoundsByIndexEvent;
            // The handler is detached only when RemoveModuleItem returns true for this module and
            // command id. A handler added through the single-argument AddEvent<T> is therefore
            // left in place by this overload.
            lock (GCommands.ComLocker) if (s != null && GCommands.RemoveModuleItem(dmid, CommandID, e)) onCommand -= s;
        }

        /// <summary>
        /// Сборка команды
        /// </summary>
        public byte[] Build()
        {
            using (GBufferWriter gbw = new GBufferWriter())
            {
                // This order is the wire format: id, CommandToID, TableIndex, Rows, Columns,
                // Result, LocalId. Decode reads the same order, so a change must be made in both
                // places.
                gbw.Write(CommandID);
                gbw.WriteOptimized(CommandToID);
                gbw.WriteOptimized(TableIndex); //ComGetTableBoundsByIndex.TableIndex $LBWNSPC$LBWNSPC$
                gbw.WriteOptimized(Rows); //ComGetTableBoundsByIndex.Rows $LBWNSPC$LBWNSPC$
                gbw.WriteOptimized(Columns); //ComGetTableBoundsByIndex.Columns $LBWNSPC$LBWNSPC$
                // Result is cast to int and written with plain Write, not WriteOptimized, which
                // matches the ReadInt32 in Decode.
                gbw.Write((int)Result);//$BW$ $CBW$
                gbw.WriteOptimized(LocalId);//$LBWUIN$ $CBWUIN$
                return gbw.ToArray();//$BB$ $CBB$
            }
        }

        /// <summary>
        /// Сборка команды для указанного протокола
        /// </summary>
        /// <param name="pType">GProtocolType</param>
        public byte[] Build(GProtocolType pType)
        {
            // Only GProtocolType.Default produces bytes; every other value returns null, so
            // callers must check before sending.
            if (pType == GProtocolType.Default) { return Build(); }
            //protobuf не реализован!
            return null;
        }

        public string BuildToString()
        {
            // A null LocalId is filled in on this value itself, so the call changes the struct it
            // is made on.
            if (LocalId == (UIN)null) { LocalId = UIN.EmptyUin; }//$BTS$ $CBTS$
            string ret = "{";//$BTS$
            // Numbers are written as quoted strings under lower-case keys. For example, TableIndex
            // 2, Rows 10 and Columns 3 give "tableindex":"2","rows":"10","columns":"3". Integer
            // text contains no quotes, so the Replace changes nothing for these fields.
            ret += "\"tableindex\":\"" + TableIndex.ToString().Replace("\"", "\\\"") + "\"";//ComGetTableBoundsByIndex.TableIndex $LBTSNSPC$LBTSNSPC$
            ret += ",\"rows\":\"" + Rows.ToString().Replace("\"", "\\\"") + "\"";//ComGetTableBoundsByIndex.Rows $LBTSNSPC$LBTSNSPC$
            ret += ",\"columns\":\"" + Columns.ToString().Replace("\"", "\\\"") + "\"";//ComGetTableBoundsByIndex.Columns $LBTSNSPC$LBTSNSPC$
            ret += ",\"localid\":\"" + LocalId.ToString().Replace("\"", "\\\"") + "\"";//$LBTSUIN$ $CBTSUIN$
            ret += "}";//$BTSE$
            return ret;
        }

        public static ComGetTableBoundsByIndex Decode(byte[] data)//$DC$ /$CDC$
        {
            using (GBufferReader gbr = new GBufferReader(data))
            {
                // The command id written by Build is read and discarded here, so this method does
                // not compare it with Commandid.
                gbr.ReadUIN("Command = ComGetTableBoundsByIndex.Pusto"); 
                // Initializer entries are evaluated in written order, which keeps these reads in
                // step with the writes in Build.
                return new ComGetTableBoundsByIndex()
                {
                    cl = null,
                    CommandToID = gbr.ReadOptimizedUIN("Command = ComGetTableBoundsByIndex.CommandToID"),
                    TableIndex = gbr.ReadOptimizedInt32("Command = ComGetTableBoundsByIndex.TableIndex"), //ComGetTableBoundsByIndex.TableIndex $LDBNSPC$LDBNSPC$
                    Rows = gbr.ReadOptimizedInt32("Command = ComGetTableBoundsByIndex.Rows"), //ComGetTableBoundsByIndex.Rows $LDBNSPC$LDBNSPC$
                    Columns = gbr.ReadOptimizedInt32("Command = ComGetTableBoundsByIndex.Columns"), //ComGetTableBoundsByIndex.Columns $LDBNSPC$LDBNSPC$
                    Result = (GoogleDocsCommandResult)gbr.ReadInt32(),//$DR$ $CDR$
                    LocalId = gbr.ReadOptimizedUIN("Command = ComGetTableBoundsByIndex.LocalId"),//$LDBUIN$ $CDBUIN$
                };//$DCE$
            }
        }

    }

}
