/*
 * Carries a single file name as a command, built into binary or WebSocket bytes by Build and read
 * back by Decode. Handlers are attached through the static AddEvent overloads, which register the
 * prototype with GCommands, or through the instance overloads, which change onCommand directly.
 * Execute decodes incoming bytes and passes the result to those handlers.
 */
namespace GServer
{
	using System;
	using System.Text;
	using System.Collections.Generic;
	using GCL;

	public struct ComSharedUpdateFile:IGCommand
	{
		private IGConnection cl;
		private _ComSharedUpdateFileEvent onCommand;
		/// <summary>
		/// The only payload field; both wire forms carry it right after CommandToID.
		/// </summary>
		public String FileName;
		public static string Commandname
		{
			get
			{
				return "ComSharedUpdateFile";
			}
		}
		public static UIN Commandid
		{
			get
			{
				return UIN.LoadFromString("813A055564030064");
			}
		}
		public UIN CommandID
		{
			get
			{
				return ComSharedUpdateFile.Commandid;
			}
		}
		public UIN CommandToID { get; set; }
		public String CommandName
		{
			get
			{
				return ComSharedUpdateFile.Commandname;
			}
		}
		/// <summary>
		/// Filled by Execute from the receiving connection; it is null after Decode alone.
		/// </summary>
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
			return ComSharedUpdateFile.Commandname;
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
        /// Only index 0 is read; an empty array gives a command whose FileName is null.
        /// </summary>
        public IGCommand FillCommand(string[] fieldList)
        {
        	if(fieldList.Length >= 1)
        	{
        		ComSharedUpdateFile com = new ComSharedUpdateFile();
        		com.FileName = GConvert.StringToObject<String>(fieldList[0]);
        		return com;
        	}
        	return new ComSharedUpdateFile();
        }
        
