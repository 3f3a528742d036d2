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
	private readonly Process process;

	public ServerProcess()
	{
		var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
		start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "GameServer.dll"));
		start.ArgumentList.Add("--port");
		start.ArgumentList.Add("0");
		process = Process.Start(start);
		string line = process.StandardOutput.ReadLine();
		Port = int.Parse(line.Substring(line.LastIndexOf(':') + 1));
		// The server logs each request; keep reading so its output never blocks it.
		Task.Run(() => process.StandardOutput.ReadToEnd());
	}

	public void Dispose()
	{
		process.Kill();
		process.WaitForExit();
	}
}
