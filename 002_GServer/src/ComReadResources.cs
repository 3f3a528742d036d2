/*
 * Defines a network command whose only payload is an optional money list, together with the
 * handler wiring used by GCommands. Subscribers go through static AddEvent, which registers a
 * default instance under the fixed id on first use before handing the handler on, and that
 * instance keeps handlers in its private onCommand chain. Execute turns raw bytes into a command
 * through Decode, attaches the sending connection and calls the chain. Build and Decode share one
 * field order: command id, optimized target id, then the money list behind its class id or an
 * empty-id marker.
 */
using System;
using System.Collections.Generic;

namespace GServer
{
  /// <summary>
  /// Handlers get the command as a struct copy, so changes they make are not seen by the
  /// dispatcher.
  /// </summary>
  public delegate void _ComReadResourcesEvent(ComReadResources command);

  public struct ComReadResources : IGCommand
  {
    public static string Commandname
    {
      get
      {
        return ("ComReadResources");
      }
    }

    /// <summary>
    /// Parsed from its string on each access; Build writes it first and addCommand uses it as the
    /// registry key.
    /// </summary>
    public static UIN Commandid
    {
      get
      {
        return UIN.LoadFromString("E797E7351EC10602");
      }
    }

    public UIN CommandID
    {
      get
      {
        return (Commandid);
      }

    }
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
    /// Null until a handler is added; while null, Execute skips decoding entirely.
    /// </summary>
    private _ComReadResourcesEvent onCommand;

    /// <summary>
    /// May be null; Build and Decode carry that as an empty-id marker instead of a list body.
    /// </summary>
    public MoneyList money;

    public override string ToString()
    {
      return Commandname;
    }

    /// <summary>
    /// Returns a one-entry array whose entry stays null; the money list has no text form here.
    /// </summary>
    public string[] GetFieldValueList(string trueValue, string falseValue)
    {
      string[] result = new string[ 1 ];
    
      return result;
    }

    public string[] GetFieldNameList()
    {
      string[] result = new string[ 1 ];

      return result;
    }

    /// <summary>
    /// If any field is supplied, a default command is returned; an empty array gives a default
    /// command with an empty money list.
    /// </summary>
    public IGCommand FillCommand(string[] fieldList)
    {
      // for make possible overload default creator for add only new field.
      if (fieldList.Length >= 1)
      {
        return default(ComReadResources);
      }

      ComReadResources empty = default(ComReadResources);
      empty.money = new MoneyList();
      return empty;
    }

    /// <summary>
    /// Reads only the entry count and always returns a command holding an empty MoneyList; the
    /// dictionary must not be null.
    /// </summary>
    public IGCommand FillCommand(Dictionary<string, string> dic)
    {
      ComReadResources result = default(ComReadResources);
      int Count = dic.Count;
      if (result.money == null) { result.money = new MoneyList(); }
      return result;
    }

    /// <summary>
    /// Exceptions from Decode or from any handler are logged and swallowed when GCommands.IsServer
    /// is set, and rethrown otherwise.
    /// </summary>
    public void Execute(IGConnection client, byte[] data)
    {
      try
      {
        if (onCommand != null)
        {
          ComReadResources command = ComReadResources.Decode(data);
          // Decode clears the connection, so the sender is stamped here for handlers to see.
          command.cl = client;

          onCommand(command);
        }
      }
      catch (Exception e)
      {
        if (GCommands.IsServer)
        {
          GError.AddError("ComReadResources.Execute " + e.Message);
        }
        else
        {
          throw;
        }
      }
    }

