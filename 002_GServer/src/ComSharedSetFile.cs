/*
 * Wraps one shared file (name, project, bytes and client id) as a command that Build serializes,
 * Decode parses back and Execute hands to attached handlers. The static AddEvent overloads call
 * addCommand first, which registers a blank prototype with GCommands under Commandid, and then
 * pass the handler to GCommands. The instance AddEvent and RemoveEvent overloads change the
 * private onCommand delegate that Execute invokes. Build and Decode use the same field order, so a
 * change to one must be mirrored in the other.
 */
namespace GServer
{
	using System;
	using System.Text;
	using System.Collections.Generic;
	using GCL;

	/// <summary>
	/// As a struct, every assignment or boxing to IGCommand copies it, including the onCommand
	/// delegate, so handlers added to one copy are not seen by copies made before that.
	/// </summary>
	public struct ComSharedSetFile:IGCommand
	{
		private IGConnection cl;
		/// <summary>
		/// Handler chain run by both Execute overloads; while it is null, Execute neither decodes
		/// nor calls anything.
		/// </summary>
		private _ComSharedSetFileEvent onCommand;
		public String FileName;
		/// <summary>
		/// Only the binary Build and Decode carry this field; the WebSocket form, the field lists
		/// and BuildToString do not include it, so it stays null after a WebSocket decode.
		/// </summary>
		public String ProjectName;
		public byte[] FileData;
		public UIN ClientID;
		public static string Commandname
		{
			get
			{
				return "ComSharedSetFile";
			}
		}
		public static UIN Commandid
		{
			get
			{
				return UIN.LoadFromString("55AB05D63A400002");
			}
		}
		///<summary>
		/// UIN标识符类型说明:
		///标识符第一、二位十六进制数表示对象类型：
		/// Command=55;
		/// Object =AA;
		/// Event  =71;
		/// Property=1A;
		/// Menu  =35;
		/// Field	=4D;
		/// Link =95;
		/// 标识符第三、四位十六进制数表示父级对象所属模块ID。
		/// 标识符第五、六位十六进制数表示ID所属模块，默认为0，表示自身为模块
		/// 标识符第七、八位十六进制数表示模块下的父级对象。
		/// 标识符从第九位开始表示对象自身ID。
		///</summary>
		public UIN CommandID
		{
			get
			{
				return ComSharedSetFile.Commandid;
			}
		}
		/// <summary>
		/// Second item of both wire forms, restored by Decode; FillCommand leaves it at its
		/// default.
		/// </summary>
		public UIN CommandToID { get; set; }
		public String CommandName
		{
			get
			{
				return ComSharedSetFile.Commandname;
			}
		}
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
		
		public override string ToString()
		{
			return ComSharedSetFile.Commandname;
		}
		
        public string[] GetFieldValueList(String trueValue, String falseValue)
        {
        	return new String[]{GConvert.ObjectToString(this.FileName, trueValue, falseValue), GConvert.ObjectToString(this.FileData, trueValue, falseValue), GConvert.ObjectToString(this.ClientID, trueValue, falseValue)};
        }
        
        public string[] GetFieldNameList()
        {
        	return new String[]{"FileName", "FileData", "ClientID"};
        }
        
        /// <summary>
        /// Fields are read by position (0 FileName, 1 FileData, 2 ClientID). With fewer than three
        /// entries a blank command is returned, and the receiver itself is never changed.
        /// </summary>
        public IGCommand FillCommand(string[] fieldList)
        {
        	if(fieldList.Length >= 3)
        	{
        		ComSharedSetFile com = new ComSharedSetFile();
        		com.FileName = GConvert.StringToObject<String>(fieldList[0]);
        		com.FileData = GConvert.StringToObject<byte[]>(fieldList[1]);
        		com.ClientID = GConvert.StringToObject<UIN>(fieldList[2]);
        		return com;
        	}
        	return new ComSharedSetFile();
        }
        
