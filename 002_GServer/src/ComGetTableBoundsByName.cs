/*
 * Defines a network command that carries a table name, row and column counts, a
 * GoogleDocsCommandResult and a local id. It converts that data between a binary buffer (Build and
 * Decode), positional or keyed string lists (the field lists and FillCommand), and a JSON-like
 * string (BuildToString). Handlers are registered either statically through GCommands, after a
 * default instance is recorded under the fixed id, or on the private onCommand delegate of one
 * value. Execute decodes incoming bytes only when a handler is attached, sets the sender on the
 * decoded copy and calls the handlers. Wherever the code gives TableName a default value, that
 * default is an empty string.
 */
using System;
using System.Collections.Generic;

namespace GServer
{
    public struct ComGetTableBoundsByName : IGCommand
    {
        /// <summary>
        /// Sender connection. Decode sets it to null and Execute fills it in before handlers see
        /// the command.
        /// </summary>
        IGConnection cl;

        /// <summary>
        /// Instance handlers stored in this struct value. Decoded or freshly filled commands carry
        /// none.
        /// </summary>
        _ComGetTableBoundsByNameEvent onCommand;

        /// <summary>
        /// Travels in every form: binary, both field lists, both FillCommand overloads and
        /// BuildToString.
        /// </summary>
        public string TableName;//$GET$/GET$ //$GECOUNT$  /$CET$

        public int Rows;//$GET$/GET$ //$GECOUNT$  /$CET$

        public int Columns;//$GET$/GET$ //$GECOUNT$  /$CET$

        /// <summary>
        /// Only Build and Decode handle Result; the string forms leave it at its default.
        /// </summary>
        public GoogleDocsCommandResult Result;//$GET$/GET$ //$GECOUNT$  /$CET$

        public UIN LocalId;//$GET$/GET$ //$GECOUNT$  /$CET$

        /// <summary>
        /// Имя команды ComGetTableBoundsByName
        /// </summary>
        public static string Commandname
        {
            get
            {
                return "ComGetTableBoundsByName";
            }
        }

