/*
 * A command struct carrying one FileName, registered with GCommands under a fixed UIN id. Build
 * turns it into binary for TCP or delimited text for WebSocket, and Decode reads either form back.
 * Execute decodes incoming bytes and hands the copy, stamped with its connection, to the handlers
 * in onCommand. The static AddEvent overloads register a prototype instance before attaching a
 * handler.
 */
namespace GServer
{
	using System;
	using System.Text;
	using System.Collections.Generic;
	using GCL;

	/// <summary>
	/// Request for shared files: FileName names one, "*" asks for all; the server answers with one
	/// ComSharedSetFile per file. Over TCP its fields are CommandID, CommandToID, FileName.
	/// </summary>
	public struct ComSharedGetFile:IGCommand
	{
		/// <summary>
		/// The connection a decoded command arrived on; Execute sets it on the copy handed to
		/// handlers.
		/// </summary>
		private IGConnection cl;
		/// <summary>
		/// A struct copy takes this delegate as it was at copy time, so handlers added to the
		/// original later are not on the copy.
		/// </summary>
		private _ComSharedGetFileEvent onCommand;
		public String FileName;
		public static string Commandname
		{
			get
			{
				return "ComSharedGetFile";
			}
		}
		/// <summary>
		/// Built from the string on every call; this UIN is both the GCommands key and the first
		/// field Build writes.
		/// </summary>
		public static UIN Commandid
		{
			get
			{
				return UIN.LoadFromString("55AB05D63A400003");
			}
		}
		public UIN CommandID
		{
			get
			{
				return ComSharedGetFile.Commandid;
			}
		}
		public UIN CommandToID { get; set; }
		public String CommandName
		{
			get
			{
				return ComSharedGetFile.Commandname;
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
			return ComSharedGetFile.Commandname;
		}
		
        public string[] GetFieldValueList(String trueValue, String falseValue)
        {
        	return new String[]{GConvert.ObjectToString(this.FileName, trueValue, falseValue)};
        }
        
        public string[] GetFieldNameList()
        {
        	return new String[]{"FileName"};
        }
        
        /// <summary>
        /// Values are positional, in GetFieldNameList order; fewer than one value gives an empty
        /// command, and extra values are ignored.
        /// </summary>
        public IGCommand FillCommand(string[] fieldList)
        {
        	if(fieldList.Length >= 1)
        	{
        		ComSharedGetFile com = new ComSharedGetFile();
        		com.FileName = GConvert.StringToObject<String>(fieldList[0]);
        		return com;
        	}
        	return new ComSharedGetFile();
        }
        
        /// <summary>
        /// The key is looked up in lowercase ("filename"), so a dictionary with other casing leaves
        /// FileName null, as does an empty one.
        /// </summary>
        public IGCommand FillCommand(Dictionary<string, string> dic)
        {
			ComSharedGetFile com = new ComSharedGetFile();
        	if(dic.Count > 0)
        	{
	        	if(dic.ContainsKey("FileName".ToLower()))
	        	{
	        		com.FileName = GConvert.StringToObject<String>(dic["FileName".ToLower()]);
	        	}
        	}
        	return com;
        }
		
		/// <summary>
		/// Decoding happens only when a handler exists, and a decode or handler exception goes to
		/// GError instead of propagating to the caller.
		/// </summary>
		public void Execute(IGConnection client, byte[] data)
		{
			try
			{
				if(onCommand != null)
				{
					ComSharedGetFile com = ComSharedGetFile.Decode(data);
					com.cl = client;
					onCommand(com);
				}
			}
			catch(Exception ex)
			{
				GError.AddError("ComSharedGetFile.Execute "+ ex.Message);
			}
		}
		/// <summary>
		/// An already built command is passed on unchanged; a command of another type is ignored.
		/// </summary>
		public void Execute(IGCommand com)
		{
			try
			{
				if(onCommand != null && (com is ComSharedGetFile))
				{
					this.onCommand((ComSharedGetFile)com);
				}
			}
			catch(Exception ex)
			{
				GError.AddError("ComSharedGetFile.Execute(IGCommand) "+ ex.Message);
			}
		}
		
		public void ClearEvents()
		{
			this.onCommand = null;
		}
		/// <summary>
		/// Stores a prototype once per id, checked with ContainsKey, so repeated AddEvent calls do
		/// not add it twice.
		/// </summary>
		private static void addCommand()
		{
			if(!GCommands.ComList.ContainsKey(ComSharedGetFile.Commandid))
			{
				GCommands.AddCommand(ComSharedGetFile.Commandid, new ComSharedGetFile());
				GCommands.AddCommandName(ComSharedGetFile.Commandid,"ComSharedGetFile");
			}
		}
		
		public static void AddEvent(_ComSharedGetFileEvent comEvent, UIN objID)
		{
			addCommand();
			GCommands.Add<ComSharedGetFile,_ComSharedGetFileEvent>(ComSharedGetFile.Commandid, comEvent, objID);
		}
		
		public static void AddEvent(_ComSharedGetFileEvent comEvent)
		{
			addCommand();
			GCommands.Add<_ComSharedGetFileEvent>(ComSharedGetFile.Commandid, comEvent);
		}
		
		public static void RemoveEvent(_ComSharedGetFileEvent comEvent, UIN objID)
		{
			GCommands.Remove<_ComSharedGetFileEvent>(ComSharedGetFile.Commandid,comEvent,objID);
		}
		
		public static void RemoveEvent(_ComSharedGetFileEvent comEvent)
		{
			GCommands.Remove<_ComSharedGetFileEvent>(ComSharedGetFile.Commandid,comEvent);
		}
		
		/// <summary>
		/// A handler of any other delegate type is silently ignored.
		/// </summary>
		public void AddEvent<T>(T e)
		{
			if(e is _ComSharedGetFileEvent)
			{
				this.onCommand += (_ComSharedGetFileEvent)((Object)e);
			}
		}
		public void RemoveEvent<T>(T e)
		{
			if(e is _ComSharedGetFileEvent)
			{
				this.onCommand -= (_ComSharedGetFileEvent)((Object)e);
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
		/// The record in OnCommandList and the delegate change together under ComLocker, so
		/// RemoveEvent(dmid, e) finds what was added here.
		/// </summary>
		public void AddEvent<T>(UIN dmid, T e)
		{
			if(e is _ComSharedGetFileEvent)
			{
				lock(GCommands.ComLocker)
				{
					if(!GCommands.OnCommandList.ContainsKey(dmid)) GCommands.OnCommandList[dmid] = new List<GModuleCommandItem>();
					
					GCommands.OnCommandList[dmid].Add(new GModuleCommandItem(){CommandID = this.CommandID, CommandEvent = e});
					
					this.onCommand += (_ComSharedGetFileEvent)((Object)e);
				}
			}
		}
		public void RemoveEvent<T>(UIN dmid, T e)
		{
			_ComSharedGetFileEvent et = e as _ComSharedGetFileEvent;
			// The handler is detached only when RemoveModuleItem reports that it found the record
			// under dmid.
			lock(GCommands.ComLocker) if(et != null && GCommands.RemoveModuleItem(dmid, this.CommandID, e)) this.onCommand -= et;
		}
		
		/// <summary>
		/// CommandID is written plain, then CommandToID and FileName in optimized form; Decode
		/// reads them back in this order.
		/// </summary>
		public byte[] Build()
		{
			using(GBufferWriter bw = new GBufferWriter())
			{
				bw.Write(this.CommandID);
				bw.WriteOptimized(this.CommandToID);
				bw.WriteOptimized(this.FileName);
				return bw.ToArray();
			}
		}
		/// <summary>
		/// Any protocol other than TCP and WebSocket yields null.
		/// </summary>
		public byte[] Build(GProtocolType pType)
		{
			if(pType == GProtocolType.TCP)
			{
				return Build();
			}
			else if(pType == GProtocolType.WebSocket)
			{
				return Encoding.UTF8.GetBytes(GWebSocketProtocol.COM_CHAR_FIRST + this.CommandID.ToString() + GWebSocketProtocol.COM_CHAR_VALUE + GWebSocketProtocol.BuildValue(this.CommandToID) + GWebSocketProtocol.COM_CHAR_VALUE + GWebSocketProtocol.BuildValue(this.FileName) + GWebSocketProtocol.COM_CHAR_END);
			}
			return null;
		}
		public String BuildToString()
		{
			// Replaces a null FileName with "" on this instance itself.
			if(this.FileName == null) this.FileName = "";
			String kv = "{";
			// Only double quotes are escaped, e.g. FileName a"b gives {"filename":"a\"b"}.
			kv += "\"filename\":\"" + this.FileName.Replace("\"","\\\"") + "\"";
			kv += "}";
			return kv;
		}
		public static ComSharedGetFile Decode(byte[] data)
		{
			if(GWebSocketProtocol.IsWebSocketProtocolData(data))
			{
				string sv = Encoding.UTF8.GetString(data);
				ComSharedGetFile cd = new ComSharedGetFile();
				// Skips the command id, the first value.
				GWebSocketProtocol.GetNextValue(ref sv);
				cd.CommandToID = (UIN)GWebSocketProtocol.GetNextValue(ref sv);
				cd.FileName = GWebSocketProtocol.GetNextValue(ref sv);
				return cd;
			}
			else
			{
				using(GBufferReader br = new GBufferReader(data))
				{
					// The id is read and discarded; the caller has already chosen this type by it.
					br.ReadUIN();
					
				ComSharedGetFile cd = new ComSharedGetFile();
				// Execute fills the connection in after decoding.
				cd.cl = null;
				cd.CommandToID = br.ReadOptimizedUIN();
				cd.FileName = br.ReadOptimizedString();
					return cd;
				}
			}
		}
		
	}
}