        /// <summary>
        /// Looks for the key "filename"; without it, or with an empty dictionary, FileName stays
        /// null.
        /// </summary>
        public IGCommand FillCommand(Dictionary<string, string> dic)
        {
			ComSharedUpdateFile com = new ComSharedUpdateFile();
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
		/// A throw in Decode or in any handler is logged with GError and swallowed, so the caller
		/// never sees it.
		/// </summary>
		public void Execute(IGConnection client, byte[] data)
		{
			try
			{
				if(onCommand != null)
				{
					ComSharedUpdateFile com = ComSharedUpdateFile.Decode(data);
					com.cl = client;
					onCommand(com);
				}
			}
			catch(Exception ex)
			{
				GError.AddError("ComSharedUpdateFile.Execute "+ ex.Message);
			}
		}
		/// <summary>
		/// Runs handlers on a command that already exists; other command types are ignored.
		/// </summary>
		public void Execute(IGCommand com)
		{
			try
			{
				if(onCommand != null && (com is ComSharedUpdateFile))
				{
					this.onCommand((ComSharedUpdateFile)com);
				}
			}
			catch(Exception ex)
			{
				GError.AddError("ComSharedUpdateFile.Execute(IGCommand) "+ ex.Message);
			}
		}
		
		public void ClearEvents()
		{
			this.onCommand = null;
		}
		/// <summary>
		/// Adds the blank prototype and its name to GCommands only if the id is not there yet.
		/// </summary>
		private static void addCommand()
		{
			if(!GCommands.ComList.ContainsKey(ComSharedUpdateFile.Commandid))
			{
				GCommands.AddCommand(ComSharedUpdateFile.Commandid, new ComSharedUpdateFile());
				GCommands.AddCommandName(ComSharedUpdateFile.Commandid,"ComSharedUpdateFile");
			}
		}
		
		/// <summary>
		/// Ensures the prototype exists before the handler is handed over together with objID.
		/// </summary>
		public static void AddEvent(_ComSharedUpdateFileEvent comEvent, UIN objID)
		{
			addCommand();
			GCommands.Add<ComSharedUpdateFile,_ComSharedUpdateFileEvent>(ComSharedUpdateFile.Commandid, comEvent, objID);
		}
		
		public static void AddEvent(_ComSharedUpdateFileEvent comEvent)
		{
			addCommand();
			GCommands.Add<_ComSharedUpdateFileEvent>(ComSharedUpdateFile.Commandid, comEvent);
		}
		
		public static void RemoveEvent(_ComSharedUpdateFileEvent comEvent, UIN objID)
		{
			GCommands.Remove<_ComSharedUpdateFileEvent>(ComSharedUpdateFile.Commandid,comEvent,objID);
		}
		
		public static void RemoveEvent(_ComSharedUpdateFileEvent comEvent)
		{
			GCommands.Remove<_ComSharedUpdateFileEvent>(ComSharedUpdateFile.Commandid,comEvent);
		}
		
		/// <summary>
		/// Handlers of a non-matching type are ignored rather than rejected.
		/// </summary>
		public void AddEvent<T>(T e)
		{
			if(e is _ComSharedUpdateFileEvent)
			{
				this.onCommand += (_ComSharedUpdateFileEvent)((Object)e);
			}
		}
		public void RemoveEvent<T>(T e)
		{
			if(e is _ComSharedUpdateFileEvent)
			{
				this.onCommand -= (_ComSharedUpdateFileEvent)((Object)e);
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
		/// The module list entry and the delegate are changed together under ComLocker, so
		/// module-wide removal can find each handler attached this way.
		/// </summary>
		public void AddEvent<T>(UIN dmid, T e)
		{
			if(e is _ComSharedUpdateFileEvent)
			{
				lock(GCommands.ComLocker)
				{
					if(!GCommands.OnCommandList.ContainsKey(dmid)) GCommands.OnCommandList[dmid] = new List<GModuleCommandItem>();
					
					GCommands.OnCommandList[dmid].Add(new GModuleCommandItem(){CommandID = this.CommandID, CommandEvent = e});
					
					this.onCommand += (_ComSharedUpdateFileEvent)((Object)e);
				}
			}
		}
		/// <summary>
		/// A handler of the wrong type, or one GCommands does not find for dmid, leaves onCommand
		/// untouched.
		/// </summary>
		public void RemoveEvent<T>(UIN dmid, T e)
		{
			_ComSharedUpdateFileEvent et = e as _ComSharedUpdateFileEvent;
			lock (GCommands.ComLocker) if (et != null && GCommands.RemoveModuleItem(dmid, CommandID, e)) onCommand -= et;
		}
		
		/// <summary>
		/// Binary layout: command id, CommandToID, FileName; Decode expects exactly this order.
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
		/// Returns null for protocols other than TCP and WebSocket.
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
			// A null FileName is set to empty on this struct, so the output is then
			// {"filename":""}.
			if(this.FileName == null) this.FileName = "";
			String kv = "{";
			kv += "\"filename\":\"" + this.FileName.Replace("\"","\\\"") + "\"";
			kv += "}";
			return kv;
		}
		public static ComSharedUpdateFile Decode(byte[] data)
		{
			if(GWebSocketProtocol.IsWebSocketProtocolData(data))
			{
				string sv = Encoding.UTF8.GetString(data);
				ComSharedUpdateFile cd = new ComSharedUpdateFile();
				GWebSocketProtocol.GetNextValue(ref sv);
				cd.CommandToID = (UIN)GWebSocketProtocol.GetNextValue(ref sv);
				cd.FileName = GWebSocketProtocol.GetNextValue(ref sv);
				return cd;
			}
			else
			{
				using(GBufferReader br = new GBufferReader(data))
				{
					br.ReadUIN();
					
				ComSharedUpdateFile cd = new ComSharedUpdateFile();
				// Client stays null until Execute assigns the connection.
				cd.cl = null;
				cd.CommandToID = br.ReadOptimizedUIN();
				cd.FileName = br.ReadOptimizedString();
					return cd;
				}
			}
		}
		
	}
}
