/*
 * Defines a network command that carries a client type and an optional donation price list, and
 * ties it to the GCommands registry. Static AddEvent registers a default instance under the fixed
 * command id once, then hands the handler to GCommands, and the registered instance collects
 * handlers in its private onCommand chain. Incoming bytes reach Execute, which decodes them with
 * Decode, stamps the copy with the sending connection and passes it to the subscribed handlers.
 * Build writes the fields in the same order Decode reads them, so the two must change together.
 */
using System;
using System.Collections.Generic;

namespace GServer
{
  /// <summary>
  /// Handlers receive the decoded command by value, so changes they make to its fields do not reach
  /// the caller's copy.
  /// </summary>
  public delegate void _ComPlatinaPriceListEvent(ComPlatinaPriceList command);

  public struct ComPlatinaPriceList : IGCommand
  {
    public static string Commandname
    {
      get
      {
        return ("ComPlatinaPriceList");
      }
    }

    /// <summary>
    /// Parsed anew on every access; Build writes it first and addCommand registers under it, so
    /// this one value identifies the command on both sides of Build and Decode.
    /// </summary>
    public static UIN Commandid
    {
      get
      {
        return UIN.LoadFromString("C797E4D911626D02");
      }
    }

    public UIN CommandID
    {
      get
      {
        return (Commandid);
      }

    }
    /// <summary>
    /// Target id; Build writes it with the optimized UIN encoding and Decode reads it back the same
    /// way.
    /// </summary>
    public UIN CommandToID { get; set; }

    public string CommandName
    {
      get { return Commandname; }
    }

    private IGConnection cl;
    public IGConnection Client
    {
      get { return cl; }
      set { cl = value; }
    }

    /// <summary>
    /// Handler chain for this instance; while it is null, Execute does nothing at all, not even
    /// decoding.
    /// </summary>
    private _ComPlatinaPriceListEvent onCommand;

    public TypeClient typeClient;
    public DonatePriceList price;

    public override string ToString()
    {
      return Commandname;
    }

    /// <summary>
    /// Both entries of the returned array stay null; no field is converted to text here.
    /// </summary>
    public string[] GetFieldValueList(string trueValue, string falseValue)
    {
      string[] result = new string[ 2 ];
    
      return result;
    }

    public string[] GetFieldNameList()
    {
      string[] result = new string[ 2 ];

      return result;
    }

    /// <summary>
    /// When enough fields are supplied, a default command is returned without reading any of them;
    /// otherwise a default command with an empty price list is returned.
    /// </summary>
    public IGCommand FillCommand(string[] fieldList)
    {
      // for make possible overload default creator for add only new field.
      if (fieldList.Length >= 2)
      {
        return default(ComPlatinaPriceList);
      }

      ComPlatinaPriceList empty = default(ComPlatinaPriceList);
      empty.price = new DonatePriceList();
      return empty;
    }

    /// <summary>
    /// Only the entry count is read, and the result always carries a fresh empty DonatePriceList; a
    /// null dictionary throws when Count is read.
    /// </summary>
    public IGCommand FillCommand(Dictionary<string, string> dic)
    {
      ComPlatinaPriceList result = default(ComPlatinaPriceList);
      int Count = dic.Count;
      if (result.price == null) { result.price = new DonatePriceList(); }
      return result;
    }

    /// <summary>
    /// Decode runs only when a handler exists; on the server any exception from decoding or from a
    /// handler is logged through GError and swallowed, while on a client it is rethrown.
    /// </summary>
    public void Execute(IGConnection client, byte[] data)
    {
      try
      {
        if (onCommand != null)
        {
          ComPlatinaPriceList command = ComPlatinaPriceList.Decode(data);
          // Decode leaves the connection null, so it is set here before handlers see the command.
          command.cl = client;

          onCommand(command);
        }
      }
      catch (Exception e)
      {
        if (GCommands.IsServer)
        {
          GError.AddError("ComPlatinaPriceList.Execute " + e.Message);
        }
        else
        {
          throw;
        }
      }
    }

    /// <summary>
    /// Used for commands already in object form; a command of another type is ignored rather than
    /// cast, and errors follow the same log-on-server, rethrow-on-client split as the byte version.
    /// </summary>
    public void Execute(IGCommand com)
    {
      try
      {
        if (onCommand != null && com is ComPlatinaPriceList)
        {
          onCommand((ComPlatinaPriceList)com);
        }
      }
      catch (Exception e)
      {
        if (GCommands.IsServer)
        {
          GError.AddError("ComPlatinaPriceList.Execute(IGCommand) " + e.Message);
        }
        else
        {
          throw;
        }
      }
    }

    public void ClearEvents()
    {
      onCommand = null;
    }

    /// <summary>
    /// The ContainsKey check means the default instance and its name are registered once, so
    /// repeated AddEvent calls only add handlers.
    /// </summary>
    private static void addCommand()
    {
      if (!GCommands.ComList.ContainsKey(Commandid))
      {
        GCommands.AddCommand(Commandid, default(ComPlatinaPriceList));
        GCommands.AddCommandName(Commandid, "ComPlatinaPriceList");
      }
    }

    /// <summary>
    /// Registration comes first so GCommands holds an instance for this id before the handler is
    /// attached to it.
    /// </summary>
    public static void AddEvent(_ComPlatinaPriceListEvent comEvent, UIN objID)
    {
      addCommand();
      GCommands.Add<ComPlatinaPriceList, _ComPlatinaPriceListEvent>(Commandid, comEvent, objID);
    }

