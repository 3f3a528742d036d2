using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;

/// <summary>
/// The game server stand-in as a child process on a free port. The client and a server in one
/// process would share the static command registry and IsServer, so each side's handlers would
/// also see the other side's commands; a separate process keeps the test a real client.
/// </summary>
public sealed class ServerProcess : IDisposable
{
	public readonly int Port;
	/// <summary>The web API's address, as ServerConfig.ApiUrl takes it (the second line the server prints).</summary>
	public readonly string ApiUrl;
	private readonly Process process;

	public ServerProcess() : this(null) { }

	/// <summary>data: the server's data folder; null for the one beside GameServer.dll. Not public: a class
	/// fixture needs its one public constructor.</summary>
	internal ServerProcess(string data)
	{
		var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
		start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "GameServer.dll"));
		start.ArgumentList.Add("--port");
		start.ArgumentList.Add("0");
		if (data != null) { start.ArgumentList.Add("--data"); start.ArgumentList.Add(data); }
		process = Process.Start(start);
		string line = process.StandardOutput.ReadLine();
		Port = int.Parse(line.Substring(line.LastIndexOf(':') + 1));
		line = process.StandardOutput.ReadLine();
		ApiUrl = line.Substring(line.IndexOf("http"));
		// The server logs each request; keep reading so its output never blocks it.
		Task.Run(() => process.StandardOutput.ReadToEnd());
	}

	public void Dispose()
	{
		process.Kill();
		process.WaitForExit();
	}
}
