// Stand-in for the game's server: answers the GServer commands over TCP.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GServer;

namespace GameServerStub
{
	/// <summary>
	/// Listens on 127.0.0.1 with one GTCPClient per accepted socket. The commands' own AddEvent,
	/// Decode and Build carry the protocol; every answer is computed from the data folder (Sheets/,
	/// accounts.csv, SharedFiles/). Handlers answer only commands that arrive on this server's
	/// connections, since the command registry is shared by everything in the process.
	/// </summary>
	public class GameServer
	{
		/// <summary>
		/// The project the shared files belong to.
		/// </summary>
		public const string ProjectName = "ACCESS";

		private readonly string dataFolder;
		private readonly Sheets sheets;
		private readonly Dictionary<string, Account> accounts;
		private readonly List<GTCPClient> clients = new List<GTCPClient>();
		private TcpListener listener;

		public GameServer(string dataFolder)
		{
			this.dataFolder = dataFolder;
			sheets = new Sheets(Path.Combine(dataFolder, "Sheets"));
			accounts = Account.Load(Path.Combine(dataFolder, "accounts.csv"));
		}

		/// <summary>
		/// Starts listening; port 0 takes a free port. Returns the bound port.
		/// </summary>
		public int Start(int port)
		{
			GCommands.IsServer = true;
			sheets.FillGoogleDocsServer();
			ComLogin.AddEvent(OnLogin);
			ComGetTables.AddEvent(OnGetTables);
			ComGetTableNames.AddEvent(OnTableNames);
			ComGetTableBoundsByIndex.AddEvent(OnBoundsByIndex);
			ComGetTableBoundsByName.AddEvent(OnBoundsByName);
			ComGetTableRangeByIndex.AddEvent(OnRangeByIndex);
			ComGetTableRangeByName.AddEvent(OnRangeByName);
			ComReadResources.AddEvent(OnReadResources);
			ComSharedGetFile.AddEvent(OnSharedGetFile);
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			new Thread(Accept) { IsBackground = true, Name = "GameServer accept" }.Start();
			return ((IPEndPoint)listener.LocalEndpoint).Port;
		}

		private void Accept()
		{
			while (true)
			{
				var client = new GTCPClient(listener.AcceptSocket());
				client.OnTCPClientDisconnect += c => { lock (clients) clients.Remove(c); };
				lock (clients) clients.Add(client);
				client.Start();
			}
		}

		private bool Mine(IGConnection con, string what)
		{
			lock (clients)
			{
				if (!clients.Contains(con as GTCPClient)) return false;
			}
			Console.WriteLine(con.PeerIP + ":" + con.PeerPort + " " + what);
			return true;
		}

		private void OnLogin(ComLogin com)
		{
			if (!Mine(com.Client, "ComLogin " + com.login)) return;
			Account acc;
			accounts.TryGetValue(com.login ?? "", out acc);
			com.error = acc == null ? TypeLoginError.loginNotRegister : acc.Password != com.pwd ? TypeLoginError.invalidPassword : TypeLoginError.success;
			bool ok = com.error == TypeLoginError.success;
			com.Client.User = ok ? acc : null;
			com.Client.UserID = ok ? acc.AccID : UIN.EmptyUin;
			com.Client.Logined = ok;
			com.pwd = "";
			com.accID = com.Client.UserID;
			com.Client.SendCommand(com);
		}

		private void OnGetTables(ComGetTables com)
		{
			if (!Mine(com.Client, "ComGetTables")) return;
			com.Client.SendCommand(TypedTables.Fill(sheets, com));
		}

		private void OnTableNames(ComGetTableNames com)
		{
			if (!Mine(com.Client, "ComGetTableNames")) return;
			com.Names = GoogleDocsServer.GetTableNames();
			com.Client.SendCommand(com);
		}