    public static void AddEvent(_ComPlatinaPriceListEvent comEvent)
    {
      addCommand();
      GCommands.Add<_ComPlatinaPriceListEvent>(Commandid, comEvent);
    }

    public static void RemoveEvent(_ComPlatinaPriceListEvent comEvent, UIN objID)
    {
      GCommands.Remove<_ComPlatinaPriceListEvent>(Commandid, comEvent, objID);
    }

    public static void RemoveEvent(_ComPlatinaPriceListEvent comEvent)
    {
      GCommands.Remove<_ComPlatinaPriceListEvent>(Commandid, comEvent);
    }

    /// <summary>
    /// Handlers of any other delegate type are silently ignored; the cast through object is needed
    /// because a generic T cannot be cast to the delegate type directly.
    /// </summary>
    public void AddEvent<T>(T e)
    {
      if (e is _ComPlatinaPriceListEvent)
      {
        onCommand += (_ComPlatinaPriceListEvent)((object)e);
      }
    }

    public void RemoveEvent<T>(T e)
    {
      if (e is _ComPlatinaPriceListEvent)
      {
        onCommand -= (_ComPlatinaPriceListEvent)((object)e);
      }
    }

    /// <summary>
    /// Delegates wholly to GCommands.RemoveByModule; this instance's onCommand is not touched here.
    /// </summary>
    public void RemoveModuleEvents(UIN dmid)
    {
      GCommands.RemoveByModule(dmid);
    }

    /// <summary>
    /// Under one lock on GCommands.ComLocker, creates the module's list on first use, records the
    /// handler with this command id and subscribes it, so the module record and the delegate chain
    /// change together.
    /// </summary>
    public void AddEvent<T>(UIN dmid, T e)
    {
      if (e is _ComPlatinaPriceListEvent)
      {
        lock (GCommands.ComLocker)
        {
          if (!GCommands.OnCommandList.ContainsKey(dmid))
          {
            GCommands.OnCommandList[dmid] = new List<GModuleCommandItem>();
          }

          GCommands.OnCommandList[dmid].Add(new GModuleCommandItem() { CommandID = CommandID, CommandEvent = e });
          onCommand += (_ComPlatinaPriceListEvent)((object)e);
        }
      }
    }

    /// <summary>
    /// The handler is unsubscribed only when RemoveModuleItem reports it removed the module record,
    /// which keeps the chain in step with the module lists; a handler of another type leaves both
    /// untouched.
    /// </summary>
    public void RemoveEvent<T>(UIN dmid, T e)
    {
      _ComPlatinaPriceListEvent comEvent = e as _ComPlatinaPriceListEvent;
      lock (GCommands.ComLocker) if (comEvent != null && GCommands.RemoveModuleItem(dmid, CommandID, e)) onCommand -= comEvent;
    }

    /// <summary>
    /// Сериализация параметров команды
    /// </summary>
    /// <returns></returns>
    public byte[] Build()
    {
      using (GBufferWriter bw = new GBufferWriter())
      {
        bw.Write(this.CommandID);
        bw.WriteOptimized(this.CommandToID);
        
        // The enum goes out as a 32-bit int and Decode casts it back, so a number not named in
        // TypeClient still decodes without error.
        bw.Write((int)typeClient);
        
		// A null list is marked by writing UIN.EmptyUin where the class id would go; otherwise the
		// class id precedes the list body so the reader can tell the type.
		if (price == null)
        {
          bw.Write(UIN.EmptyUin);
        }
        else
        {
          bw.Write(price.ClassID);
          price.Serialize(bw);
        }

        return (bw.ToArray());
      }
    }
    /// <summary>
    /// Сериализация команды в протоколе <see cref="GProtocolType"/>
    /// </summary>
    /// <param name="pType">Протокол для сериализации</param>
    /// <returns></returns>
    public byte[] Build(GProtocolType pType)
    {
      // Only the binary protocol is handled; every other protocol yields null, so callers must
      // check the result.
      if (pType == GProtocolType.Binary)
      {
        return Build();
      }

      return null;
    }

    /// <summary>
    /// Сериализация команды в строку.
    /// </summary>
    /// <returns></returns>
    public string BuildToString()
    {
      // The null price is replaced on this instance, yet the string built below is always {} and
      // holds no field.
      if (price == null)
      {
        price = new DonatePriceList();
      }
            
      string res = "{";
      
      res += "}";

      return (res);
    }


    /// <summary>
    ///  Декодирование команды из массива
    /// </summary>
    /// <param name="data">массив для декодации</param>
    /// <returns></returns>
    public static ComPlatinaPriceList Decode(byte[] data)
    {
      ComPlatinaPriceList result;

      using (GBufferReader br = new GBufferReader(data))
      {
        // Consumes and discards the command id that Build writes first.
        br.ReadUIN("Command = ComPlatinaPriceList.Pusto");
        result = default(ComPlatinaPriceList);
        result.cl = null;
        result.CommandToID = br.ReadOptimizedUIN("Command = ComPlatinaPriceList.CommandToID");
        
		
        result.typeClient = (TypeClient)br.ReadInt32();
		// GObjectManager.Deserialize reads the marker and body that Build writes; the cast throws
		// if the object read is some other type.
		result.price = (DonatePriceList)GObjectManager.Deserialize(br); // can be null

        return (result);
      }
    }
  }
}