        /// <summary>
        /// Keys are looked up in lower case, e.g. "filedata"; a missing key leaves that field at
        /// its default, and an empty dictionary gives a blank command.
        /// </summary>
        public IGCommand FillCommand(Dictionary<string, string> dic)
        {
			ComSharedSetFile com = new ComSharedSetFile();
        	if(dic.Count > 0)
        	{
	        	if(dic.ContainsKey("FileName".ToLower()))
	        	{
	        		com.FileName = GConvert.StringToObject<String>(dic["FileName".ToLower()]);
	        	}
        		if(dic.ContainsKey("FileData".ToLower()))
	        	{
	        		com.FileData = GConvert.StringToObject<byte[]>(dic["FileData".ToLower()]);
	        	}
        		if(dic.ContainsKey("ClientID".ToLower()))
	        	{
	        		com.ClientID = GConvert.StringToObject<UIN>(dic["ClientID".ToLower()]);
	        	}
        	}
        	return com;
        }
		
		/// <summary>
		/// Decodes only when a handler is attached, and sets the connection on the decoded copy
		/// before handlers run so they can read Client. Exceptions from decoding or from handlers
		/// are logged through GError instead of reaching the caller.
		/// </summary>
		public void Execute(IGConnection client, byte[] data)
		{
			try
			{
				if(onCommand != null)
				{
					ComSharedSetFile com = ComSharedSetFile.Decode(data);
					com.cl = client;
					onCommand(com);
				}
			}
			catch(Exception ex)
			{
				GError.AddError("ComSharedSetFile.Execute "+ ex.Message);
			}
		}
		public void Execute(IGCommand com)
		{
			try
			{
				if(onCommand != null && (com is ComSharedSetFile))
				{
					this.onCommand((ComSharedSetFile)com);
				}
			}
			catch(Exception ex)
			{
				GError.AddError("ComSharedSetFile.Execute(IGCommand) "+ ex.Message);
			}
		}
		
		public void ClearEvents()
		{
			this.onCommand = null;
		}
		/// <summary>
		/// The ContainsKey check makes repeated AddEvent calls register the blank prototype and its
		/// name only once.
		/// </summary>
		private static void addCommand()
		{
			if(!GCommands.ComList.ContainsKey(ComSharedSetFile.Commandid))
			{
				GCommands.AddCommand(ComSharedSetFile.Commandid, new ComSharedSetFile());
				GCommands.AddCommandName(ComSharedSetFile.Commandid,"ComSharedSetFile");
			}
		}
		
		public static void AddEvent(_ComSharedSetFileEvent comEvent, UIN objID)
		{
			addCommand();
			GCommands.Add<ComSharedSetFile,_ComSharedSetFileEvent>(ComSharedSetFile.Commandid, comEvent, objID);
		}
		
		public static void AddEvent(_ComSharedSetFileEvent comEvent)
		{
			addCommand();
			GCommands.Add<_ComSharedSetFileEvent>(ComSharedSetFile.Commandid, comEvent);
		}
		
		public static void RemoveEvent(_ComSharedSetFileEvent comEvent, UIN objID)
		{
			GCommands.Remove<_ComSharedSetFileEvent>(ComSharedSetFile.Commandid,comEvent,objID);
		}
		
		public static void RemoveEvent(_ComSharedSetFileEvent comEvent)
		{
			GCommands.Remove<_ComSharedSetFileEvent>(ComSharedSetFile.Commandid,comEvent);
		}
		
		/// <summary>
		/// The cast goes through Object because a generic T cannot be cast straight to the delegate
		/// type; values of other types are ignored.
		/// </summary>
		public void AddEvent<T>(T e)
		{
			if(e is _ComSharedSetFileEvent)
			{
				this.onCommand += (_ComSharedSetFileEvent)((Object)e);
			}
		}
		public void RemoveEvent<T>(T e)
		{
			if(e is _ComSharedSetFileEvent)
			{
				this.onCommand -= (_ComSharedSetFileEvent)((Object)e);
			}
		}
		
		/// <summary>
		/// -remove the dm events
		/// </summary>
		/// <param name="dmid">dm</param>
		public void RemoveModuleEvents(UIN dmid)
		{
			GCommands.RemoveByModule(dmid);
		}
		
