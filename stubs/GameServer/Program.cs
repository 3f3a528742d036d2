// Stand-in for the game's server: the console program.
using System;
using System.IO;
using System.Threading;

namespace GameServerStub
{
	public static class Program
	{
		/// <summary>
		/// --port N (default 5055, 0 takes a free port) and --data folder (default: the data folder
		/// beside the program). Prints the bound port and the web API's address (the next port), then serves until the process is ended.
		/// </summary>
		public static void Main(string[] args)
		{
			int port = 5055;
			string data = Path.Combine(AppContext.BaseDirectory, "data");
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--port") port = int.Parse(args[i + 1]);
				else if (args[i] == "--data") data = args[i + 1];
			}
			int bound = new GameServer(data).Start(port);
			Console.WriteLine("GameServer listening on 127.0.0.1:" + bound);
			Console.WriteLine("Web API on http://127.0.0.1:" + new WebApi(data).Start(port == 0 ? 0 : bound + 1) + WebApi.ApiPath);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