        /// <summary>
        /// The id string is parsed again on each access. Its value is written first by Build and is
        /// the registration key used by addCommand.
        /// </summary>
        public static UIN Commandid
        {
            get
            {
                return UIN.LoadFromString("C77B06F7B1ADE804");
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
        /// Positions line up with GetFieldNameList: 0 TableName, 1 Rows, 2 Columns, 4 LocalId. Slot
        /// 3 is null in both lists.
        /// </summary>
        public string[] GetFieldValueList(string trueValue, string falseValue)//$GFLIST1$  /$CFLIST1$
        {
            string[] ret = new string[5];
            ret[0] = GConvert.ObjectToString(TableName, trueValue, falseValue);
            ret[1] = GConvert.ObjectToString(Rows, trueValue, falseValue);
            ret[2] = GConvert.ObjectToString(Columns, trueValue, falseValue);
            ret[4] = GConvert.ObjectToString(LocalId, trueValue, falseValue);
            return ret;
        }

        public string[] GetFieldNameList()//$GFLIST$  /$CFLIST$
        {
            string[] ret = new string[5];
            ret[0] = "TableName";
            ret[1] = "Rows";
            ret[2] = "Columns";
            ret[4] = "LocalId";
            return ret;
        }

        public IGCommand FillCommand(string[] fieldList)//$FC$ /$CFC$
        {
            // Slot 3 is never filled by GetFieldValueList, so a valid list has five entries with
            // index 3 left null; shorter lists fall through to a default command with an empty
            // TableName and LocalId.
            if (fieldList.Length >= 5)
            {
                ComGetTableBoundsByName res = default(ComGetTableBoundsByName);
                // In this branch TableName is whatever StringToObject returns for slot 0. Only the
                // fallback below and the dictionary overload substitute an empty string for it.
                res.TableName = GConvert.StringToObject<string>(fieldList[0]); //ComGetTableBoundsByName.TableName $LSNSPC$LSNSPC$
                res.Rows = GConvert.StringToObject<int>(fieldList[1]); //ComGetTableBoundsByName.Rows $LSNSPC$LSNSPC$
                res.Columns = GConvert.StringToObject<int>(fieldList[2]); //ComGetTableBoundsByName.Columns $LSNSPC$LSNSPC$
                res.LocalId = GConvert.StringToObject<UIN>(fieldList[4]); //ComGetTableBoundsByName.LocalId $LSPUIN$LSPUIN$
                return res;//$CFC$
            }
             
            ComGetTableBoundsByName empty = default(ComGetTableBoundsByName);
            empty.TableName = "";
            empty.LocalId = UIN.EmptyUin;
            return empty;
        }
        public IGCommand FillCommand(Dictionary<string, string> dic)//$FCO$ /$CFCO$
        {
            // Keys must be lower case ("tablename", "rows", "columns", "localid") unless the
            // dictionary ignores case. Absent keys leave Rows and Columns at zero, and the checks
            // after the block fill TableName and LocalId.
            ComGetTableBoundsByName res = default(ComGetTableBoundsByName);
            if (dic.Count > 0)
            {
                if (dic.ContainsKey("TableName".ToLower())) { res.TableName = GConvert.StringToObject<string>(dic["TableName".ToLower()]); }
                if (dic.ContainsKey("Rows".ToLower())) { res.Rows = GConvert.StringToObject<int>(dic["Rows".ToLower()]); }
                if (dic.ContainsKey("Columns".ToLower())) { res.Columns = GConvert.StringToObject<int>(dic["Columns".ToLower()]); }
                if (dic.ContainsKey("LocalId".ToLower())) { res.LocalId = GConvert.StringToObject<UIN>(dic["LocalId".ToLower()]); }
            }
            // Gives callers an empty name instead of null, the same default BuildToString applies.
            if (res.TableName == null) { res.TableName = ""; }
            if (res.LocalId == (UIN)null) { res.LocalId = UIN.EmptyUin; }
            return res;
        }

        /// <summary>
        /// The data is parsed only when at least one instance handler exists.
        /// </summary>
        public void Execute(IGConnection client, byte[] data)//$E$ /$CE$
        {
            try
            {
                if (onCommand != null)
                {
                    ComGetTableBoundsByName com = Decode(data);
                    // The client is set on the decoded copy, not on this value, so it reaches only
                    // the handlers of this call.
                    com.cl = client;
                    onCommand(com);
                }
            }
            catch (Exception exep)
            {
                // Exceptions are logged and dropped on the server and rethrown elsewhere, so a
                // client caller sees decode and handler errors directly.
                if (GCommands.IsServer) { GError.AddError("ComGetTableBoundsByName.Execute " + exep.Message); } else { throw; } 
            }
        }

        public void Execute(IGCommand com)//$EO$ /$CEO$ 
        {
            try
            {
                // A command of another type does nothing. The cast copies the boxed struct, and
                // the handler gets that copy.
                if (onCommand != null && com is ComGetTableBoundsByName) { onCommand((ComGetTableBoundsByName)com); }
            }
            catch (Exception exep)
            {
                if (GCommands.IsServer) { GError.AddError("ComGetTableBoundsByName.Execute(IGCommand) " + exep.Message); } else { throw; }
            }
        }

        public void ClearEvents()
        {
            onCommand = null;
        }

        /// <summary>
        /// Adds the default instance and its name to GCommands only if Commandid is not yet
        /// present.
        /// </summary>
        static void addCommand()
        {
            if (!GCommands.ComList.ContainsKey(Commandid))
            {
                GCommands.AddCommand(Commandid, default(ComGetTableBoundsByName));
                GCommands.AddCommandName(Commandid,"ComGetTableBoundsByName");
            }
        }

        /// <summary>
        /// Добавить событие для команды 
        /// </summary>
        /// <param name="comEvent">событие при обработке команды</param>
        /// <param name="objID">ID объекта</param>
        public static void AddEvent(_ComGetTableBoundsByNameEvent comEvent, UIN objID)
        {
            // Registration must come first so that GCommands knows this id before a handler for
            // the object id is added.
            addCommand();
            GCommands.Add<ComGetTableBoundsByName, _ComGetTableBoundsByNameEvent>(Commandid, comEvent, objID);
        }
        /// <summary>
        /// Добавить событие для команды 
        /// </summary>
        /// <param name="comEvent">событие при обработке команды</param>
        public static void AddEvent(_ComGetTableBoundsByNameEvent comEvent)
        {
            addCommand();
            GCommands.Add<_ComGetTableBoundsByNameEvent>(Commandid, comEvent);
        }

        public static void RemoveEvent(_ComGetTableBoundsByNameEvent comEvent, UIN objID)
        {
            GCommands.Remove<_ComGetTableBoundsByNameEvent>(Commandid, comEvent, objID);
        }

        public static void RemoveEvent(_ComGetTableBoundsByNameEvent comEvent)
        {
            GCommands.Remove<_ComGetTableBoundsByNameEvent>(Commandid, comEvent);
        }

        /// <summary>
        /// Добавить событие для получения команды 
        /// </summary>
        /// <typeparam name="T">_ComGetTableBoundsByNameEvent</typeparam>
        /// <param name="e">Event</param>
        public void AddEvent<T>(T e)
        {
            if (e is _ComGetTableBoundsByNameEvent) { onCommand +=(_ComGetTableBoundsByNameEvent)((object)e); }
        }
        /// <summary>
        /// Удалить событие для команды 
        /// </summary>
        /// <typeparam name="T">_ComGetTableBoundsByNameEvent</typeparam>
        /// <param name="e">событие при обработке команды</param>
        public void RemoveEvent<T>(T e)
        {
            if (e is _ComGetTableBoundsByNameEvent) { onCommand -= (_ComGetTableBoundsByNameEvent)((object)e); }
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
        /// <typeparam name="T">_ComGetTableBoundsByNameEvent</typeparam>
        /// <param name="dmid">Модуль</param>
        /// <param name="e">метод события</param>
        public void AddEvent<T>(UIN dmid, T e)
        {
            if (e is _ComGetTableBoundsByNameEvent)
            {
                // Both the module list in GCommands and this value's delegate change inside the
                // same lock.
                lock (GCommands.ComLocker)
                {
                    if (!GCommands.OnCommandList.ContainsKey(dmid))
                    {
                        GCommands.OnCommandList[dmid] = new List<GModuleCommandItem>();
                    }
                    // The stored CommandID and handler are what RemoveModuleItem is later given to
                    // find this entry.
                    GCommands.OnCommandList[dmid].Add(new GModuleCommandItem() { CommandID = CommandID, CommandEvent = e });
                    onCommand += (_ComGetTableBoundsByNameEvent)((object)e);
                }
            }
        }
        /// <summary>
        /// Удаляет событие для команды
        /// </summary>
        /// <typeparam name="T">_ComGetTableBoundsByNameEvent</typeparam>
        /// <param name="dmid">Модуль</param>
        /// <param name="e">метод события</param>
        public void RemoveEvent<T>(UIN dmid, T e)
        {
            var s = e as _ComGetTableBoundsByNameEvent;
            // The delegate loses the handler only if RemoveModuleItem reports a removal for this
            // module and command.
            lock (GCommands.ComLocker) if (s != null && GCommands.RemoveModuleItem(dmid, CommandID, e)) onCommand -= s;
        }

        /// <summary>
        /// Сборка команды
        /// </summary>
        public byte[] Build()
        {
            using (GBufferWriter gbw = new GBufferWriter())
            {
                gbw.Write(CommandID);
                gbw.WriteOptimized(CommandToID);
                // TableName goes out with WriteOptimized and comes back with ReadOptimizedString.
                // Rows and Columns follow it, and then Result as a plain int.
                gbw.WriteOptimized(TableName); //ComGetTableBoundsByName.TableName $LBWNSPC$LBWNSPC$
                gbw.WriteOptimized(Rows); //ComGetTableBoundsByName.Rows $LBWNSPC$LBWNSPC$
                gbw.WriteOptimized(Columns); //ComGetTableBoundsByName.Columns $LBWNSPC$LBWNSPC$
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
            // Any protocol other than Default returns null instead of bytes.
            if (pType == GProtocolType.Default) { return Build(); }
            //protobuf не реализован!
            return null;
        }

        public string BuildToString()
        {
            // Both null checks assign to this value, so the struct is changed before the string is
            // built.
            if (TableName == null) { TableName = ""; }
            if (LocalId == (UIN)null) { LocalId = UIN.EmptyUin; }//$BTS$ $CBTS$
            string ret = "{";//$BTS$
            // Double quotes inside the name are escaped with a backslash; for example, the name
            // a"b is written as "tablename":"a\"b".
            ret += "\"tablename\":\"" + TableName.Replace("\"", "\\\"") + "\"";//ComGetTableBoundsByName.TableName $LBTSNSPC$LBTSNSPC$
            ret += ",\"rows\":\"" + Rows.ToString().Replace("\"", "\\\"") + "\"";//ComGetTableBoundsByName.Rows $LBTSNSPC$LBTSNSPC$
            ret += ",\"columns\":\"" + Columns.ToString().Replace("\"", "\\\"") + "\"";//ComGetTableBoundsByName.Columns $LBTSNSPC$LBTSNSPC$
            ret += ",\"localid\":\"" + LocalId.ToString().Replace("\"", "\\\"") + "\"";//$LBTSUIN$ $CBTSUIN$
            ret += "}";//$BTSE$
            return ret;
        }

        public static ComGetTableBoundsByName Decode(byte[] data)//$DC$ /$CDC$
        {
            using (GBufferReader gbr = new GBufferReader(data))
            {
                // Skips the leading command id without checking it.
                gbr.ReadUIN("Command = ComGetTableBoundsByName.Pusto"); 
                // Reads run in the initializer's written order, which matches the write order in
                // Build.
                return new ComGetTableBoundsByName()
                {
                    cl = null,
                    CommandToID = gbr.ReadOptimizedUIN("Command = ComGetTableBoundsByName.CommandToID"),
                    TableName = gbr.ReadOptimizedString("Command = ComGetTableBoundsByName.TableName"), //ComGetTableBoundsByName.TableName $LDBNSPC$LDBNSPC$
                    Rows = gbr.ReadOptimizedInt32("Command = ComGetTableBoundsByName.Rows"), //ComGetTableBoundsByName.Rows $LDBNSPC$LDBNSPC$
                    Columns = gbr.ReadOptimizedInt32("Command = ComGetTableBoundsByName.Columns"), //ComGetTableBoundsByName.Columns $LDBNSPC$LDBNSPC$
                    Result = (GoogleDocsCommandResult)gbr.ReadInt32(),//$DR$ $CDR$
                    LocalId = gbr.ReadOptimizedUIN("Command = ComGetTableBoundsByName.LocalId"),//$LDBUIN$ $CDBUIN$
                };//$DCE$
            }
        }

    }

}
