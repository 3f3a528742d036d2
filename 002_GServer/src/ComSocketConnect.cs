/*
 * Carries one connection id as a command. Build writes it as binary or WebSocket text, Decode
 * reverses either form, and Execute decodes incoming bytes before passing the result to the
 * handlers held in onCommand. Handlers come either through the static AddEvent overloads, which
 * register the prototype with GCommands first, or through the instance overloads, some of which
 * also record a module entry.
 */
namespace GServer
{
	using System;
	using System.Text;
	using System.Collections.Generic;
	using GCL;

	public struct ComSocketConnect:IGCommand
	{
		private IGConnection cl;
		private _ComSocketConnectEvent onCommand;
		/// <summary>
		/// The only payload field; both wire forms carry it after CommandToID.
		/// </summary>
		public UIN ConnectionID;
		public static string Commandname
		{
			get
			{
				return "ComSocketConnect";
			}
		}
		public static UIN Commandid
		{
			get
			{
				return UIN.LoadFromString("4B6859A56228BBE2");
			}
		}
		public UIN CommandID
		{
			get
			{
				return ComSocketConnect.Commandid;
			}
		}
		public UIN CommandToID { get; set; }
		public String CommandName
		{
			get
			{
				return ComSocketConnect.Commandname;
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
			return ComSocketConnect.Commandname;
		}
		
        public string[] GetFieldValueList(String trueValue, String falseValue)
        {
        	return new String[]{GConvert.ObjectToString(this.ConnectionID, trueValue, falseValue)};
        }
        
        public string[] GetFieldNameList()
        {
        	return new String[]{"ConnectionID"};
        }
        
        /// <summary>
        /// Only index 0 is read, through GConvert's UIN conversion; an empty array gives a blank
        /// command.
        /// </summary>
        public IGCommand FillCommand(string[] fieldList)
        {
        	if(fieldList.Length >= 1)
        	{
        		ComSocketConnect com = new ComSocketConnect();
        		com.ConnectionID = GConvert.StringToObject<UIN>(fieldList[0]);
        		return com;
        	}
        	return new ComSocketConnect();
        }
        
        /// <summary>
        /// Uses the key "connectionid"; an absent key or an empty dictionary leaves ConnectionID at
        /// its default.
        /// </summary>
        public IGCommand FillCommand(Dictionary<string, string> dic)
        {
			ComSocketConnect com = new ComSocketConnect();
        	if(dic.Count > 0)
        	{
	        	if(dic.ContainsKey("ConnectionID".ToLower()))
	        	{
	        		com.ConnectionID = GConvert.StringToObject<UIN>(dic["ConnectionID".ToLower()]);
	        	}
        	}
        	return com;
        }
		
		/// <summary>
		/// Decoding is skipped when no handler is attached; a decode failure or handler exception
		/// is logged and not rethrown.
		/// </summary>
		public void Execute(IGConnection client, byte[] data)
		{
			try
			{
				if(onCommand != null)
				{
					ComSocketConnect com = ComSocketConnect.Decode(data);
					com.cl = client;
					onCommand(com);
				}
			}
			catch(Exception ex)
			{
				GError.AddError("ComSocketConnect.Execute "+ ex.Message);
			}
		}
		/// <summary>
		/// Passes an existing command straight to the handlers; commands of other types are
		/// ignored.
		/// </summary>
		public void Execute(IGCommand com)
		{
			try
			{
				if(onCommand != null && (com is ComSocketConnect))
				{
					this.onCommand((ComSocketConnect)com);
				}
			}
			catch(Exception ex)
			{
				GError.AddError("ComSocketConnect.Execute(IGCommand) "+ ex.Message);
			}
		}
		
		public void ClearEvents()
		{
			this.onCommand = null;
		}
		/// <summary>
		/// Guards against registering the prototype twice when AddEvent is called again.
		/// </summary>
		private static void addCommand()
		{
			if(!GCommands.ComList.ContainsKey(ComSocketConnect.Commandid))
			{
				GCommands.AddCommand(ComSocketConnect.Commandid, new ComSocketConnect());
				GCommands.AddCommandName(ComSocketConnect.Commandid,"ComSocketConnect");
			}
		}
		
		/// <summary>
		/// Registers the prototype before handing the handler and objID to GCommands.
		/// </summary>
		public static void AddEvent(_ComSocketConnectEvent comEvent, UIN objID)
		{
			addCommand();
			GCommands.Add<ComSocketConnect,_ComSocketConnectEvent>(ComSocketConnect.Commandid, comEvent, objID);
		}
		
		public static void AddEvent(_ComSocketConnectEvent comEvent)
		{
			addCommand();
			GCommands.Add<_ComSocketConnectEvent>(ComSocketConnect.Commandid, comEvent);
		}
		
		public static void RemoveEvent(_ComSocketConnectEvent comEvent, UIN objID)
		{
			GCommands.Remove<_ComSocketConnectEvent>(ComSocketConnect.Commandid,comEvent,objID);
		}
		
		public static void RemoveEvent(_ComSocketConnectEvent comEvent)
		{
			GCommands.Remove<_ComSocketConnectEvent>(ComSocketConnect.Commandid,comEvent);
		}
		
		/// <summary>
		/// Only delegates of _ComSocketConnectEvent are attached; anything else is ignored without
		/// error.
		/// </summary>
		public void AddEvent<T>(T e)
		{
			if(e is _ComSocketConnectEvent)
			{
				this.onCommand += (_ComSocketConnectEvent)((Object)e);
			}
		}
		public void RemoveEvent<T>(T e)
		{
			if(e is _ComSocketConnectEvent)
			{
				this.onCommand -= (_ComSocketConnectEvent)((Object)e);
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
		/// Both the per-module list and onCommand change under ComLocker; the list for dmid is
		/// created on first use.
		/// </summary>
		public void AddEvent<T>(UIN dmid, T e)
		{
			if(e is _ComSocketConnectEvent)
			{
				lock(GCommands.ComLocker)
				{
					if(!GCommands.OnCommandList.ContainsKey(dmid)) GCommands.OnCommandList[dmid] = new List<GModuleCommandItem>();
					
					GCommands.OnCommandList[dmid].Add(new GModuleCommandItem(){CommandID = this.CommandID, CommandEvent = e});
					
					this.onCommand += (_ComSocketConnectEvent)((Object)e);
				}
			}
		}
		/// <summary>
		/// onCommand changes only when GCommands reports that the module entry was removed.
		/// </summary>
		public void RemoveEvent<T>(UIN dmid, T e)
		{
			_ComSocketConnectEvent et = e as _ComSocketConnectEvent;
			lock (GCommands.ComLocker) if (et != null && GCommands.RemoveModuleItem(dmid, CommandID, e)) onCommand -= et;
		}
		
		/// <summary>
		/// Binary layout: command id, CommandToID, ConnectionID; Decode reads them back in this
		/// order.
		/// </summary>
		public byte[] Build()
		{
			using(GBufferWriter bw = new GBufferWriter())
			{
				bw.Write(this.CommandID);
				bw.WriteOptimized(this.CommandToID);
				bw.WriteOptimized(this.ConnectionID);
				return bw.ToArray();
			}
		}
		/// <summary>
		/// Protocols other than TCP and WebSocket give null.
		/// </summary>
		public byte[] Build(GProtocolType pType)
		{
			if(pType == GProtocolType.TCP)
			{
				return Build();
			}
			else if(pType == GProtocolType.WebSocket)
			{
				return Encoding.UTF8.GetBytes(GWebSocketProtocol.COM_CHAR_FIRST + this.CommandID.ToString() + GWebSocketProtocol.COM_CHAR_VALUE + GWebSocketProtocol.BuildValue(this.CommandToID) + GWebSocketProtocol.COM_CHAR_VALUE + GWebSocketProtocol.BuildValue(this.ConnectionID) + GWebSocketProtocol.COM_CHAR_END);
			}
			return null;
		}
		public String BuildToString()
		{
			// A null ConnectionID is replaced with UIN.EmptyUin on this struct before it is turned
			// into text.
			if(this.ConnectionID == null) this.ConnectionID = UIN.EmptyUin;
			String kv = "{";
			kv += "\"connectionid\":\"" + this.ConnectionID.ToString().Replace("\"","\\\"") + "\"";
			kv += "}";
			return kv;
		}
		public static ComSocketConnect Decode(byte[] data)
		{
			if(GWebSocketProtocol.IsWebSocketProtocolData(data))
			{
				string sv = Encoding.UTF8.GetString(data);
				ComSocketConnect cd = new ComSocketConnect();
				GWebSocketProtocol.GetNextValue(ref sv);
				cd.CommandToID = (UIN)GWebSocketProtocol.GetNextValue(ref sv);
				// Relies on UIN's explicit conversion from the text value; a conversion failure
				// surfaces in Execute's catch.
				cd.ConnectionID = (UIN)GWebSocketProtocol.GetNextValue(ref sv);
				return cd;
			}
			else
			{
				using(GBufferReader br = new GBufferReader(data))
				{
					// Discards the leading command id before reading the fields.
					br.ReadUIN();
					
				ComSocketConnect cd = new ComSocketConnect();
				cd.cl = null;
				cd.CommandToID = br.ReadOptimizedUIN();
				cd.ConnectionID = br.ReadOptimizedUIN();
					return cd;
				}
			}
		}
		
	}
}