		/// <summary>
		/// Under ComLocker the handler is first listed for module dmid, creating that list on first
		/// use, and then attached, so RemoveModuleEvents or RemoveEvent(dmid, e) can find it later.
		/// </summary>
		public void AddEvent<T>(UIN dmid, T e)
		{
			if(e is _ComSharedSetFileEvent)
			{
				lock(GCommands.ComLocker)
				{
					if(!GCommands.OnCommandList.ContainsKey(dmid)) GCommands.OnCommandList[dmid] = new List<GModuleCommandItem>();
					
					GCommands.OnCommandList[dmid].Add(new GModuleCommandItem(){CommandID = this.CommandID, CommandEvent = e});
					
					this.onCommand += (_ComSharedSetFileEvent)((Object)e);
				}
			}
		}
		public void RemoveEvent<T>(UIN dmid, T e)
		{
			_ComSharedSetFileEvent et = e as _ComSharedSetFileEvent;
			// The handler is detached only if GCommands confirms it removed the module entry,
			// which keeps onCommand and the module list in step.
			lock (GCommands.ComLocker) if (et != null && GCommands.RemoveModuleItem(dmid, CommandID, e)) onCommand -= et;
		}
		
		/// <summary>
		/// Binary layout: command id, then CommandToID, FileName, ProjectName, FileData and
		/// ClientID in optimized form; Decode reads the same order, so a change here needs the same
		/// change there.
		/// </summary>
		public byte[] Build()
		{
			using(GBufferWriter bw = new GBufferWriter())
			{
				bw.Write(this.CommandID);
				bw.WriteOptimized(this.CommandToID);
				bw.WriteOptimized(this.FileName);
				bw.WriteOptimized(this.ProjectName);
				bw.WriteOptimized(this.FileData);
				bw.WriteOptimized(this.ClientID);
				return bw.ToArray();
			}
		}
		public byte[] Build(GProtocolType pType)
		{
			if(pType == GProtocolType.TCP)
			{
				return Build();
			}
			else if(pType == GProtocolType.WebSocket)
			{
				return Encoding.UTF8.GetBytes(GWebSocketProtocol.COM_CHAR_FIRST + this.CommandID.ToString() + GWebSocketProtocol.COM_CHAR_VALUE + GWebSocketProtocol.BuildValue(this.CommandToID) + GWebSocketProtocol.COM_CHAR_VALUE + GWebSocketProtocol.BuildValue(this.FileName) + GWebSocketProtocol.COM_CHAR_VALUE + GWebSocketProtocol.BuildValue(this.FileData) + GWebSocketProtocol.COM_CHAR_VALUE + GWebSocketProtocol.BuildValue(this.ClientID) + GWebSocketProtocol.COM_CHAR_END);
			}
			return null;
		}
		public String BuildToString()
		{
			// Nulls are replaced on this struct before formatting, so the call changes the fields
			// it reads.
			if(this.FileName == null) this.FileName = "";
			if(this.ClientID == null) this.ClientID = UIN.EmptyUin;
			String kv = "{";
			kv += "\"filename\":\"" + this.FileName.Replace("\"","\\\"") + "\"";
			kv += ",\"filedata\":\"" + GConvert.ObjectToString(this.FileData, null, null).Replace("\"","\\\"") + "\"";
			kv += ",\"clientid\":\"" + this.ClientID.ToString().Replace("\"","\\\"") + "\"";
			kv += "}";
			return kv;
		}
		public static ComSharedSetFile Decode(byte[] data)
		{
			if(GWebSocketProtocol.IsWebSocketProtocolData(data))
			{
				string sv = Encoding.UTF8.GetString(data);
				ComSharedSetFile cd = new ComSharedSetFile();
				GWebSocketProtocol.GetNextValue(ref sv);
				cd.CommandToID = (UIN)GWebSocketProtocol.GetNextValue(ref sv);
				cd.FileName = GWebSocketProtocol.GetNextValue(ref sv);
				// On web sockets the file bytes travel as base64 text.
				cd.FileData = Convert.FromBase64String(GWebSocketProtocol.GetNextValue(ref sv));
				cd.ClientID = (UIN)GWebSocketProtocol.GetNextValue(ref sv);
				return cd;
			}
			else
			{
				using(GBufferReader br = new GBufferReader(data))
				{
					// Skips the command id that Build writes first; it is not stored in the
					// struct.
					br.ReadUIN();
					
				ComSharedSetFile cd = new ComSharedSetFile();
				cd.cl = null;
				cd.CommandToID = br.ReadOptimizedUIN();
				cd.FileName = br.ReadOptimizedString();
				cd.ProjectName = br.ReadOptimizedString();
				cd.FileData = br.ReadOptimizedBytes();
				cd.ClientID = br.ReadOptimizedUIN();
					return cd;
				}
			}
		}
		
	}
}
