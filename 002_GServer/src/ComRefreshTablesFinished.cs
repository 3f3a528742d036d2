/*
 * Defines a network command whose only payload is a local id, apart from the CommandToID every
 * command carries. It is built into bytes by Build and read back by Decode, listed and filled as a
 * one-element string list or dictionary, and rendered by BuildToString as a single "localid"
 * entry. Handlers are attached statically through GCommands, which first records a default
 * instance under the fixed id, or on this value's private onCommand delegate. Execute parses
 * incoming bytes only when a handler is attached, sets the sender on the decoded copy and calls
 * the handlers. On the server, exceptions are logged; elsewhere they are rethrown.
 */
using System;
using System.Collections.Generic;

namespace GServer
{
    public struct ComRefreshTablesFinished : IGCommand
    {
        /// <summary>
        /// Sender connection. Execute sets it on the decoded copy, and Decode leaves it null.
        /// </summary>
        IGConnection cl;

        /// <summary>
        /// Instance handlers, held in this struct value only; values made by Decode or FillCommand
        /// start without any.
        /// </summary>
        _ComRefreshTablesFinishedEvent onCommand;

        /// <summary>
        /// The only field carried by every form: the binary buffer, the field lists, FillCommand
        /// and BuildToString.
        /// </summary>
        public UIN LocalId;//$GET$/GET$ //$GECOUNT$  /$CET$

        /// <summary>
        /// Имя команды ComRefreshTablesFinished
        /// </summary>
        public static string Commandname
        {
            get
            {
                return "ComRefreshTablesFinished";
            }
        }

