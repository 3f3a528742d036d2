/*
 * Defines two serializable money records, a process-wide registry that both caches objects by ID
 * and routes binary reads by class ID, and the enums, delegates and interfaces shared by the
 * server. A standalone blob holds the class ID, then the object ID, then the fields. Each element
 * nested in a list is also prefixed with its class ID, or with the empty UIN for null, so that
 * GObjectManager.Deserialize can pass it to the matching Dsz method. Dsz methods look up the
 * object ID in the registry and refill a registered instance in place. Objects enter the registry
 * only through SetObject, under one shared lock.
 */
using System;

namespace GServer {
    [Serializable] public class MoneyElem : IGSerialize
    {
        /// <summary>
        /// This value must match the "C797E76D655E4F02" case in GObjectManager.Deserialize, or
        /// nested MoneyElem entries will not be routed back to DszMoneyElem.
        /// </summary>
        private static UIN _ClassID = UIN.LoadFromString("C797E76D655E4F02");

        /// <summary>
        /// Each new instance gets a fresh ID; DszMoneyElem replaces it with the ID read from the
        /// stream when it has to create an object.
        /// </summary>
        private UIN objectKeyID = UIN.NewUin;
        public virtual  UIN ClassID
        {
            get {
                return _ClassID;
            }
        }
        public UIN ObjectKeyID
        {
            get {
                return objectKeyID;
            }
            set {
                objectKeyID = value;
            }
        }

        /// <summary>
        /// Produces a standalone blob that starts with the class ID, which is the form
        /// GObjectManager.Deserialize expects. Deserialize(byte[]) on this class skips that prefix,
        /// so the two are inverses.
        /// </summary>
        public virtual byte[] Serialize() {
            using (GBufferWriter bw = new GBufferWriter()) {
                bw.Write(this.ClassID);
                this.Serialize(bw);
                return bw.ToArray();
            }
        }
        /// <summary>
        /// Writes the body without the class ID, which the caller writes first. The order (object
        /// ID, typeMoney, value) must match the read order in DszMoneyElem.
        /// </summary>
        public virtual void Serialize(GBufferWriter bw) {
            bw.Write(this.ObjectKeyID);
            // The enum is stored as a 4-byte Int32 and cast back on read, so an unnamed number
            // comes back as an unnamed TypeMoney value rather than failing.
            bw.Write((Int32)this.typeMoney);
            bw.Write(this.value);
        }
        /// <summary>
        /// Expects the reader to be positioned just after the class ID. The cast throws
        /// InvalidCastException if the registry holds an object of another type under the ID read.
        /// </summary>
        public static MoneyElem DszMoneyElem(GBufferReader br) {
            UIN uin = br.ReadUIN();
            // The object ID is read before anything else so a live instance registered under that
            // ID is refilled in place; an unknown ID falls back to a new object under the ID read
            // from the stream.
            MoneyElem res = (MoneyElem)GObjectManager.GetObject(uin) ?? new MoneyElem { ObjectKeyID = uin };
            res.typeMoney = (TypeMoney)br.ReadInt32();
            res.value = br.ReadInt32();
            return res;
        }
        public static MoneyElem Deserialize(byte[] data) {
            using (GBufferReader br = new GBufferReader(data)) {
                // Skips the class ID that Serialize() writes first.
                br.ReadUIN();
                return DszMoneyElem(br);
            }
        }

        /// <summary>
        /// Enum fields concatenate by name, so typeMoney = tau and value = 5 give "MoneyElem
        /// Fields:    typeMoney = tau   value = 5".
        /// </summary>
        public virtual string GetProfilerString() {
            return (
                "MoneyElem Fields:    " +
                "typeMoney = " + this.typeMoney + "   " +
                "value = " + this.value
            );
        }
        public override string ToString() {
            return this.GetProfilerString();
        }

        /// <summary>
        /// These public fields are the whole serialized state, so a new field needs matching
        /// changes in Serialize(GBufferWriter), DszMoneyElem and GetProfilerString.
        /// </summary>
        public TypeMoney typeMoney;
        public Int32 value;
    }
}
namespace GServer {
    [Serializable] public class MoneyList : IGSerialize
    {
        /// <summary>
        /// Must match the "C797E7CC7B624103" case in GObjectManager.Deserialize.
        /// </summary>
        private static UIN _ClassID = UIN.LoadFromString("C797E7CC7B624103");

        private UIN objectKeyID = UIN.NewUin;
        public virtual  UIN ClassID
        {
            get {
                return _ClassID;
            }
        }
        public UIN ObjectKeyID
        {
            get {
                return objectKeyID;
            }
            set {
                objectKeyID = value;
            }
        }

        public virtual byte[] Serialize() {
            using (GBufferWriter bw = new GBufferWriter()) {
                bw.Write(this.ClassID);
                this.Serialize(bw);
                return bw.ToArray();
            }
        }
        /// <summary>
        /// Two elements with the second one null are written as: list ID, 2, element class ID,
        /// element ID, typeMoney, value, EmptyUin.
        /// </summary>
        public virtual void Serialize(GBufferWriter bw) {
            bw.Write(this.ObjectKeyID);
            // The count is written before the elements because DszMoneyList reads exactly this
            // many entries.
            bw.Write(this.data.Count);
            foreach (MoneyElem item in this.data) {
                if (item == null) {
                    // Writes only the empty-UIN marker with no body; GObjectManager.Deserialize
                    // returns null for it, so null entries survive a round trip.
                    bw.Write(UIN.EmptyUin);
                } else {
                    bw.Write(item.ClassID);
                    item.Serialize(bw);
                }
            }
        }
        /// <summary>
        /// Reuses a registered list under the same ID, so readers holding that object see the new
        /// contents after the read.
        /// </summary>
        public static MoneyList DszMoneyList(GBufferReader br) {
            UIN uin = br.ReadUIN();
            MoneyList res = (MoneyList)GObjectManager.GetObject(uin) ?? new MoneyList { ObjectKeyID = uin };
            int len = br.ReadInt32();
            // Clearing first makes a refill replace the old entries instead of appending to them.
            res.data.Clear();
            for (int i = 0; i < len; i++) {
                // Reads through the dispatcher rather than DszMoneyElem so that the per-entry
                // class ID and the null marker are consumed. The cast throws if an entry's class
                // ID maps to a different type.
                MoneyElem item = (MoneyElem)GObjectManager.Deserialize(br);
                res.data.Add(item);
            }
            return res;
        }
        public static MoneyList Deserialize(byte[] data) {
            using (GBufferReader br = new GBufferReader(data)) {
                // Skips the class ID that Serialize() writes first.
                br.ReadUIN();
                return DszMoneyList(br);
            }
        }

        public virtual string GetProfilerString() {
            return (
                "MoneyList Fields:    " +
                "data = " + this.data
            );
        }
        public override string ToString() {
            return this.GetProfilerString();
        }

        /// <summary>
        /// Starts empty, and DszMoneyList refills this same list instance rather than assigning a
        /// new one.
        /// </summary>
        public System.Collections.Generic.List < MoneyElem > data = new System.Collections.Generic.List < MoneyElem > ();
    }
}
namespace GServer {
    /// <summary>
    /// Holds a shared ID-to-object map used by the Dsz methods to update live objects, and
    /// dispatches nested reads by class ID.
    /// </summary>
    public static class GObjectManager {
        private static System.Collections.Generic.Dictionary < UIN,
        IGSerialize > objectList = new System.Collections.Generic.Dictionary < UIN,
        IGSerialize > ();
        /// <summary>
        /// Every read and write of objectList takes this lock, so the ContainsKey check and the
        /// indexer in GetObject see the same state.
        /// </summary>
        private static object objListLocker = new object();

