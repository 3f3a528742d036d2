/*
 * Carries a single Int32 ping value as a command, with Build producing binary or WebSocket bytes
 * and Decode parsing either form back. Execute decodes received bytes, attaches the connection and
 * runs the handlers in onCommand. Handlers are registered either through the static AddEvent
 * overloads, which also ensure the prototype exists in GCommands, or through the instance
 * overloads.
 */
namespace GServer
{
	using System;
	using System.Text;
	using System.Collections.Generic;
	using GCL;

	public struct ComSocketPing:IGCommand
	{
		private IGConnection cl;
		private _ComSocketPingEvent onCommand;
		/// <summary>
		/// A plain Int32, so it can never be null; for that reason BuildToString has no null guard
		/// here, unlike the UIN and string fields of the other commands.
		/// </summary>
		public Int32 Ping;
		public static string Commandname
		{
			get
			{
				return "ComSocketPing";
			}
		}
		public static UIN Commandid
		{
			get
			{
				return UIN.LoadFromString("48ADED9F5483E5A2");
			}
		}
		public UIN CommandID
		{
			get
			{
				return ComSocketPing.Commandid;
			}
		}
		public UIN CommandToID { get; set; }
		public String CommandName
		{
			get
			{
				return ComSocketPing.Commandname;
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
			return ComSocketPing.Commandname;
		}
		
        public string[] GetFieldValueList(String trueValue, String falseValue)
        {
        	return new String[]{GConvert.ObjectToString(this.Ping, trueValue, falseValue)};
        }
        
        public string[] GetFieldNameList()
        {
        	return new String[]{"Ping"};
        }
        
        /// <summary>
        /// Only index 0 is read; an empty array gives a command with Ping 0.
        /// </summary>
        public IGCommand FillCommand(string[] fieldList)
        {
        	if(fieldList.Length >= 1)
        	{
        		ComSocketPing com = new ComSocketPing();
        		com.Ping = GConvert.StringToObject<Int32>(fieldList[0]);
        		return com;
        	}
        	return new ComSocketPing();
        }
        
        /// <summary>
        /// Uses the key "ping"; if the key is absent, or the dictionary is empty, Ping stays 0.
        /// </summary>
        public IGCommand FillCommand(Dictionary<string, string> dic)
        {
			ComSocketPing com = new ComSocketPing();
        	if(dic.Count > 0)
        	{
	        	if(dic.ContainsKey("Ping".ToLower()))
	        	{
	        		com.Ping = GConvert.StringToObject<Int32>(dic["Ping".ToLower()]);
	        	}
        	}
        	return com;
        }
		
		/// <summary>
		/// Does nothing while no handler is attached; errors from decoding or handlers are logged
		/// through GError.
		/// </summary>
		public void Execute(IGConnection client, byte[] data)
		{
			try
			{
				if(onCommand != null)
				{
					ComSocketPing com = ComSocketPing.Decode(data);
					com.cl = client;
					onCommand(com);
				}
			}
			catch(Exception ex)
			{
				GError.AddError("ComSocketPing.Execute "+ ex.Message);
			}
		}
		public void Execute(IGCommand com)
		{
			try
			{
				if(onCommand != null && (com is ComSocketPing))
				{
					this.onCommand((ComSocketPing)com);
				}
			}
			catch(Exception ex)
			{
				GError.AddError("ComSocketPing.Execute(IGCommand) "+ ex.Message);
			}
		}
		
		public void ClearEvents()
		{
			this.onCommand = null;
		}
		/// <summary>
		/// Registers the blank prototype and name only while the id is absent from ComList.
		/// </summary>
		private static void addCommand()
		{
			if(!GCommands.ComList.ContainsKey(ComSocketPing.Commandid))
			{
				GCommands.AddCommand(ComSocketPing.Commandid, new ComSocketPing());
				GCommands.AddCommandName(ComSocketPing.Commandid,"ComSocketPing");
			}
		}
		
		public static void AddEvent(_ComSocketPingEvent comEvent, UIN objID)
		{
			addCommand();
			GCommands.Add<ComSocketPing,_ComSocketPingEvent>(ComSocketPing.Commandid, comEvent, objID);
		}
		
		public static void AddEvent(_ComSocketPingEvent comEvent)
		{
			addCommand();
			GCommands.Add<_ComSocketPingEvent>(ComSocketPing.Commandid, comEvent);
		}
		
		public static void RemoveEvent(_ComSocketPingEvent comEvent, UIN objID)
		{
			GCommands.Remove<_ComSocketPingEvent>(ComSocketPing.Commandid,comEvent,objID);
		}
		
		public static void RemoveEvent(_ComSocketPingEvent comEvent)
		{
			GCommands.Remove<_ComSocketPingEvent>(ComSocketPing.Commandid,comEvent);
		}
		
		/// <summary>
		/// The cast goes through Object because T cannot be cast straight to the delegate type.
		/// </summary>
		public void AddEvent<T>(T e)
		{
			if(e is _ComSocketPingEvent)
			{
				this.onCommand += (_ComSocketPingEvent)((Object)e);
			}
		}
		public void RemoveEvent<T>(T e)
		{
			if(e is _ComSocketPingEvent)
			{
				this.onCommand -= (_ComSocketPingEvent)((Object)e);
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
		/// Records the handler under module dmid and attaches it within the same ComLocker section.
		/// </summary>
		public void AddEvent<T>(UIN dmid, T e)
		{
			if(e is _ComSocketPingEvent)
			{
				lock(GCommands.ComLocker)
				{
					if(!GCommands.OnCommandList.ContainsKey(dmid)) GCommands.OnCommandList[dmid] = new List<GModuleCommandItem>();
					
					GCommands.OnCommandList[dmid].Add(new GModuleCommandItem(){CommandID = this.CommandID, CommandEvent = e});
					
					this.onCommand += (_ComSocketPingEvent)((Object)e);
				}
			}
		}
		public void RemoveEvent<T>(UIN dmid, T e)
		{
			_ComSocketPingEvent et = e as _ComSocketPingEvent;
			// Detaches only after GCommands confirms it removed the module entry.
			lock (GCommands.ComLocker) if (et != null && GCommands.RemoveModuleItem(dmid, CommandID, e)) onCommand -= et;
		}
		
		/// <summary>
		/// Binary layout: command id, CommandToID, Ping; Decode reads ReadOptimizedInt32 at the
		/// same position.
		/// </summary>
		public byte[] Build()
		{
			using(GBufferWriter bw = new GBufferWriter())
			{
				bw.Write(this.CommandID);
				bw.WriteOptimized(this.CommandToID);
				bw.WriteOptimized(this.Ping);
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
				// Ping is written as text between the separators, after the id and CommandToID.
				return Encoding.UTF8.GetBytes(GWebSocketProtocol.COM_CHAR_FIRST + this.CommandID.ToString() + GWebSocketProtocol.COM_CHAR_VALUE + GWebSocketProtocol.BuildValue(this.CommandToID) + GWebSocketProtocol.COM_CHAR_VALUE + GWebSocketProtocol.BuildValue(this.Ping) + GWebSocketProtocol.COM_CHAR_END);
			}
			return null;
		}
		public String BuildToString()
		{
			String kv = "{";
			// With Ping 250 the result is {"ping":"250"}; the number is quoted like the other
			// commands' values.
			kv += "\"ping\":\"" + this.Ping.ToString().Replace("\"","\\\"") + "\"";
			kv += "}";
			return kv;
		}
		public static ComSocketPing Decode(byte[] data)
		{
			if(GWebSocketProtocol.IsWebSocketProtocolData(data))
			{
				string sv = Encoding.UTF8.GetString(data);
				ComSocketPing cd = new ComSocketPing();
				GWebSocketProtocol.GetNextValue(ref sv);
				cd.CommandToID = (UIN)GWebSocketProtocol.GetNextValue(ref sv);
				// Convert.ToInt32 throws on non-numeric text, which Execute catches and logs; a
				// null value gives 0.
				cd.Ping = Convert.ToInt32(GWebSocketProtocol.GetNextValue(ref sv));
				return cd;
			}
			else
			{
				using(GBufferReader br = new GBufferReader(data))
				{
					br.ReadUIN();
					
				ComSocketPing cd = new ComSocketPing();
				cd.cl = null;
				cd.CommandToID = br.ReadOptimizedUIN();
				cd.Ping = br.ReadOptimizedInt32();
					return cd;
				}
			}
		}
		
	}
}
