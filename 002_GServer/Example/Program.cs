using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using GCL;
using GServer;

/// <summary>
/// Example of the library against the game server: logs in, lists the tables with their sizes and
/// fetches the shared files. Arguments: [host] [port] [login] [password].
/// </summary>
public static class Program
{
	private static readonly BlockingCollection<IGCommand> replies = new BlockingCollection<IGCommand>();

	public static int Main(string[] args)
	{
		string host = args.Length > 0 ? args[0] : "127.0.0.1";
		int port = args.Length > 1 ? int.Parse(args[1]) : 5055;
		string login = args.Length > 2 ? args[2] : "develop";
		string pwd = args.Length > 3 ? args[3] : "develop";

		ComLogin.AddEvent(c => replies.Add(c));
		ComGetTableNames.AddEvent(c => replies.Add(c));
		ComGetTableBoundsByIndex.AddEvent(c => replies.Add(c));
		var shared = new List<ComSharedSetFile>();
		ComSharedSetFile.AddEvent(c => shared.Add(c));

		var con = new GTCPClient();
		if (!con.Connect(host, port)) return 1;
		Console.WriteLine("Connected to " + host + ":" + port);

		ComLogin answer = Ask<ComLogin>(con, new ComLogin { login = login, pwd = pwd });
		Console.WriteLine("Login " + login + ": " + answer.error + (answer.error == TypeLoginError.success ? ", accID " + answer.accID : ""));
		if (answer.error != TypeLoginError.success) return 1;

		List<string> names = Ask<ComGetTableNames>(con, new ComGetTableNames()).Names.Items;
		Console.WriteLine(names.Count + " tables:");
		for (int i = 0; i < names.Count; i++)
		{
			ComGetTableBoundsByIndex b = Ask<ComGetTableBoundsByIndex>(con, new ComGetTableBoundsByIndex { TableIndex = i });
			Console.WriteLine("  " + names[i] + ": " + b.Rows + " rows, " + b.Columns + " columns");
		}

		GShared.GetSharedFiles(con);
		// The files come before the answer to a later request on the same connection.
		Ask<ComGetTableNames>(con, new ComGetTableNames());
		Console.WriteLine(shared.Count + " shared files:");
		foreach (ComSharedSetFile f in shared)
		{
			string path = GUtils.GetProgramFilePath() + f.ProjectName + @"\SharedFiles\" + f.FileName;
			Console.WriteLine("  " + path + (File.Exists(path) ? "" : " (not written)"));
		}
		con.Close();
		return 0;
	}

	/// <summary>
	/// Sends the request and waits for the next answer.
	/// </summary>
	private static T Ask<T>(GTCPClient con, IGCommand request)
	{
		con.SendCommand(request);
		IGCommand reply;
		if (!replies.TryTake(out reply, 5000)) throw new TimeoutException("No answer to " + request.CommandName);
		return (T)reply;
	}
}