        public static UIN Commandid
        {
            get
            {
                // The id string is parsed on each access and written first by Build.
                return UIN.LoadFromString("F78AED20B8D0D001");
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
        /// Returns a single slot, index 0, which lines up with the one name from GetFieldNameList.
        /// </summary>
        public string[] GetFieldValueList(string trueValue, string falseValue)//$GFLIST1$  /$CFLIST1$
        {
            return(new string[]{GConvert.ObjectToString(LocalId, trueValue, falseValue)}); //ComRefreshTablesFinished.LocalId $LSPUIN$LSPUIN$
        }

        public string[] GetFieldNameList()//$GFLIST$  /$CFLIST$
        {
            return(new string[]{"LocalId"}); //ComRefreshTablesFinished.LocalId $LSPUIN$LSPUIN$
        }

        /// <summary>
        /// Any list with at least one entry is accepted and only slot 0 is read. An empty list
        /// falls back to a command whose LocalId is UIN.EmptyUin.
        /// </summary>
        public IGCommand FillCommand(string[] fieldList)//$FC$ /$CFC$
        {
            if (fieldList.Length >= 1)
            {
                ComRefreshTablesFinished res = default(ComRefreshTablesFinished);
                res.LocalId = GConvert.StringToObject<UIN>(fieldList[0]); //ComRefreshTablesFinished.LocalId $LSPUIN$LSPUIN$
                return res;//$CFC$
            }
                  
            ComRefreshTablesFinished empty = default(ComRefreshTablesFinished);
            empty.LocalId = UIN.EmptyUin;
            return empty;
        }
        public IGCommand FillCommand(Dictionary<string, string> dic)//$FCO$ /$CFCO$
        {
            // Only the lower-case key "localid" is consulted. An empty dictionary, or one without
            // that key, gives UIN.EmptyUin through the null check below.
            ComRefreshTablesFinished res = default(ComRefreshTablesFinished);
            if (dic.Count > 0)
            {
                if (dic.ContainsKey("LocalId".ToLower())) { res.LocalId = GConvert.StringToObject<UIN>(dic["LocalId".ToLower()]); }
            }
            if (res.LocalId == (UIN)null) { res.LocalId = UIN.EmptyUin; }
            return res;
        }

        public void Execute(IGConnection client, byte[] data)//$E$ /$CE$
        {
            try
            {
                // No parsing happens when this value has no handlers.
                if (onCommand != null)
                {
                    ComRefreshTablesFinished com = Decode(data);
                    // Setting the client on the fresh decoded copy is the only way handlers see
                    // the sender, because Decode always leaves it null.
                    com.cl = client;
                    onCommand(com);
                }
            }
            catch (Exception exep)
            {
                // The server logs the message through GError and goes on; other processes get the
                // original exception back.
                if (GCommands.IsServer) { GError.AddError("ComRefreshTablesFinished.Execute " + exep.Message); } else { throw; } 
            }
        }

        public void Execute(IGCommand com)//$EO$ /$CEO$ 
        {
            try
            {
                // Silently ignores commands of any other type.
                if (onCommand != null && com is ComRefreshTablesFinished) { onCommand((ComRefreshTablesFinished)com); }
            }
            catch (Exception exep)
            {
                if (GCommands.IsServer) { GError.AddError("ComRefreshTablesFinished.Execute(IGCommand) " + exep.Message); } else { throw; }
            }
        }

        public void ClearEvents()
        {
            onCommand = null;
        }

        static void addCommand()
        {
            // The default instance and name are stored under Commandid only on the first call;
            // later calls skip the insert.
            if (!GCommands.ComList.ContainsKey(Commandid))
            {
                GCommands.AddCommand(Commandid, default(ComRefreshTablesFinished));
                GCommands.AddCommandName(Commandid,"ComRefreshTablesFinished");
            }
        }

        /// <summary>
        /// Добавить событие для команды 
        /// </summary>
        /// <param name="comEvent">событие при обработке команды</param>
        /// <param name="objID">ID объекта</param>
        public static void AddEvent(_ComRefreshTablesFinishedEvent comEvent, UIN objID)
        {
            // Ensures the command is registered before GCommands stores the handler for that
            // object id.
            addCommand();
            GCommands.Add<ComRefreshTablesFinished, _ComRefreshTablesFinishedEvent>(Commandid, comEvent, objID);
        }
        /// <summary>
        /// Добавить событие для команды 
        /// </summary>
        /// <param name="comEvent">событие при обработке команды</param>
        public static void AddEvent(_ComRefreshTablesFinishedEvent comEvent)
        {
            addCommand();
            GCommands.Add<_ComRefreshTablesFinishedEvent>(Commandid, comEvent);
        }

        public static void RemoveEvent(_ComRefreshTablesFinishedEvent comEvent, UIN objID)
        {
            GCommands.Remove<_ComRefreshTablesFinishedEvent>(Commandid, comEvent, objID);
        }

        public static void RemoveEvent(_ComRefreshTablesFinishedEvent comEvent)
        {
            GCommands.Remove<_ComRefreshTablesFinishedEvent>(Commandid, comEvent);
        }

        /// <summary>
        /// Добавить событие для получения команды 
        /// </summary>
        /// <typeparam name="T">_ComRefreshTablesFinishedEvent</typeparam>
        /// <param name="e">Event</param>
        public void AddEvent<T>(T e)
        {
            // Other argument types are ignored; the cast goes through object because T cannot be
            // converted straight to the delegate type.
            if (e is _ComRefreshTablesFinishedEvent) { onCommand +=(_ComRefreshTablesFinishedEvent)((object)e); }
        }
        /// <summary>
        /// Удалить событие для команды 
        /// </summary>
        /// <typeparam name="T">_ComRefreshTablesFinishedEvent</typeparam>
        /// <param name="e">событие при обработке команды</param>
        public void RemoveEvent<T>(T e)
        {
            if (e is _ComRefreshTablesFinishedEvent) { onCommand -= (_ComRefreshTablesFinishedEvent)((object)e); }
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
        /// <typeparam name="T">_ComRefreshTablesFinishedEvent</typeparam>
        /// <param name="dmid">Модуль</param>
        /// <param name="e">метод события</param>
        public void AddEvent<T>(UIN dmid, T e)
        {
            if (e is _ComRefreshTablesFinishedEvent)
            {
                // Module bookkeeping and the delegate change under the same lock, so they are
                // updated together.
                lock (GCommands.ComLocker)
                {
                    if (!GCommands.OnCommandList.ContainsKey(dmid))
                    {
                        GCommands.OnCommandList[dmid] = new List<GModuleCommandItem>();
                    }
                    GCommands.OnCommandList[dmid].Add(new GModuleCommandItem() { CommandID = CommandID, CommandEvent = e });
                    onCommand += (_ComRefreshTablesFinishedEvent)((object)e);
                }
            }
        }
        /// <summary>
        /// Удаляет событие для команды
        /// </summary>
        /// <typeparam name="T">_ComRefreshTablesFinishedEvent</typeparam>
        /// <param name="dmid">Модуль</param>
        /// <param name="e">метод события</param>
        public void RemoveEvent<T>(UIN dmid, T e)
        {
            var s = e as _ComRefreshTablesFinishedEvent;
            // The handler is removed from the delegate only when the module entry was found and
            // removed.
            lock (GCommands.ComLocker) if (s != null && GCommands.RemoveModuleItem(dmid, CommandID, e)) onCommand -= s;
        }

        /// <summary>
        /// Сборка команды
        /// </summary>
        public byte[] Build()
        {
            using (GBufferWriter gbw = new GBufferWriter())
            {
                // Wire order is command id, CommandToID, LocalId, with both ids after the first
                // written in optimized form. Decode reads them back in this order.
                gbw.Write(CommandID);
                gbw.WriteOptimized(CommandToID);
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
            // Returns null for every protocol type except Default.
            if (pType == GProtocolType.Default) { return Build(); }
            //protobuf не реализован!
            return null;
        }

        public string BuildToString()
        {
            // Assigns EmptyUin on this value itself when LocalId is null, before it is written
            // out.
            if (LocalId == (UIN)null) { LocalId = UIN.EmptyUin; }//$BTS$ $CBTS$
            string ret = "{";//$BTS$
            ret += "\"localid\":\"" + LocalId.ToString().Replace("\"", "\\\"") + "\"";//$LBTSUIN$ $CBTSUIN$
            ret += "}";//$BTSE$
            return ret;
        }

        public static ComRefreshTablesFinished Decode(byte[] data)//$DC$ /$CDC$
        {
            using (GBufferReader gbr = new GBufferReader(data))
            {
                // The command id at the front is skipped without any check.
                gbr.ReadUIN("Command = ComRefreshTablesFinished.Pusto"); 
                return new ComRefreshTablesFinished()
                {
                    cl = null,
                    CommandToID = gbr.ReadOptimizedUIN("Command = ComRefreshTablesFinished.CommandToID"),
                    LocalId = gbr.ReadOptimizedUIN("Command = ComRefreshTablesFinished.LocalId"),//$LDBUIN$ $CDBUIN$
                };//$DCE$
            }
        }

    }

}