        /// <summary>
        /// Returns null for an unknown key, which makes the Dsz methods fall back to creating a new
        /// object.
        /// </summary>
        public static IGSerialize GetObject(UIN key) {
            lock (GObjectManager.objListLocker) {
                if (GObjectManager.objectList.ContainsKey(key)) {
                    return GObjectManager.objectList[key];
                }
                return null;
            }
        }
        /// <summary>
        /// The indexer assignment replaces an existing entry under the same key instead of
        /// throwing.
        /// </summary>
        public static void SetObject(UIN key, IGSerialize obj) {
            lock (GObjectManager.objListLocker) {
                GObjectManager.objectList[key] = obj;
            }
        }
        /// <summary>
        /// Removing a key that is not present does nothing.
        /// </summary>
        public static void DelObject(UIN key) {
            lock (GObjectManager.objListLocker) {
                GObjectManager.objectList.Remove(key);
            }
        }
        public static IGSerialize Deserialize(byte[] b) {
            using (GBufferReader br = new GBufferReader(b)) {
                return Deserialize(br);
            }
        }
        /// <summary>
        /// Reads the class ID itself, so the reader must be positioned at a class ID, as it is at
        /// the start of a Serialize() blob or at each list entry. The empty UIN yields null without
        /// reading further.
        /// </summary>
        public static IGSerialize Deserialize(GBufferReader br) {
            UIN cid = br.ReadUIN();
            if (cid == UIN.EmptyUin) {
                return null;
            }
            // Compares the string form of the class ID, so each case literal must equal the text
            // passed to UIN.LoadFromString in the matching class.
            switch (cid.ToString()) {
                case "B75DCFB6F02D1D01":
                    return PlayerTableItem.DszPlayerTableItem(br);
                case "F75DD042A90EDE02":
                    return BuildingTableItem.DszBuildingTableItem(br);
                case "E75DD104DE37FB03":
                    return CreepTableItem.DszCreepTableItem(br);
                case "D75DD2047DB61E04":
                    return TowerTableItem.DszTowerTableItem(br);
                case "A75DD3445DAFA301":
                    return BuildingTable.DszBuildingTable(br);
                case "D75DD35FECE41802":
                    return CreepTable.DszCreepTable(br);
                case "C75DD377A6295D03":
                    return PlayerTable.DszPlayerTable(br);
                case "C75DD3BA146A2604":
                    return TowerTable.DszTowerTable(br);
                case "E75DD6259C6B3208":
                    return CreepWaveTableItem.DszCreepWaveTableItem(br);
                case "A75DD76BCE254809":
                    return CreepWaveTable.DszCreepWaveTable(br);
                case "E75DD78BC3989B0A":
                    return LevelTableItem.DszLevelTableItem(br);
                case "D75DDBCA5F77CE0B":
                    return LevelTable.DszLevelTable(br);
                case "C77AFE3B6D544101":
                    return StringList.DszStringList(br);
                case "D77AFF6541463802":
                    return TableRange.DszTableRange(br);
                case "B77B073BCD554303":
                    return TableNamesList.DszTableNamesList(br);
                case "F78AE4A2F7DF8101":
                    return BankTableItem.DszBankTableItem(br);
                case "E78AFFC57BABA101":
                    return BankTable.DszBankTable(br);
                case "C797E5132FF14001":
                    return DonatePriceElement.DszDonatePriceElement(br);
                case "A797E56C16391B01":
                    return DonatePriceList.DszDonatePriceList(br);
                case "C797E76D655E4F02":
                    return MoneyElem.DszMoneyElem(br);
                case "C797E7CC7B624103":
                    return MoneyList.DszMoneyList(br);
                // For an unknown class ID, returns null without reading the object body.
                default:
                    return null;
            }
        }
    }
}
/// <summary>
/// Ok is 21 rather than 0, so default(GoogleDocsCommandResult) is 0, which has no name.
/// </summary>
public enum GoogleDocsCommandResult
{
	TableIndexOutOfRange = 10,
	TableNameNotFound = 20,
	Ok = 21,
	StartRowIndexOutOfRange = 50,
	EndRowIndexOutOfRange = 51,
	StartColumnIndexOutOfRange = 52,
	EndColumnIndexOutOfRange = 53,
}
/// <summary>
/// Stored as short. None is 5, not 0, so a default ResistType has no name.
/// </summary>
public enum ResistType : short
{
	Tesla = 1,
	FlameThrower = 2,
	Biogun = 4,
	None = 5,
}
/// <summary>
/// SocialVK skips to 5, so 3 and 4 have no name.
/// </summary>
public enum TypeClient
{
	none,
	Web,
	Android,
	SocialVK = 5,
}
public enum TypeLoginError
{
	none,
	success,
	loginNotRegister,
	invalidPassword,
}
/// <summary>
/// MoneyElem writes these as their Int32 numbers (none 0, arg 1, tau 2, ant 3), so reordering or
/// inserting members changes the meaning of data already stored.
/// </summary>
public enum TypeMoney
{
	none,
	arg,
	tau,
	ant,
}
public enum TypeRegisterError
{
	none,
	LoginAllready,
	dbError,
}
namespace GServer
{
	internal struct ABCDStruct
	{
		public uint A;
		public uint B;
		public uint C;
		public uint D;
	}
	public delegate UIN GAddModuleCommand(UIN comID, string comName);
	public enum GClientType
	{
		ClientNone,
		ClientTcp,
		ClientUdp,
		ClientHttp,
		ClientWebSocket,
	}
	public delegate void GComDataEvent(object client, byte[] data);
	/// <summary>
	/// Every member is a compile-time const, so referencing assemblies copy the values at build
	/// time and need rebuilding after a change.
	/// </summary>
	public static class GConstSocket
	{
		public const int TCP_TIMER_INTERVAL = 1000;
		public const int TCP_PING_INTERVAL = 10000;
		public const int TCP_CLOSE_TO_FREE_INTERVAL = 1000;
		public const int TCP_CLOSE_BY_PING_INTERVAL = 60000;
		public const int HTTP_CLOSE_BY_PING_INTERVAL = 5000;
		public const int TCP_PING_DISCONNECT_COUNT = 4;
		public const int TCP_READ_BUFFER_SIZE = 8192;
		public const int UDP_READ_BUFFER_SIZE = 8192;
		/// <summary>
		/// TCP_USED, TCP_FREE and TCP_CLOSED form one set of codes and the TCP_CLOSE_BY_* values
		/// another. The two sets overlap (TCP_FREE and TCP_CLOSE_BY_PING are both 2), so compare a
		/// value only against its own set.
		/// </summary>
		public const int TCP_USED = 3;
		public const int TCP_FREE = 2;
		public const int TCP_CLOSED = 0;
		public const int TCP_CLOSE_BY_READ = 1;
		public const int TCP_CLOSE_BY_PING = 2;
		public const int TCP_CLOSE_BY_SEND = 3;
		public const int TCP_CLOSE_BY_ERROR = 4;
		public const int UDP_UNUSED_CLOSE_INTERVAL = 60000;
		public const int LIVE_SEND_INTERVAL = 3000;
		public const int LIVE_PING_INTERVAL = 10000;
		public const int LIVE_PING_DISCONNECT_COUNT = 3;
	}
	public delegate byte[] GCustomProtocolBuildCommand(IGCommand com);
	public delegate byte[] GCustomProtocolBuildPacket(byte[] data);
	public delegate byte[] GCustomProtocolDecode(byte[] data);
	public delegate byte[] GCustomProtocolEncode(byte[] data);
	public delegate bool GCustomProtocolGetCommand(ref byte[] data, out byte[] com);
	public delegate byte[] GGetDataEvent(byte[] data);
	public delegate byte[] GGetEvent(IGCommand com);
	public delegate void GLoadOptionFileEvent(string key, string value);
	public delegate void GPeerObjAddCommandEvent(UIN objID, UIN comID);
	public delegate void GPeerObjDelCommandEvent(UIN objID, UIN comID);
	/// <summary>
	/// TCP and Binary are aliases of Default (0). Parsing any of the three names gives the same
	/// value, but ToString on 0 may return any one of them.
	/// </summary>
	public enum GProtocolType
	{
		Default,
		WebSocket,
		Json,
		TCP = Default,
		Binary = Default,
	}
	public delegate void GSetDataEvent(byte[] data);
	public delegate void GSetEvent(IGCommand com);
	public delegate void GTCPClientReadCommand(byte[] comData);
	public delegate void GUDPClientReadCommand(byte[] comData);
	public delegate BankTableItem GetBankItemDelegate(int id);
	public delegate BankTableItem GetBankItemWithTimeoutDelegate(int id, double timeoutInSeconds);
	public delegate int GetItemsCountDelegate();
	public delegate int GetTableColumnsDelegate(string name);
	public delegate TableNamesList GetTableNamesDelegate();
	public delegate TableRange GetTableRangeDelegate(int startRow, int startColumn, int endRow, int endColumn, string name);
	public delegate int GetTableRowsDelegate(string name);
	/// <summary>
	/// Each delegate field is null until assigned, and invoking an unassigned one throws
	/// NullReferenceException.
	/// </summary>
	public static class GoogleDocsServer
	{
		public static GetBankItemDelegate GetBankItem;
		public static GetBankItemWithTimeoutDelegate GetBankItemWithTimeout;
		public static GetItemsCountDelegate GetBankItemsCount;
		public static GetTableNamesDelegate GetTableNames;
		public static GetTableRowsDelegate GetTableRows;
		public static GetTableColumnsDelegate GetTableColumns;
		public static GetTableRangeDelegate GetTableRange;
	}
	public interface IGCommand
	{
		UIN CommandID { get; }
		UIN CommandToID { get; set; }
		string CommandName { get; }
		IGConnection Client { get; set; }
		byte[] Build();
		byte[] Build(GProtocolType pType);
		string BuildToString();
		void Execute(IGConnection client, byte[] data);
		void Execute(IGCommand com);
		void ClearEvents();
		void AddEvent<T>(T e);
		void RemoveEvent<T>(T e);
		void AddEvent<T>(UIN dmid, T e);
		void RemoveEvent<T>(UIN dmid, T e);
		void RemoveModuleEvents(UIN dmid);
		IGCommand FillCommand(System.Collections.Generic.Dictionary<string, string> fieldList);
		string[] GetFieldValueList(string trueValue, string falseValue);
		string[] GetFieldNameList();
	}
	public interface IGConnection
	{
		object User { get; set; }
		object Tag { get; set; }
		UIN ID { get; set; }
		UIN UserID { get; set; }
		UIN ObjectID { get; set; }
		bool Logined { get; set; }
		int ConnectTick { get; set; }
		string Name { get; set; }
		int Status { get; set; }
		int Level { get; set; }
		string PeerIP { get; }
		int PeerPort { get; }
		string RemoteIP { get; }
		int RemotePort { get; }
		GClientType ClientType { get; }
		void Close();
		void SendCommand(IGCommand com, params object[] parameters);
		void SendData(byte[] data, params object[] parameters);
		void SendPacket(GCommandPacket p);
		void SendPacket();
		void AddPacket(IGCommand com, params object[] parameters);
	}
	public interface IGEncrypt
	{
		byte[] Encode(byte[] data);
		byte[] Decode(byte[] data);
	}
	public interface IGProtocol
	{
		byte[] BuildCommand(IGCommand com);
		byte[] BuildPacket(byte[] data);
		bool GetCommand(ref byte[] data, out byte[] com);
	}
	public interface IGRequest
	{
		UIN ID { get; }
		byte[] Build();
		byte[] Execute(byte[] com);
		byte[] Execute(IGRequest com);
		void ClearEvents();
		void AddEvent<T>(T e);
		void RemoveEvent<T>(T e);
	}
	public interface IGRequestSender
	{
		byte[] SendRequest(UIN obj, byte[] data);
	}
	/// <summary>
	/// Serialize(GBufferWriter) writes only the object ID and fields. The class ID that
	/// GObjectManager.Deserialize needs is written by the caller, as in MoneyList and the byte[]
	/// Serialize overloads.
	/// </summary>
	public interface IGSerialize {
        UIN ObjectKeyID
        {
            get;
            set;
        }
        void Serialize(GBufferWriter bw);
	}
	public interface IJsonError
	{
		string ErrorType { get; set; }
		string ErrorCode { get; set; }
		string ErrorText { get; set; }
	}
	public interface IUIN
	{
		UIN Value { get; }
	}
	public delegate void OnTCPClientConnectEvent(GTCPClient client);
	public delegate void OnTCPClientDisconnectEvent(GTCPClient client);
	public delegate void OnTCPClientReadEvent(GTCPClient client, byte[] data);
	public delegate void OnTCPClientSendEvent(GTCPClient client);
	public delegate void _ComGetTableBoundsByIndexEvent(ComGetTableBoundsByIndex com);
	public delegate void _ComGetTableBoundsByNameEvent(ComGetTableBoundsByName com);
	public delegate void _ComGetTableNamesEvent(ComGetTableNames com);
	public delegate void _ComGetTableRangeByIndexEvent(ComGetTableRangeByIndex com);
	public delegate void _ComGetTableRangeByNameEvent(ComGetTableRangeByName com);
	public delegate void _ComGetTablesEvent(ComGetTables com);
	public delegate void _ComLoginEvent(ComLogin com);
	public delegate void _ComRefreshTablesEvent(ComRefreshTables com);
	public delegate void _ComRefreshTablesFinishedEvent(ComRefreshTablesFinished com);
	public delegate void _ComRegistrerEvent(ComRegistrer com);
	public delegate void _ComSharedGetFileEvent(ComSharedGetFile com);
	public delegate void _ComSharedSetFileEvent(ComSharedSetFile com);
	public delegate void _ComSharedUpdateFileEvent(ComSharedUpdateFile com);
	public delegate void _ComSocketConnectEvent(ComSocketConnect com);
	public delegate void _ComSocketPingEvent(ComSocketPing com);
}