    /// <summary>
    /// Skips commands of other types; error handling matches the byte version.
    /// </summary>
    public void Execute(IGCommand com)
    {
      try
      {
        if (onCommand != null && com is ComReadResources)
        {
          onCommand((ComReadResources)com);
        }
      }
      catch (Exception e)
      {
        if (GCommands.IsServer)
        {
          GError.AddError("ComReadResources.Execute(IGCommand) " + e.Message);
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
    /// Runs on every static AddEvent but registers the default instance and its name only the first
    /// time.
    /// </summary>
    private static void addCommand()
    {
      if (!GCommands.ComList.ContainsKey(Commandid))
      {
        GCommands.AddCommand(Commandid, default(ComReadResources));
        GCommands.AddCommandName(Commandid, "ComReadResources");
      }
    }

    public static void AddEvent(_ComReadResourcesEvent comEvent, UIN objID)
    {
      addCommand();
      GCommands.Add<ComReadResources, _ComReadResourcesEvent>(Commandid, comEvent, objID);
    }

    public static void AddEvent(_ComReadResourcesEvent comEvent)
    {
      addCommand();
      GCommands.Add<_ComReadResourcesEvent>(Commandid, comEvent);
    }

    public static void RemoveEvent(_ComReadResourcesEvent comEvent, UIN objID)
    {
      GCommands.Remove<_ComReadResourcesEvent>(Commandid, comEvent, objID);
    }

    public static void RemoveEvent(_ComReadResourcesEvent comEvent)
    {
      GCommands.Remove<_ComReadResourcesEvent>(Commandid, comEvent);
    }

    /// <summary>
    /// Ignores handlers of other delegate types; the cast through object lets the generic value
    /// become the delegate.
    /// </summary>
    public void AddEvent<T>(T e)
    {
      if (e is _ComReadResourcesEvent)
      {
        onCommand += (_ComReadResourcesEvent)((object)e);
      }
    }

    public void RemoveEvent<T>(T e)
    {
      if (e is _ComReadResourcesEvent)
      {
        onCommand -= (_ComReadResourcesEvent)((object)e);
      }
    }

    public void RemoveModuleEvents(UIN dmid)
    {
      GCommands.RemoveByModule(dmid);
    }

    /// <summary>
    /// Holding ComLocker, creates the module's list if needed, records the handler under this
    /// command id and subscribes it, so record and subscription appear together.
    /// </summary>
    public void AddEvent<T>(UIN dmid, T e)
    {
      if (e is _ComReadResourcesEvent)
      {
        lock (GCommands.ComLocker)
        {
          if (!GCommands.OnCommandList.ContainsKey(dmid))
          {
            GCommands.OnCommandList[dmid] = new List<GModuleCommandItem>();
          }

          GCommands.OnCommandList[dmid].Add(new GModuleCommandItem() { CommandID = CommandID, CommandEvent = e });
          onCommand += (_ComReadResourcesEvent)((object)e);
        }
      }
    }

    /// <summary>
    /// Unsubscribes only after RemoveModuleItem confirms it removed the record, so a handler never
    /// recorded for this module stays subscribed.
    /// </summary>
    public void RemoveEvent<T>(UIN dmid, T e)
    {
      _ComReadResourcesEvent comEvent = e as _ComReadResourcesEvent;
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
        
		// A null list writes UIN.EmptyUin in place of the class id; a present list writes its
		// class id and then its body.
		if (money == null)
        {
          bw.Write(UIN.EmptyUin);
        }
        else
        {
          bw.Write(money.ClassID);
          money.Serialize(bw);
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
      // Any protocol other than binary gives null.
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
      // Replaces a null list on this instance, but the output is always {} whatever the list
      // holds.
      if (money == null)
      {
        money = new MoneyList();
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
    public static ComReadResources Decode(byte[] data)
    {
      ComReadResources result;

      using (GBufferReader br = new GBufferReader(data))
      {
        // Reads and discards the command id written first by Build.
        br.ReadUIN("Command = ComReadResources.Pusto");
        result = default(ComReadResources);
        result.cl = null;
        result.CommandToID = br.ReadOptimizedUIN("Command = ComReadResources.CommandToID");
        
		
        // Reads the class-id marker and body written by Build; the cast fails if another type is
        // found.
        result.money = (MoneyList)GObjectManager.Deserialize(br); // can be null

        return (result);
      }
    }
  }
}
