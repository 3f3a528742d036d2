/*
 * Defines a network command that carries one account id, wired to the registry like the other
 * command structs: static AddEvent registers a default instance under the fixed id once and
 * attaches the handler, and Execute decodes incoming bytes and passes the result, tagged with its
 * connection, to the subscribed handlers. The single field is exposed through parallel name and
 * value lists, can be filled from a positional string array or a lowercase-keyed dictionary, and
 * renders as a one-key JSON-style string. Build and Decode both encode the target id and accID
 * with the optimized UIN format, in the same order.
 */
using System;
using System.Collections.Generic;

namespace GServer
{
  public delegate void _ComReloadResourcesEvent(ComReloadResources command);

  public struct ComReloadResources : IGCommand
  {
    public static string Commandname
    {
      get
      {
        return ("ComReloadResources");
      }
    }

    public static UIN Commandid
    {
      get
      {
        return UIN.LoadFromString("E797E743C1E02D03");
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

    private _ComReloadResourcesEvent onCommand;

    /// <summary>
    /// Account id; the fill methods and BuildToString replace a missing value with UIN.EmptyUin.
    /// </summary>
    public UIN accID;

    public override string ToString()
    {
      return Commandname;
    }

    /// <summary>
    /// Entry 0 is accID converted by GConvert.ObjectToString, with trueValue and falseValue passed
    /// through unchanged.
    /// </summary>
    public string[] GetFieldValueList(string trueValue, string falseValue)
    {
      string[] result = new string[ 1 ];
      result[ 0 ] = GConvert.ObjectToString(this.accID, trueValue, falseValue);
      
      return result;
    }

    /// <summary>
    /// Names line up by index with GetFieldValueList, so entry 0 in both refers to accID.
    /// </summary>
    public string[] GetFieldNameList()
    {
      string[] result = new string[ 1 ];

result[ 0 ] = "accID";
      return result;
    }

    /// <summary>
    /// A positional array fills accID from its first entry; an empty array falls through and
    /// returns a default command with the empty accID.
    /// </summary>
    public IGCommand FillCommand(string[] fieldList)
    {
      // for make possible overload default creator for add only new field.
      if (fieldList.Length >= 1)
      {
        ComReloadResources result = default(ComReloadResources);
        // Only the first entry is read; any extra entries are ignored.
        result.accID = (GConvert.StringToObject<UIN>(fieldList[0]));
        return result;
      }

      ComReloadResources empty = default(ComReloadResources);
      empty.accID = UIN.EmptyUin;
      
      return empty;
    }

    
    /// <summary>
    /// Keys are looked up in lowercase, so the dictionary must use accid: a map holding accid sets
    /// the field, while one holding only AccID is not matched and falls to the fallback below; an
    /// empty map reads nothing.
    /// </summary>
    public IGCommand FillCommand(Dictionary<string, string> dic)
    {
      ComReloadResources result = default(ComReloadResources);
      int maxLength = 1;
      
      if (dic.Count >= maxLength)
      {
        if (dic.ContainsKey("accID".ToLower()))
        {
          result.accID = (GConvert.StringToObject<UIN>(dic[ "accID".ToLower() ]));
        }
        
      }

      // When no value was read and accID is still null, it gets the same empty id
      // FillCommand(string[]) uses.
      if (result.accID == null)
      {
          result.accID = UIN.EmptyUin;
      }
      return result;
    }

    /// <summary>
    /// Decode runs only with a handler attached; on the server failures are logged and swallowed,
    /// elsewhere they propagate.
    /// </summary>
    public void Execute(IGConnection client, byte[] data)
    {
      try
      {
        if (onCommand != null)
        {
          ComReloadResources command = ComReloadResources.Decode(data);
          // Decode leaves the connection unset, so it is filled here before handlers run.
          command.cl = client;

          onCommand(command);
        }
      }
      catch (Exception e)
      {
        if (GCommands.IsServer)
        {
          GError.AddError("ComReloadResources.Execute " + e.Message);
        }
        else
        {
          throw;
        }
      }
    }

    /// <summary>
    /// Commands of other types are ignored; errors follow the same server and client split as the
    /// byte version.
    /// </summary>
    public void Execute(IGCommand com)
    {
      try
      {
        if (onCommand != null && com is ComReloadResources)
        {
          onCommand((ComReloadResources)com);
        }
      }
      catch (Exception e)
      {
        if (GCommands.IsServer)
        {
          GError.AddError("ComReloadResources.Execute(IGCommand) " + e.Message);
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
    /// Registers the default instance and its name only once, however often static AddEvent is
    /// called.
    /// </summary>
    private static void addCommand()
    {
      if (!GCommands.ComList.ContainsKey(Commandid))
      {
        GCommands.AddCommand(Commandid, default(ComReloadResources));
        GCommands.AddCommandName(Commandid, "ComReloadResources");
      }
    }

    public static void AddEvent(_ComReloadResourcesEvent comEvent, UIN objID)
    {
      addCommand();
      GCommands.Add<ComReloadResources, _ComReloadResourcesEvent>(Commandid, comEvent, objID);
    }

    public static void AddEvent(_ComReloadResourcesEvent comEvent)
    {
      addCommand();
      GCommands.Add<_ComReloadResourcesEvent>(Commandid, comEvent);
    }

    public static void RemoveEvent(_ComReloadResourcesEvent comEvent, UIN objID)
    {
      GCommands.Remove<_ComReloadResourcesEvent>(Commandid, comEvent, objID);
    }

    public static void RemoveEvent(_ComReloadResourcesEvent comEvent)
    {
      GCommands.Remove<_ComReloadResourcesEvent>(Commandid, comEvent);
    }

    /// <summary>
    /// Non-matching delegate types are dropped silently; the cast through object is how a generic T
    /// becomes the delegate.
    /// </summary>
    public void AddEvent<T>(T e)
    {
      if (e is _ComReloadResourcesEvent)
      {
        onCommand += (_ComReloadResourcesEvent)((object)e);
      }
    }

    public void RemoveEvent<T>(T e)
    {
      if (e is _ComReloadResourcesEvent)
      {
        onCommand -= (_ComReloadResourcesEvent)((object)e);
      }
    }

    public void RemoveModuleEvents(UIN dmid)
    {
      GCommands.RemoveByModule(dmid);
    }

    /// <summary>
    /// Under ComLocker, ensures the module list exists, records the handler with this command id
    /// and subscribes it, keeping both in step.
    /// </summary>
    public void AddEvent<T>(UIN dmid, T e)
    {
      if (e is _ComReloadResourcesEvent)
      {
        lock (GCommands.ComLocker)
        {
          if (!GCommands.OnCommandList.ContainsKey(dmid))
          {
            GCommands.OnCommandList[dmid] = new List<GModuleCommandItem>();
          }

          GCommands.OnCommandList[dmid].Add(new GModuleCommandItem() { CommandID = CommandID, CommandEvent = e });
          onCommand += (_ComReloadResourcesEvent)((object)e);
        }
      }
    }

    /// <summary>
    /// Removal from onCommand depends on RemoveModuleItem reporting success, so the chain only
    /// loses handlers the module had recorded.
    /// </summary>
    public void RemoveEvent<T>(UIN dmid, T e)
    {
      _ComReloadResourcesEvent comEvent = e as _ComReloadResourcesEvent;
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
        // Target id and accID both use the optimized encoding, which Decode must mirror in the
        // same order.
        bw.WriteOptimized(this.CommandToID);
        
        bw.WriteOptimized(this.accID);
        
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
      // Non-binary protocols get null.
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
      // A null accID is replaced on this instance before formatting.
      if (accID == null)
      {
          accID = UIN.EmptyUin;
      }
            
      string res = "{";
      
      // The key is lowercase accid and double quotes in the id text are backslash-escaped; for
      // example, an id that prints as AB gives {"accid":"AB"}.
      res += "\"accid\":\"" + accID.ToString ().Replace ("\"", "\\\"") + "\"";
      
      res += "}";

      return (res);
    }


    /// <summary>
    ///  Декодирование команды из массива
    /// </summary>
    /// <param name="data">массив для декодации</param>
    /// <returns></returns>
    public static ComReloadResources Decode(byte[] data)
    {
      ComReloadResources result;

      using (GBufferReader br = new GBufferReader(data))
      {
        // Discards the command id that Build writes first.
        br.ReadUIN("Command = ComReloadResources.Pusto");
        result = default(ComReloadResources);
        result.cl = null;
        result.CommandToID = br.ReadOptimizedUIN("Command = ComReloadResources.CommandToID");
        result.accID = (br.ReadOptimizedUIN("Command = ComReloadResources.accID"));
        

        return (result);
      }
    }
  }
}
