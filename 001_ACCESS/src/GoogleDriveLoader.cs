/*
 * Downloads the spreadsheet tables from the game server and turns them into typed tables exposed
 * as static properties. Start connects the client, and on connect the loader logs in and polls
 * until a user id is assigned, then asks for the table names. Each name triggers a bounds request,
 * and each bounds reply triggers a request for that whole range. The reply for the last table
 * index triggers OnFinishedLoading, which builds the typed tables, raises FinishedLoading and may
 * load the next scene. Raw and typed tables live in static fields, so they outlive this component
 * and a later load replaces them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GServer;
using Assets.Scripts.GoogleDrive;
using Assets.Scripts.GoogleDrive.Tables;
using BankTable = Assets.Scripts.GoogleDrive.Tables.BankTable;
using PlayerTable = Assets.Scripts.GoogleDrive.Tables.PlayerTable;

public class GoogleDriveLoader : MonoBehaviour
{
	public UnityTCPClient Client;

	public bool DebugToConsole;
    /// <summary>
    /// The login type OnConnect logs in with.
    /// </summary>
    public TypeLogin loginType = TypeLogin.develop;
	public string loadLevel;

    private bool _readyHardcode;
	private bool _readyStrings;

	/// <summary>
	/// Row and column counts of one sheet, as reported by the server.
	/// </summary>
	protected struct TableBounds
	{
		public int Columns;
		public int Rows;
	}

	protected static bool StringsTablesLoaded = false;
	protected static List<string> TableNames;
	protected static Dictionary<string, TableBounds> TableBoundsByName;
	protected static Dictionary<string, TableRange> TablesByName;
	/// <summary>
	/// Filled in reply order, so a position here matches TableIndex only when replies come back in
	/// request order.
	/// </summary>
	protected static List<TableBounds> TableBoundsByIndex;
	protected static List<TableRange> TablesByIndex;

	private static BankTable _bank;
	private static TerminalTable _northernTerminal;
	private static CreepsTable _creeps;
	private static PlayerTable _player;
	private static BuildingsTable _buildings;
	private static TowersTable _towers;
	private static ResearchTable _research;
	private static AbilitiesTable _abilities;
	private static DevicesTable _devices;

	public static BankTable Bank
	{
		get
		{
			return _bank;
		}
	}

	public static TerminalTable NorthernTerminal
	{
		get
		{
			return _northernTerminal;
		}
	}

	public static CreepsTable Creeps
	{
		get
		{
			return _creeps;
		}
	}

	public static PlayerTable Player
	{
		get
		{
			return _player;
		}
	}

	public static BuildingsTable Buildings
	{
		get
		{
			return _buildings;
		}
	}

	public static TowersTable Towers
	{
		get
		{
			return _towers;
		}
	}

	public static ResearchTable Research
	{
		get
		{
			return _research;
		}
	}

	public static AbilitiesTable Abilities
	{
		get
		{
			return _abilities;
		}
	}

	public static DevicesTable Devices
	{
		get
		{
			return _devices;
		}
	}

	/// <summary>
	/// Raised after every typed table has been attempted and StringsTablesLoaded is set, whether or
	/// not each table built.
	/// </summary>
	public event Action FinishedLoading;

	protected void Start()
	{
		// Falls back to a client on the same GameObject. If there is none, the loader destroys
		// itself and never connects.
		if (Client == null)
		{
			Client = GetComponent<UnityTCPClient>();
			if (Client == null)
			{
				if (DebugToConsole) Debug.LogError("Client reference missing", gameObject);

				Destroy(this);
				return;
			}
		}

		// The names and bounds handlers are registered before connecting. The range handler is
		// added later, in OnComGetTableNames.
		ComGetTableNames.AddEvent(OnComGetTableNames);
		ComGetTableBoundsByIndex.AddEvent(OnComGetTableBoundsByIndex);

		Client.OnConnect += OnConnect;
		Client.OnDisconnect += OnDisconnect;

		Client.Connect();
	}

	/// <summary>
	/// A destroyed loader stops answering the table commands and its client's events.
	/// </summary>
	protected void OnDestroy()
	{
		ComGetTableNames.RemoveEvent(OnComGetTableNames);
		ComGetTableBoundsByIndex.RemoveEvent(OnComGetTableBoundsByIndex);
		ComGetTableRangeByIndex.RemoveEvent(OnComGetTableRangeByIndex);
		if (Client == null) return;
		Client.OnConnect -= OnConnect;
		Client.OnDisconnect -= OnDisconnect;
	}

	private void OnDisconnect(UnityTCPClient client)
	{
		if (DebugToConsole && client == Client) Debug.LogWarning("Client.OnDisconnect", gameObject);
	}

	private void OnConnect(UnityTCPClient client)
	{
		if (client == Client)
		{
			if (DebugToConsole) Debug.Log("OnConnect", gameObject);

            // Each connect of this client logs in with loginType and starts a fresh WaitLogin
            // coroutine.
            ServerLogin.Login(loginType);
            StartCoroutine(WaitLogin());
		}
	}


    IEnumerator WaitLogin()
    {
        while(true)
        {
            yield return null;
            // Login state is read from the static mainClient rather than Client, and is checked
            // each frame until its UserID is no longer EmptyUin.
            if(UnityTCPClient.mainClient.UserID != UIN.EmptyUin)
            {
                Client.SendCommand(new ComGetTables());

                Client.SendCommand(new ComGetTableNames());
                break;
            }
        }
    }


	private void OnComGetTableNames(GServer.ComGetTableNames com)
	{
		// A missing or empty name list stops the load here, so FinishedLoading is never raised.
		if (com.Names == null || com.Names.Items == null || com.Names.Items.Count <= 0) 
		{
			if (DebugToConsole) Debug.LogError("OnComGetTableNames: Names error");

			return;
		}

		TableNames = com.Names.Items;

		// The raw collections are replaced rather than cleared, and are sized to the table count.
		TableBoundsByIndex = new List<TableBounds>(com.Names.Items.Count);
		TableBoundsByName  = new Dictionary<string, TableBounds>();

		TablesByIndex = new List<TableRange>(com.Names.Items.Count);
		TablesByName  = new Dictionary<string, TableRange>();

		ComGetTableRangeByIndex.AddEvent(OnComGetTableRangeByIndex);

		for (int i = 0, j = com.Names.Items.Count; i < j; i++)
		{
			// Sends one bounds request per table, by its position in the name list.
			Client.SendCommand(new ComGetTableBoundsByIndex() {TableIndex = i});
		}
	}

	private void OnComGetTableBoundsByIndex(ComGetTableBoundsByIndex com)
	{
		TableBounds tableBounds = new TableBounds {Columns = com.Columns, Rows = com.Rows};
		// Relies on TableNames from the names reply having arrived first.
		string tableName = TableNames[com.TableIndex];

		if (DebugToConsole) Debug.Log(string.Format("OnComGetTableBoundsByIndex: Table {0} bounds loaded, Rows = {1} Columns = {2}", tableName, tableBounds.Rows, tableBounds.Columns));

		TableBoundsByIndex.Add(tableBounds);
		TableBoundsByName[tableName] = tableBounds;

		// Requests the sheet up to its reported last row and column.
		Client.SendCommand(new ComGetTableRangeByIndex()
		{
			TableIndex = com.TableIndex,
			EndRow = tableBounds.Rows,
			EndColumn = tableBounds.Columns
		});
	}

	private void OnComGetTableRangeByIndex(ComGetTableRangeByIndex com)
	{
		TableRange tableRange = com.TableRange;
		string tableName = TableNames[com.TableIndex];

		TablesByIndex.Add(tableRange);
		TablesByName[tableName] = tableRange;

		if (DebugToConsole) Debug.Log(string.Format("OnComGetTableBoundsByIndex: Table {0} range loaded", tableName));

		// Only the reply for the last index finishes loading. For example, with four tables the
		// reply for index 3 finishes it, even if another reply is still outstanding.
		if (com.TableIndex != TableNames.Count - 1)
		{
			return;
		}

		// After this unsubscribe, range replies that arrive after completion are no longer stored.
		ComGetTableRangeByIndex.RemoveEvent(OnComGetTableRangeByIndex);

		_readyStrings = true;

		OnFinishedLoading();
	}


	protected virtual void OnFinishedLoading()
	{
		// Table Bank
		try
		{
			// Each table builds in its own try block. A missing sheet name (KeyNotFoundException)
			// or a malformed row leaves only that property unchanged, null on a first load, while
			// the others still build. Exceptions are logged only when DebugToConsole is set.
			_bank = new BankTable(TablesByName["Bank"]);
			if (DebugToConsole) Debug.Log(_bank.ToString());
		}
		catch (Exception e)
		{
			if (DebugToConsole) Debug.LogException(e);
		}

		// Table Northern Terminal
		try
		{
			_northernTerminal = new TerminalTable(TablesByName["Northern Terminal"]);
			if (DebugToConsole) Debug.Log(_northernTerminal.ToString());
		}
		catch (Exception e)
		{
			if (DebugToConsole) Debug.LogException(e);
		}

		// Table Creeps
		try
		{
			_creeps = new CreepsTable(TablesByName["Creeps"]);
			if (DebugToConsole) Debug.Log(_creeps.ToString());
		}
		catch (Exception e)
		{
			if (DebugToConsole) Debug.LogException(e);
		}

		// Table Player
		try
		{
			_player = new PlayerTable(TablesByName["Player"]);
			if (DebugToConsole) Debug.Log(_player.ToString());
		}
		catch (Exception e)
		{
			if (DebugToConsole) Debug.LogException(e);
		}

		// Table Buildings
		try
		{
			_buildings = new BuildingsTable(TablesByName["Buildings"]);
			if (DebugToConsole) Debug.Log(_buildings.ToString());
		}
		catch (Exception e)
		{
			if (DebugToConsole) Debug.LogException(e);
		}

		// Table Towers
		try
		{
			_towers = new TowersTable(TablesByName["Towers"]);
			if (DebugToConsole) Debug.Log(_towers.ToString());
		}
		catch (Exception e)
		{
			if (DebugToConsole) Debug.LogException(e);
		}

		// Table Research
		try
		{
			_research = new ResearchTable(TablesByName["Research"]);
			if (DebugToConsole) Debug.Log(_research.ToString());
		}
		catch (Exception e)
		{
			if (DebugToConsole) Debug.LogException(e);
		}

		// Table Abilities
		try
		{
			_abilities = new AbilitiesTable(TablesByName["Abilities"]);
			if (DebugToConsole) Debug.Log(_abilities.ToString());
		}
		catch (Exception e)
		{
			if (DebugToConsole) Debug.LogException(e);
		}

		// Table Devices
		try
		{
			_devices = new DevicesTable(TablesByName["Devices"]);
			if (DebugToConsole) Debug.Log(_devices.ToString());
		}
		catch (Exception e)
		{
			if (DebugToConsole) Debug.LogException(e);
		}

		StringsTablesLoaded = true;

		// Copies the delegate so the null check and the call see the same subscriber list.
		Action handler = FinishedLoading;
		if (handler != null)
			handler();

		// Moves on to loadLevel only when loading finished in the first scene of the build and a
		// level name is set.
		if(Application.loadedLevel==0 && !string.IsNullOrEmpty(loadLevel)) {
			Application.LoadLevel(loadLevel);
		}
	}
}
