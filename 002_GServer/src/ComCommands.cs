/*
 * Defines the login, registration and table-fetch commands, plus two static maps: one from
 * lowercased command name and one from command id, each to a prototype instance of every command.
 * Each command struct holds its payload fields. Build writes them in a fixed order (command id,
 * target id, then fields), and Decode skips the leading id and reads the rest back in that same
 * order. Incoming bytes go to Execute, which decodes a fresh copy, attaches the connection and
 * calls the struct's onCommand delegate. The static AddEvent methods register a prototype with
 * GCommands before passing it the handler. On a server, exceptions from decoding or from handlers
 * are logged through GError; otherwise they are rethrown.
 */
using System;
using System.Collections.Generic;
using System.Security;
namespace GServer
{
public static class ComCommandList
{
    public static string Prefix = "Com";
/// <summary>
/// Keys are the lowercased command names, so lookups must lowercase first; for example ComLogin is
/// stored under "comlogin". The values are new instances separate from those in IDList. A duplicate
/// key makes the collection initializer's Add throw when the class is first used.
/// </summary>
public static Dictionary<string, IGCommand> NameList = new Dictionary<string, IGCommand>
{
{ComLogin.Commandname.ToLower(), new ComLogin()},
{ComRegistrer.Commandname.ToLower(), new ComRegistrer()},
{ComGetTables.Commandname.ToLower(), new ComGetTables()},
{ComRefreshTables.Commandname.ToLower(), new ComRefreshTables()},
{ComGetTableRangeByIndex.Commandname.ToLower(), new ComGetTableRangeByIndex()},
{ComGetTableRangeByName.Commandname.ToLower(), new ComGetTableRangeByName()},
{ComGetTableBoundsByIndex.Commandname.ToLower(), new ComGetTableBoundsByIndex()},
{ComGetTableBoundsByName.Commandname.ToLower(), new ComGetTableBoundsByName()},
{ComGetTableNames.Commandname.ToLower(), new ComGetTableNames()},
{ComRefreshTablesFinished.Commandname.ToLower(), new ComRefreshTablesFinished()},
{ComPlatinaPriceList.Commandname.ToLower(), new ComPlatinaPriceList()},
{ComReadResources.Commandname.ToLower(), new ComReadResources()},
{ComReloadResources.Commandname.ToLower(), new ComReloadResources()},
};
/// <summary>
/// Keyed by each command's UIN id, which is what arrives first in every packet written by Build. As
/// with NameList, a duplicate id makes the initializer throw.
/// </summary>
public static Dictionary<UIN, IGCommand> IDList = new Dictionary<UIN, IGCommand>
{
{ComLogin.Commandid, new ComLogin()},
{ComRegistrer.Commandid, new ComRegistrer()},
{ComGetTables.Commandid, new ComGetTables()},
{ComRefreshTables.Commandid, new ComRefreshTables()},
{ComGetTableRangeByIndex.Commandid, new ComGetTableRangeByIndex()},
{ComGetTableRangeByName.Commandid, new ComGetTableRangeByName()},
{ComGetTableBoundsByIndex.Commandid, new ComGetTableBoundsByIndex()},
{ComGetTableBoundsByName.Commandid, new ComGetTableBoundsByName()},
{ComGetTableNames.Commandid, new ComGetTableNames()},
{ComRefreshTablesFinished.Commandid, new ComRefreshTablesFinished()},
{ComPlatinaPriceList.Commandid, new ComPlatinaPriceList()},
{ComReadResources.Commandid, new ComReadResources()},
{ComReloadResources.Commandid, new ComReloadResources()},
};
}
/// <summary>
/// Carries login credentials one way and the error code and account id back. Because this is a
/// struct, onCommand lives in each copy, so handlers attached through the instance AddEvent methods
/// apply only to the copy they were attached to.
/// </summary>
public struct ComLogin : IGCommand
{
/// <summary>
/// The connection the command arrived on. Decode leaves it null and Execute sets it before calling
/// the handlers.
/// </summary>
IGConnection cl;
/// <summary>
/// The handler chain that Execute invokes. While it is null, Execute returns without even decoding
/// the data.
/// </summary>
_ComLoginEvent onCommand;
/// <summary>
/// Логин
/// </summary>
public string login ;
/// <summary>
/// Пароль
/// </summary>
public string pwd ;
/// <summary>
/// Ошибка
/// </summary>
public TypeLoginError error ;
/// <summary>
/// ID профиля игрока
/// </summary>
public UIN accID ;
public static string Commandname
{
get { return "ComLogin"; }
}
/// <summary>
/// Parsed from the fixed string on every read. Both sides must use the same string, or dispatch by
/// id will not match this command.
/// </summary>
public static UIN Commandid
{
get { return UIN.LoadFromString("F7564D0E28515701"); }
}
public UIN CommandID
{
get { return Commandid; }
}
/// <summary>
/// Optional target id. Build writes it right after the command id, and Decode reads it back in that
/// position.
/// </summary>
public UIN CommandToID{get;set;}
public string CommandName
{
get { return Commandname; }
}
public IGConnection Client
{
get { return cl;}
set {cl = value;}
}
        public override string ToString()
        {
            return Commandname;
        }
/// <summary>
/// Positions match GetFieldNameList. Slot 2 is left null, so error is not part of the text form.
/// </summary>
public string[] GetFieldValueList(string trueValue, string falseValue)
{
string[] fieldList = new string[4];
fieldList[0] = GConvert.ObjectToString(this.login, trueValue, falseValue);
fieldList[1] = GConvert.ObjectToString(this.pwd, trueValue, falseValue);
fieldList[3] = GConvert.ObjectToString(this.accID, trueValue, falseValue);
return fieldList;
}
public string[] GetFieldNameList()
{
string[] fieldList = new string[4];
fieldList[0] = "login";
fieldList[1] = "pwd";
fieldList[3] = "accID";
return fieldList;
}
/// <summary>
/// Expects the same four-slot layout as GetFieldNameList. With fewer than four entries it returns a
/// default command instead of indexing past the end.
/// </summary>
public IGCommand FillCommand(string[] fieldList)
{
if (fieldList.Length >=4)
{
ComLogin scl = new ComLogin();
scl.login = GConvert.StringToObject<string>(fieldList[0]);
scl.pwd = GConvert.StringToObject<string>(fieldList[1]);
scl.accID = GConvert.StringToObject<UIN>(fieldList[3]);
return scl;
}
else
 {
if (login == null) login = "";
if (pwd == null) pwd = "";
if (accID == null) accID = UIN.EmptyUin;
return new ComLogin();
}
}
/// <summary>
/// Keys must be lowercase, e.g. "accid" rather than "accID". Fields whose keys are missing keep
/// their defaults, and the null checks below then turn them into "" or EmptyUin, so Build and
/// BuildToString never see nulls.
/// </summary>
public IGCommand FillCommand(Dictionary<string, string> dic)
{
ComLogin scl = new ComLogin();
if (dic.Count > 0)
{
if (dic.ContainsKey("login".ToLower()))
scl.login = GConvert.StringToObject<string>(dic["login".ToLower()]);
if (dic.ContainsKey("pwd".ToLower()))
scl.pwd = GConvert.StringToObject<string>(dic["pwd".ToLower()]);
if (dic.ContainsKey("accID".ToLower()))
scl.accID = GConvert.StringToObject<UIN>(dic["accID".ToLower()]);
}
if (scl.login == null) scl.login = "";
if (scl.pwd == null) scl.pwd = "";
if (scl.accID == null) scl.accID = UIN.EmptyUin;
return scl;
}
/// <summary>
/// Decodes a new copy only when a handler is attached, then stamps it with the sending connection.
/// A malformed packet therefore surfaces here as a logged error on the server and as an exception
/// elsewhere.
/// </summary>
public void Execute(IGConnection client, byte[] data)
{
try
{
if (onCommand != null)
{
ComLogin c = ComLogin.Decode(data);
c.Client = client;
onCommand(c);
}
}
catch (Exception exp)
{
if (GCommands.IsServer)
GError.AddError("ComLogin.Execute " + exp.Message);
else throw;
}
}
/// <summary>
/// Used for commands that are already decoded. An argument of any other command type is ignored
/// without error.
/// </summary>
public void Execute(IGCommand com)
{
try
{
if (onCommand != null && com is ComLogin)
onCommand((ComLogin)com);
}
catch (Exception exp)
{
if (GCommands.IsServer)
GError.AddError("ComLogin.Execute(IGCommand) " + exp.Message);
else throw;
}
}
        /// <summary>
        /// Clears only this copy's delegate chain. The module lists kept in GCommands are not
        /// touched.
        /// </summary>
        public void ClearEvents()
        {
            onCommand = null;
        }
        /// <summary>
        /// The ContainsKey check makes registration happen once per id, so repeated AddEvent calls
        /// do not register duplicate prototypes or names.
        /// </summary>
        static void addCommand()
{
if (!GCommands.ComList.ContainsKey(Commandid))
{
GCommands.AddCommand(Commandid, new ComLogin());
GCommands.AddCommandName(Commandid, Commandname);
}
}
/// <summary>
/// Registers the prototype first, then passes the handler and objID to GCommands.Add.
/// </summary>
public static void AddEvent(_ComLoginEvent comEvent, UIN objID)
{
addCommand();
GCommands.Add<ComLogin,_ComLoginEvent>(Commandid, comEvent, objID);
}
public static void AddEvent(_ComLoginEvent comEvent)
{
addCommand();
GCommands.Add<_ComLoginEvent>(Commandid, comEvent);
}
/// <summary>
/// Does not call addCommand; removing from an id that was never registered is left to GCommands.
/// </summary>
public static void RemoveEvent(_ComLoginEvent comEvent, UIN objID)
{
GCommands.Remove<_ComLoginEvent>(Commandid, comEvent, objID);
}
public static void RemoveEvent(_ComLoginEvent comEvent)
{
GCommands.Remove<_ComLoginEvent>(Commandid, comEvent);
}
/// <summary>
/// The cast goes through object because C# does not allow a direct cast from an unconstrained T to
/// a delegate type. Arguments of any other type are ignored.
/// </summary>
public void AddEvent<T>(T e)
{
if (e is _ComLoginEvent)
onCommand += (_ComLoginEvent)((object)e);
}
public void RemoveEvent<T>(T e)
{
if (e is _ComLoginEvent)
onCommand -= (_ComLoginEvent)((object)e);
}
/// <summary>
/// Delegates entirely to GCommands.RemoveByModule; this copy's onCommand is not changed here.
/// </summary>
public void RemoveModuleEvents(UIN dmid)
{
GCommands.RemoveByModule(dmid);
}
/// <summary>
/// Under ComLocker it creates the module's list the first time that module id is seen, records the
/// command id with the handler, and then chains the handler. The record and the subscription are
/// therefore made together.
/// </summary>
public void AddEvent<T>(UIN dmid, T e)
{
if (e is _ComLoginEvent)
{
lock(GCommands.ComLocker)
{
if (!GCommands.OnCommandList.ContainsKey(dmid))
GCommands.OnCommandList[dmid] = new List<GModuleCommandItem>();

GCommands.OnCommandList[dmid].Add(new GModuleCommandItem() { CommandID = this.CommandID, CommandEvent = e });
onCommand += (_ComLoginEvent)((object)e);
}
}
}
/// <summary>
/// The handler is unchained only when RemoveModuleItem reports it removed a matching record. A
/// handler that was never recorded for this module stays subscribed.
/// </summary>
public void RemoveEvent<T>(UIN dmid, T e)
{
if (e is _ComLoginEvent)
{
lock(GCommands.ComLocker) if (GCommands.RemoveModuleItem(dmid, CommandID, e)) onCommand -= (_ComLoginEvent)((object)e);
}
}
/// <summary>
/// Field order here must mirror Decode exactly; adding or reordering a field means changing both.
/// The error code is written as a plain Int32 between pwd and accID.
/// </summary>
public byte[] Build()
{
using (GBufferWriter writer = new GBufferWriter())
{
writer.Write(CommandID);
writer.WriteOptimized(CommandToID);
writer.WriteOptimized(login);
writer.WriteOptimized(pwd);
writer.Write((int)error);
writer.WriteOptimized(accID);
return writer.ToArray();
};//using
}
/// <summary>
/// Only TCP produces bytes. Every other protocol type returns null, so callers must check the
/// result.
/// </summary>
public byte[] Build(GProtocolType pType)
{
switch(pType)
{
case GProtocolType.TCP: return Build();
}
return null;
}
/// <summary>
/// Nulls are replaced first so Replace cannot fail. Only double quotes are escaped and error is
/// omitted; for example, login ab and pwd x"y give {"login":"ab","pwd":"x\"y","accid":"…"}.
/// </summary>
public string BuildToString()
{
if (login == null) login = "";
if (pwd == null) pwd = "";
if (accID == null) accID = UIN.EmptyUin;
string Result = "{";
Result += "\"login\":\"" + login.Replace("\"", "\\\"") + "\"";
Result += ",\"pwd\":\"" + pwd.Replace("\"", "\\\"") + "\"";
Result += ",\"accid\":\"" + accID.ToString().Replace("\"", "\\\"") + "\"";
Result += "}";
return Result;
}
/// <summary>
/// Returns a command with no connection and no handlers; Execute attaches the client afterwards.
/// </summary>
public static ComLogin Decode(byte[] data)
{
using (GBufferReader reader = new GBufferReader(data))
{
// Skips the command id that Build wrote first. Dispatch has already used it to choose this
// decoder.
reader.ReadUIN("Command = ComLogin.Pusto");
ComLogin command = new ComLogin();
command.cl = null;
command.CommandToID = reader.ReadOptimizedUIN("Command = ComLogin.CommandToID");
command.login = reader.ReadOptimizedString("Command = ComLogin.login");
command.pwd = reader.ReadOptimizedString("Command = ComLogin.pwd");
// Any Int32 converts to the enum without a range check, so unknown codes come through as undefined
// enum values.
command.error = (TypeLoginError)reader.ReadInt32();
command.accID = reader.ReadOptimizedUIN("Command = ComLogin.accID");
return command;
};//using
}
}
/// <summary>
/// Registration counterpart of ComLogin, with the same dispatch, handler and serialization pattern.
/// The result code takes the place of error, and nickName is the last field.
/// </summary>
public struct ComRegistrer : IGCommand
{
IGConnection cl;
_ComRegistrerEvent onCommand;
/// <summary>
/// Логин
/// </summary>
public string login ;
/// <summary>
/// Пароль
/// </summary>
public string pwd ;
/// <summary>
/// Результат регистрации
/// </summary>
public TypeRegisterError result ;
/// <summary>
/// NickName
/// </summary>
public string nickName ;
public static string Commandname
{
get { return "ComRegistrer"; }
}
public static UIN Commandid
{
// Parsed from its fixed string on each read, like ComLogin.Commandid; the same string must be used
// on both ends.
get { return UIN.LoadFromString("A7564D233434CA03"); }
}
public UIN CommandID
{
get { return Commandid; }
}
public UIN CommandToID{get;set;}
public string CommandName
{
get { return Commandname; }
}
public IGConnection Client
{
get { return cl;}
set {cl = value;}
}
        public override string ToString()
        {
            return Commandname;
        }
/// <summary>
/// Slot 2 is left null, so result is absent from the text form. Slots 0, 1 and 3 match
/// GetFieldNameList.
/// </summary>
public string[] GetFieldValueList(string trueValue, string falseValue)
{
string[] fieldList = new string[4];
fieldList[0] = GConvert.ObjectToString(this.login, trueValue, falseValue);
fieldList[1] = GConvert.ObjectToString(this.pwd, trueValue, falseValue);
fieldList[3] = GConvert.ObjectToString(this.nickName, trueValue, falseValue);
return fieldList;
}
public string[] GetFieldNameList()
{
string[] fieldList = new string[4];
fieldList[0] = "login";
fieldList[1] = "pwd";
fieldList[3] = "nickName";
return fieldList;
}
/// <summary>
/// Needs at least four entries; otherwise a default command is returned.
/// </summary>
public IGCommand FillCommand(string[] fieldList)
{
if (fieldList.Length >=4)
{
ComRegistrer scl = new ComRegistrer();
scl.login = GConvert.StringToObject<string>(fieldList[0]);
scl.pwd = GConvert.StringToObject<string>(fieldList[1]);
scl.nickName = GConvert.StringToObject<string>(fieldList[3]);
return scl;
}
else
 {
if (login == null) login = "";
if (pwd == null) pwd = "";
if (nickName == null) nickName = "";
return new ComRegistrer();
}
}
/// <summary>
/// Looks up lowercase keys, so a nickname must be passed as "nickname". Nulls are replaced with
/// empty strings afterwards.
/// </summary>
public IGCommand FillCommand(Dictionary<string, string> dic)
{
ComRegistrer scl = new ComRegistrer();
if (dic.Count > 0)
{
if (dic.ContainsKey("login".ToLower()))
scl.login = GConvert.StringToObject<string>(dic["login".ToLower()]);
if (dic.ContainsKey("pwd".ToLower()))
scl.pwd = GConvert.StringToObject<string>(dic["pwd".ToLower()]);
if (dic.ContainsKey("nickName".ToLower()))
scl.nickName = GConvert.StringToObject<string>(dic["nickName".ToLower()]);
}
if (scl.login == null) scl.login = "";
if (scl.pwd == null) scl.pwd = "";
if (scl.nickName == null) scl.nickName = "";
return scl;
}
public void Execute(IGConnection client, byte[] data)
{
try
{
if (onCommand != null)
{
ComRegistrer c = ComRegistrer.Decode(data);
c.Client = client;
onCommand(c);
}
}
catch (Exception exp)
{
if (GCommands.IsServer)
GError.AddError("ComRegistrer.Execute " + exp.Message);
else throw;
}
}
public void Execute(IGCommand com)
{
try
{
if (onCommand != null && com is ComRegistrer)
onCommand((ComRegistrer)com);
}
catch (Exception exp)
{
if (GCommands.IsServer)
GError.AddError("ComRegistrer.Execute(IGCommand) " + exp.Message);
else throw;
}
}
        public void ClearEvents()
        {
            onCommand = null;
        }
        static void addCommand()
{
if (!GCommands.ComList.ContainsKey(Commandid))
{
GCommands.AddCommand(Commandid, new ComRegistrer());
GCommands.AddCommandName(Commandid, Commandname);
}
}
public static void AddEvent(_ComRegistrerEvent comEvent, UIN objID)
{
addCommand();
GCommands.Add<ComRegistrer,_ComRegistrerEvent>(Commandid, comEvent, objID);
}
public static void AddEvent(_ComRegistrerEvent comEvent)
{
addCommand();
GCommands.Add<_ComRegistrerEvent>(Commandid, comEvent);
}
public static void RemoveEvent(_ComRegistrerEvent comEvent, UIN objID)
{
GCommands.Remove<_ComRegistrerEvent>(Commandid, comEvent, objID);
}
public static void RemoveEvent(_ComRegistrerEvent comEvent)
{
GCommands.Remove<_ComRegistrerEvent>(Commandid, comEvent);
}
public void AddEvent<T>(T e)
{
if (e is _ComRegistrerEvent)
onCommand += (_ComRegistrerEvent)((object)e);
}
public void RemoveEvent<T>(T e)
{
if (e is _ComRegistrerEvent)
onCommand -= (_ComRegistrerEvent)((object)e);
}
public void RemoveModuleEvents(UIN dmid)
{
GCommands.RemoveByModule(dmid);
}
public void AddEvent<T>(UIN dmid, T e)
{
if (e is _ComRegistrerEvent)
{
lock(GCommands.ComLocker)
{
if (!GCommands.OnCommandList.ContainsKey(dmid))
GCommands.OnCommandList[dmid] = new List<GModuleCommandItem>();

GCommands.OnCommandList[dmid].Add(new GModuleCommandItem() { CommandID = this.CommandID, CommandEvent = e });
onCommand += (_ComRegistrerEvent)((object)e);
}
}
}
public void RemoveEvent<T>(UIN dmid, T e)
{
if (e is _ComRegistrerEvent)
{
lock(GCommands.ComLocker) if (GCommands.RemoveModuleItem(dmid, CommandID, e)) onCommand -= (_ComRegistrerEvent)((object)e);
}
}
/// <summary>
/// Writes result as a plain Int32 between pwd and nickName. Decode reads it at that same position.
/// </summary>
public byte[] Build()
{
using (GBufferWriter writer = new GBufferWriter())
{
writer.Write(CommandID);
writer.WriteOptimized(CommandToID);
writer.WriteOptimized(login);
writer.WriteOptimized(pwd);
writer.Write((int)result);
writer.WriteOptimized(nickName);
return writer.ToArray();
};//using
}
public byte[] Build(GProtocolType pType)
{
switch(pType)
{
case GProtocolType.TCP: return Build();
}
return null;
}
/// <summary>
/// The JSON-like output has keys login, pwd and nickname; result is not included.
/// </summary>
public string BuildToString()
{
if (login == null) login = "";
if (pwd == null) pwd = "";
if (nickName == null) nickName = "";
string Result = "{";
Result += "\"login\":\"" + login.Replace("\"", "\\\"") + "\"";
Result += ",\"pwd\":\"" + pwd.Replace("\"", "\\\"") + "\"";
Result += ",\"nickname\":\"" + nickName.Replace("\"", "\\\"") + "\"";
Result += "}";
return Result;
}
public static ComRegistrer Decode(byte[] data)
{
using (GBufferReader reader = new GBufferReader(data))
{
reader.ReadUIN("Command = ComRegistrer.Pusto");
ComRegistrer command = new ComRegistrer();
command.cl = null;
command.CommandToID = reader.ReadOptimizedUIN("Command = ComRegistrer.CommandToID");
command.login = reader.ReadOptimizedString("Command = ComRegistrer.login");
command.pwd = reader.ReadOptimizedString("Command = ComRegistrer.pwd");
// Read as a plain Int32 and cast without a range check, matching the Write in Build.
command.result = (TypeRegisterError)reader.ReadInt32();
command.nickName = reader.ReadOptimizedString("Command = ComRegistrer.nickName");
return command;
};//using
}
}
/// <summary>
/// Carries five game tables plus a Ready flag and a LocalId. The tables travel only in the binary
/// form; the text forms cover just Ready and LocalId.
/// </summary>
public struct ComGetTables : IGCommand
{
IGConnection cl;
_ComGetTablesEvent onCommand;
public PlayerTable Player ;
public BuildingTable Buildings ;
public CreepTable Creeps ;
public LevelTable Levels ;
public TowerTable Towers ;
public bool Ready ;
public UIN LocalId ;
public static string Commandname
{
get { return "ComGetTables"; }
}
public static UIN Commandid
{
get { return UIN.LoadFromString("E75DD3278CCCEE02"); }
}
public UIN CommandID
{
get { return Commandid; }
}
public UIN CommandToID{get;set;}
public string CommandName
{
get { return Commandname; }
}
public IGConnection Client
{
get { return cl;}
set {cl = value;}
}
        public override string ToString()
        {
            return Commandname;
        }
/// <summary>
/// Slots 0 to 4 are reserved for the tables and left null, so only indexes 5 and 6 hold values.
/// </summary>
public string[] GetFieldValueList(string trueValue, string falseValue)
{
string[] fieldList = new string[7];
fieldList[5] = GConvert.ObjectToString(this.Ready, trueValue, falseValue);
fieldList[6] = GConvert.ObjectToString(this.LocalId, trueValue, falseValue);
return fieldList;
}
public string[] GetFieldNameList()
{
string[] fieldList = new string[7];
fieldList[5] = "Ready";
fieldList[6] = "LocalId";
return fieldList;
}
/// <summary>
/// Needs at least seven entries. Only Ready and LocalId are read from slots 5 and 6; the tables
/// stay null in the returned command.
/// </summary>
public IGCommand FillCommand(string[] fieldList)
{
if (fieldList.Length >=7)
{
ComGetTables scl = new ComGetTables();
scl.Ready = GConvert.StringToObject<bool>(fieldList[5]);
scl.LocalId = GConvert.StringToObject<UIN>(fieldList[6]);
return scl;
}
else
 {
if (Player == null) Player = new PlayerTable();
if (Buildings == null) Buildings = new BuildingTable();
if (Creeps == null) Creeps = new CreepTable();
if (Levels == null) Levels = new LevelTable();
if (Towers == null) Towers = new TowerTable();
if (LocalId == null) LocalId = UIN.EmptyUin;
return new ComGetTables();
}
}
/// <summary>
/// Reads only the lowercase keys "ready" and "localid". Every table is then replaced by a new empty
/// instance, so the result has no null tables.
/// </summary>
public IGCommand FillCommand(Dictionary<string, string> dic)
{
ComGetTables scl = new ComGetTables();
if (dic.Count > 0)
{
if (dic.ContainsKey("Ready".ToLower()))
scl.Ready = GConvert.StringToObject<bool>(dic["Ready".ToLower()]);
if (dic.ContainsKey("LocalId".ToLower()))
scl.LocalId = GConvert.StringToObject<UIN>(dic["LocalId".ToLower()]);
}
if (scl.Player == null) scl.Player = new PlayerTable();
if (scl.Buildings == null) scl.Buildings = new BuildingTable();
if (scl.Creeps == null) scl.Creeps = new CreepTable();
if (scl.Levels == null) scl.Levels = new LevelTable();
if (scl.Towers == null) scl.Towers = new TowerTable();
if (scl.LocalId == null) scl.LocalId = UIN.EmptyUin;
return scl;
}
/// <summary>
/// Decoding here deserializes all five tables before any handler runs, so a bad table also blocks
/// the handler.
/// </summary>
public void Execute(IGConnection client, byte[] data)
{
try
{
if (onCommand != null)
{
ComGetTables c = ComGetTables.Decode(data);
c.Client = client;
onCommand(c);
}
}
catch (Exception exp)
{
if (GCommands.IsServer)
GError.AddError("ComGetTables.Execute " + exp.Message);
else throw;
}
}
public void Execute(IGCommand com)
{
try
{
if (onCommand != null && com is ComGetTables)
onCommand((ComGetTables)com);
}
catch (Exception exp)
{
if (GCommands.IsServer)
GError.AddError("ComGetTables.Execute(IGCommand) " + exp.Message);
else throw;
}
}
        public void ClearEvents()
        {
            onCommand = null;
        }
        static void addCommand()
{
if (!GCommands.ComList.ContainsKey(Commandid))
{
GCommands.AddCommand(Commandid, new ComGetTables());
GCommands.AddCommandName(Commandid, Commandname);
}
}
public static void AddEvent(_ComGetTablesEvent comEvent, UIN objID)
{
addCommand();
GCommands.Add<ComGetTables,_ComGetTablesEvent>(Commandid, comEvent, objID);
}
public static void AddEvent(_ComGetTablesEvent comEvent)
{
addCommand();
GCommands.Add<_ComGetTablesEvent>(Commandid, comEvent);
}
public static void RemoveEvent(_ComGetTablesEvent comEvent, UIN objID)
{
GCommands.Remove<_ComGetTablesEvent>(Commandid, comEvent, objID);
}
public static void RemoveEvent(_ComGetTablesEvent comEvent)
{
GCommands.Remove<_ComGetTablesEvent>(Commandid, comEvent);
}
public void AddEvent<T>(T e)
{
if (e is _ComGetTablesEvent)
onCommand += (_ComGetTablesEvent)((object)e);
}
public void RemoveEvent<T>(T e)
{
if (e is _ComGetTablesEvent)
onCommand -= (_ComGetTablesEvent)((object)e);
}
public void RemoveModuleEvents(UIN dmid)
{
GCommands.RemoveByModule(dmid);
}
public void AddEvent<T>(UIN dmid, T e)
{
if (e is _ComGetTablesEvent)
{
lock(GCommands.ComLocker)
{
if (!GCommands.OnCommandList.ContainsKey(dmid))
GCommands.OnCommandList[dmid] = new List<GModuleCommandItem>();

GCommands.OnCommandList[dmid].Add(new GModuleCommandItem() { CommandID = this.CommandID, CommandEvent = e });
onCommand += (_ComGetTablesEvent)((object)e);
}
}
}
public void RemoveEvent<T>(UIN dmid, T e)
{
if (e is _ComGetTablesEvent)
{
lock(GCommands.ComLocker) if (GCommands.RemoveModuleItem(dmid, CommandID, e)) onCommand -= (_ComGetTablesEvent)((object)e);
}
}
/// <summary>
/// Each table is written as its ClassID followed by its own Serialize output, or as EmptyUin alone
/// when it is null. Decode hands each position to GObjectManager.Deserialize in the order Player,
/// Buildings, Creeps, Levels, Towers, so this order must not change.
/// </summary>
public byte[] Build()
{
using (GBufferWriter writer = new GBufferWriter())
{
writer.Write(CommandID);
writer.WriteOptimized(CommandToID);
// EmptyUin on its own marks a missing table, and no payload follows it.
if (Player == null) writer.Write(UIN.EmptyUin);
else
{
writer.Write(Player.ClassID);
((IGSerialize)Player).Serialize(writer);
}
if (Buildings == null) writer.Write(UIN.EmptyUin);
else
{
writer.Write(Buildings.ClassID);
((IGSerialize)Buildings).Serialize(writer);
}
if (Creeps == null) writer.Write(UIN.EmptyUin);
else
{
writer.Write(Creeps.ClassID);
((IGSerialize)Creeps).Serialize(writer);
}
if (Levels == null) writer.Write(UIN.EmptyUin);
else
{
writer.Write(Levels.ClassID);
((IGSerialize)Levels).Serialize(writer);
}
if (Towers == null) writer.Write(UIN.EmptyUin);
else
{
writer.Write(Towers.ClassID);
((IGSerialize)Towers).Serialize(writer);
}
// Ready and LocalId come after all five tables, so Decode reaches them only if every table was
// read back fully.
writer.WriteOptimized(Ready);
writer.WriteOptimized(LocalId);
return writer.ToArray();
};//using
}
public byte[] Build(GProtocolType pType)
{
switch(pType)
{
case GProtocolType.TCP: return Build();
}
return null;
}
/// <summary>
/// Replaces null tables first but emits only ready and localid. For example, Ready true with an
/// empty LocalId gives {"ready":"True","localid":"…"}, because bool.ToString yields "True".
/// </summary>
public string BuildToString()
{
if (Player == null) Player = new PlayerTable();
if (Buildings == null) Buildings = new BuildingTable();
if (Creeps == null) Creeps = new CreepTable();
if (Levels == null) Levels = new LevelTable();
if (Towers == null) Towers = new TowerTable();
if (LocalId == null) LocalId = UIN.EmptyUin;
string Result = "{";
Result += "\"ready\":\"" + Ready.ToString().Replace("\"", "\\\"") + "\"";
Result += ",\"localid\":\"" + LocalId.ToString().Replace("\"", "\\\"") + "\"";
Result += "}";
return Result;
}
public static ComGetTables Decode(byte[] data)
{
using (GBufferReader reader = new GBufferReader(data))
{
reader.ReadUIN("Command = ComGetTables.Pusto");
ComGetTables command = new ComGetTables();
command.cl = null;
command.CommandToID = reader.ReadOptimizedUIN("Command = ComGetTables.CommandToID");
// The result is cast to the expected table type. A different type throws InvalidCastException,
// which Execute logs on a server or rethrows elsewhere.
command.Player = (PlayerTable)GObjectManager.Deserialize(reader);
command.Buildings = (BuildingTable)GObjectManager.Deserialize(reader);
command.Creeps = (CreepTable)GObjectManager.Deserialize(reader);
command.Levels = (LevelTable)GObjectManager.Deserialize(reader);
command.Towers = (TowerTable)GObjectManager.Deserialize(reader);
command.Ready = reader.ReadOptimizedBoolean("Command = ComGetTables.Ready");
command.LocalId = reader.ReadOptimizedUIN("Command = ComGetTables.LocalId");
return command;
};//using
}
}

}