		private void OnBoundsByIndex(ComGetTableBoundsByIndex com)
		{
			if (!Mine(com.Client, "ComGetTableBoundsByIndex " + com.TableIndex)) return;
			string name = NameAt(com.TableIndex);
			com.Result = name == null ? GoogleDocsCommandResult.TableIndexOutOfRange : GoogleDocsCommandResult.Ok;
			if (name != null) Bounds(name, out com.Rows, out com.Columns);
			com.Client.SendCommand(com);
		}

		private void OnBoundsByName(ComGetTableBoundsByName com)
		{
			if (!Mine(com.Client, "ComGetTableBoundsByName " + com.TableName)) return;
			bool found = GoogleDocsServer.GetTableNames().Items.Contains(com.TableName);
			com.Result = found ? GoogleDocsCommandResult.Ok : GoogleDocsCommandResult.TableNameNotFound;
			if (found) Bounds(com.TableName, out com.Rows, out com.Columns);
			com.Client.SendCommand(com);
		}

		private void OnRangeByIndex(ComGetTableRangeByIndex com)
		{
			if (!Mine(com.Client, "ComGetTableRangeByIndex " + com.TableIndex)) return;
			com.TableRange = Range(NameAt(com.TableIndex), GoogleDocsCommandResult.TableIndexOutOfRange, com.StartRow, com.StartColumn, com.EndRow, com.EndColumn, out com.Result);
			com.Client.SendCommand(com);
		}

		private void OnRangeByName(ComGetTableRangeByName com)
		{
			if (!Mine(com.Client, "ComGetTableRangeByName " + com.TableName)) return;
			string name = GoogleDocsServer.GetTableNames().Items.Contains(com.TableName) ? com.TableName : null;
			com.TableRange = Range(name, GoogleDocsCommandResult.TableNameNotFound, com.StartRow, com.StartColumn, com.EndRow, com.EndColumn, out com.Result);
			com.Client.SendCommand(com);
		}

		/// <summary>
		/// The logged-in account's money; none before a login.
		/// </summary>
		private void OnReadResources(ComReadResources com)
		{
			if (!Mine(com.Client, "ComReadResources")) return;
			Account acc = com.Client.Logined ? com.Client.User as Account : null;
			com.money = acc == null ? null : acc.MoneyList();
			com.Client.SendCommand(com);
		}

		/// <summary>
		/// One ComSharedSetFile per file of SharedFiles; "*" asks for all of them.
		/// </summary>
		private void OnSharedGetFile(ComSharedGetFile com)
		{
			if (!Mine(com.Client, "ComSharedGetFile " + com.FileName)) return;
			foreach (string file in Directory.GetFiles(Path.Combine(dataFolder, "SharedFiles")).OrderBy(f => f, StringComparer.Ordinal))
			{
				if (com.FileName == "*" || com.FileName == Path.GetFileName(file))
					com.Client.SendCommand(new ComSharedSetFile { FileName = Path.GetFileName(file), ProjectName = ProjectName, FileData = File.ReadAllBytes(file), ClientID = com.Client.ID });
			}
		}

		private static string NameAt(int index)
		{
			List<string> names = GoogleDocsServer.GetTableNames().Items;
			return index >= 0 && index < names.Count ? names[index] : null;
		}

		private static void Bounds(string name, out int rows, out int columns)
		{
			rows = GoogleDocsServer.GetTableRows(name);
			columns = GoogleDocsServer.GetTableColumns(name);
		}

		/// <summary>
		/// The asked rectangle, or null with the code of the first part of the request that is out of
		/// range (notFound when there is no such sheet).
		/// </summary>
		private TableRange Range(string name, GoogleDocsCommandResult notFound, int startRow, int startColumn, int endRow, int endColumn, out GoogleDocsCommandResult result)
		{
			result = name == null ? notFound : sheets.Check(name, startRow, startColumn, endRow, endColumn);
			return result == GoogleDocsCommandResult.Ok ? GoogleDocsServer.GetTableRange(startRow, startColumn, endRow, endColumn, name) : null;
		}
	}
}
