/*
 * Defines a network command that carries a TableNamesList object and a local id. In the binary
 * form (Build and Decode) the list is stored as a class id followed by its own serialized body.
 * The string forms (field lists, FillCommand, BuildToString) carry only LocalId. Handlers are
 * attached statically through GCommands, after a default instance is registered under the fixed
 * id, or on one value's private onCommand delegate. Execute decodes bytes only when a handler
 * exists and passes the decoded copy, with the sender set, to the handlers.
 */
using System;
using System.Collections.Generic;

namespace GServer
{
    public struct ComGetTableNames : IGCommand
    {
        /// <summary>
        /// Sender connection, null after Decode and set by Execute.
        /// </summary>
        IGConnection cl;

        _ComGetTableNamesEvent onCommand;

        /// <summary>
        /// Carried only by Build and Decode. The string forms never read or write it, and they only
        /// replace a null with an empty list.
        /// </summary>
        public TableNamesList Names;//$GET$/GET$$QN$ //$GECOUNT$  /$CET$

        public UIN LocalId;//$GET$/GET$ //$GECOUNT$  /$CET$

        /// <summary>
        /// Имя команды ComGetTableNames
        /// </summary>
        public static string Commandname
        {
            get
            {
                return "ComGetTableNames";
            }
        }

        public static UIN Commandid
        {
            get
            {
                // The fixed id string is parsed anew on every access; Build writes the result
                // first.
                return UIN.LoadFromString("F77B0727527D6205");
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
        /// Slot 0 stays null and slot 1 holds LocalId, matching GetFieldNameList, where slot 0
        /// likewise has no name.
        /// </summary>
        public string[] GetFieldValueList(string trueValue, string falseValue)//$GFLIST1$  /$CFLIST1$
        {
            string[] ret = new string[2];
            ret[1] = GConvert.ObjectToString(LocalId, trueValue, falseValue);
            return ret;
        }

        public string[] GetFieldNameList()//$GFLIST$  /$CFLIST$
        {
            string[] ret = new string[2];
            ret[1] = "LocalId";
            return ret;
        }

        public IGCommand FillCommand(string[] fieldList)//$FC$ /$CFC$
        {
            if (fieldList.Length >= 2)
            {
                ComGetTableNames res = default(ComGetTableNames);
                // This branch does not set Names, so it remains null. The short-list fallback
                // below gives an empty TableNamesList instead.
                res.LocalId = GConvert.StringToObject<UIN>(fieldList[1]); //ComGetTableNames.LocalId $LSPUIN$LSPUIN$
                return res;//$CFC$
            }
            ComGetTableNames empty = default(ComGetTableNames);
            empty.Names = new TableNamesList();
            empty.LocalId = UIN.EmptyUin;
            return empty;
        }
        public IGCommand FillCommand(Dictionary<string, string> dic)//$FCO$ /$CFCO$
        {
            // Only "localid" is looked up, so any other key has no effect. Names always ends up as
            // a new empty list, because nothing in the dictionary assigns it.
            ComGetTableNames res = default(ComGetTableNames);
            if (dic.Count > 0)
            {
                if (dic.ContainsKey("LocalId".ToLower())) { res.LocalId = GConvert.StringToObject<UIN>(dic["LocalId".ToLower()]); }
            }
            if (res.Names == null) { res.Names = new TableNamesList(); }
            if (res.LocalId == (UIN)null) { res.LocalId = UIN.EmptyUin; }
            return res;
        }

        public void Execute(IGConnection client, byte[] data)//$E$ /$CE$
        {
            try
            {
                // Data is parsed only if a handler is attached to this value.
                if (onCommand != null)
                {
                    ComGetTableNames com = Decode(data);
                    com.cl = client;
                    onCommand(com);
                }
            }
            catch (Exception exep)
            {
                // Logged and swallowed on the server, rethrown otherwise.
                if (GCommands.IsServer) { GError.AddError("ComGetTableNames.Execute " + exep.Message); } else { throw; } 
            }
        }

        public void Execute(IGCommand com)//$EO$ /$CEO$ 
        {
            try
            {
                // Other command types are ignored, and the handler gets the passed command
                // unchanged.
                if (onCommand != null && com is ComGetTableNames) { onCommand((ComGetTableNames)com); }
            }
            catch (Exception exep)
            {
                if (GCommands.IsServer) { GError.AddError("ComGetTableNames.Execute(IGCommand) " + exep.Message); } else { throw; }
            }
        }

        public void ClearEvents()
        {
            onCommand = null;
        }

        static void addCommand()
        {
            // Registers the default instance and name only once per id, so repeated calls to the
            // static AddEvent add nothing more.
            if (!GCommands.ComList.ContainsKey(Commandid))
            {
                GCommands.AddCommand(Commandid, default(ComGetTableNames));
                GCommands.AddCommandName(Commandid,"ComGetTableNames");
            }
        }

        /// <summary>
        /// Добавить событие для команды 
        /// </summary>
        /// <param name="comEvent">событие при обработке команды</param>
        /// <param name="objID">ID объекта</param>
        public static void AddEvent(_ComGetTableNamesEvent comEvent, UIN objID)
        {
            addCommand();
            GCommands.Add<ComGetTableNames, _ComGetTableNamesEvent>(Commandid, comEvent, objID);
        }
        /// <summary>
        /// Добавить событие для команды 
        /// </summary>
        /// <param name="comEvent">событие при обработке команды</param>
        public static void AddEvent(_ComGetTableNamesEvent comEvent)
        {
            addCommand();
            GCommands.Add<_ComGetTableNamesEvent>(Commandid, comEvent);
        }

        public static void RemoveEvent(_ComGetTableNamesEvent comEvent, UIN objID)
        {
            GCommands.Remove<_ComGetTableNamesEvent>(Commandid, comEvent, objID);
        }

        public static void RemoveEvent(_ComGetTableNamesEvent comEvent)
        {
            GCommands.Remove<_ComGetTableNamesEvent>(Commandid, comEvent);
        }

        /// <summary>
        /// Добавить событие для получения команды 
        /// </summary>
        /// <typeparam name="T">_ComGetTableNamesEvent</typeparam>
        /// <param name="e">Event</param>
        public void AddEvent<T>(T e)
        {
            if (e is _ComGetTableNamesEvent) { onCommand +=(_ComGetTableNamesEvent)((object)e); }
        }
        /// <summary>
        /// Удалить событие для команды 
        /// </summary>
        /// <typeparam name="T">_ComGetTableNamesEvent</typeparam>
        /// <param name="e">событие при обработке команды</param>
        public void RemoveEvent<T>(T e)
        {
            if (e is _ComGetTableNamesEvent) { onCommand -= (_ComGetTableNamesEvent)((object)e); }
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
        /// <typeparam name="T">_ComGetTableNamesEvent</typeparam>
        /// <param name="dmid">Модуль</param>
        /// <param name="e">метод события</param>
        public void AddEvent<T>(UIN dmid, T e)
        {
            if (e is _ComGetTableNamesEvent)
            {
                // The module entry and the delegate are updated together under ComLocker.
                lock (GCommands.ComLocker)
                {
                    if (!GCommands.OnCommandList.ContainsKey(dmid))
                    {
                        GCommands.OnCommandList[dmid] = new List<GModuleCommandItem>();
                    }
                    GCommands.OnCommandList[dmid].Add(new GModuleCommandItem() { CommandID = CommandID, CommandEvent = e });
                    onCommand += (_ComGetTableNamesEvent)((object)e);
                }
            }
        }
        /// <summary>
        /// Удаляет событие для команды
        /// </summary>
        /// <typeparam name="T">_ComGetTableNamesEvent</typeparam>
        /// <param name="dmid">Модуль</param>
        /// <param name="e">метод события</param>
        public void RemoveEvent<T>(UIN dmid, T e)
        {
            var s = e as _ComGetTableNamesEvent;
            // Removal from the delegate depends on RemoveModuleItem returning true for this module
            // and command id.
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
                gbw.WriteOptimized(CommandToID);//$SBW$
                // A null list is written as UIN.EmptyUin in the class-id position. Otherwise the
                // list's ClassID is followed by its Serialize output, which
                // GObjectManager.Deserialize in Decode reads back.
                if (Names == null)
                {
                    gbw.Write(UIN.EmptyUin);
                }
                else
                {
                    gbw.Write(Names.ClassID);
                    ((IGSerialize)Names).Serialize(gbw);//$SBWOBJ$ $CSBWOBJ$
                }
                // LocalId follows the list body, so Decode must read the whole object before it
                // can reach this value.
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
            // Non-default protocol types give null.
            if (pType == GProtocolType.Default) { return Build(); }
            //protobuf не реализован!
            return null;
        }

        public string BuildToString()
        {
            // Names is set on this value but is not written into the string; only localid is
            // emitted.
            if (Names == null) { Names = new TableNamesList(); }
            if (LocalId == (UIN)null) { LocalId = UIN.EmptyUin; }//$BTS$ $CBTS$
            string ret = "{";//$BTS$
            ret += "\"localid\":\"" + LocalId.ToString().Replace("\"", "\\\"") + "\"";//$LBTSUIN$ $CBTSUIN$
            ret += "}";//$BTSE$
            return ret;
        }

        public static ComGetTableNames Decode(byte[] data)//$DC$ /$CDC$
        {
            using (GBufferReader gbr = new GBufferReader(data))
            {
                // The leading command id is read and discarded.
                gbr.ReadUIN("Command = ComGetTableNames.Pusto"); 
                // GObjectManager.Deserialize consumes the class id and the body written by Build.
                // If it returns an object that is not a TableNamesList, the cast throws and
                // Execute's catch handles the exception.
                return new ComGetTableNames()
                {
                    cl = null,
                    CommandToID = gbr.ReadOptimizedUIN("Command = ComGetTableNames.CommandToID"),
                    Names = (TableNamesList)GObjectManager.Deserialize(gbr),//$DCO$ $CDCO$
                    LocalId = gbr.ReadOptimizedUIN("Command = ComGetTableNames.LocalId"),//$LDBUIN$ $CDBUIN$
                };//$DCE$
            }
        }

    }

}
