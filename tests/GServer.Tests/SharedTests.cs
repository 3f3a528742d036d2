using System;
using System.Collections.Concurrent;
using System.IO;
using GCL;
using GServer;
using Xunit;

namespace GServer.Tests
{
	/// <summary>
	/// A GTCPClient connected to the stand-in; the replies arrive through the commands' handlers.
	/// </summary>
	public sealed class ServerClient : IDisposable
	{
		public readonly GTCPClient Con = new GTCPClient();
		private readonly BlockingCollection<IGCommand> replies = new BlockingCollection<IGCommand>();
		private readonly _ComGetTableNamesEvent names;

		public ServerClient(int port)
		{
			ComGetTableNames.AddEvent(names = c => replies.Add(c));
			Assert.True(Con.Connect("127.0.0.1", port));
		}

		public T Ask<T>(IGCommand request)
		{
			Con.SendCommand(request);
			IGCommand reply;
			Assert.True(replies.TryTake(out reply, 10000), "no answer to " + request.CommandName);
			return (T)reply;
		}

		public void Dispose()
		{
			Con.Close();
			ComGetTableNames.RemoveEvent(names);
		}
	}

	/// <summary>
	/// L4: GShared.GetSharedFiles against the game server stand-in.
	/// </summary>
	[Collection("GCommands")]
	public class SharedTests : IClassFixture<ServerProcess>
	{
		private readonly ServerProcess server;

		public SharedTests(ServerProcess server)
		{
			this.server = server;
		}

		private static string Target(string name)
		{
			return Path.GetFullPath(GUtils.GetProgramFilePath() + GameServerStub.GameServer.ProjectName + @"\SharedFiles\" + name);
		}

		[Fact]
		public void GetSharedFilesWritesEveryFileAndRefusesANameLeavingTheFolder()
		{
			using (var client = new ServerClient(server.Port))
			{
				GShared.GetSharedFiles(client.Con);
				// The files arrive before the answer to a later request on the same connection.
				client.Ask<ComGetTableNames>(new ComGetTableNames());
				string[] sent = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "data", "SharedFiles"));
				foreach (string file in sent)
				{
					Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(Target(Path.GetFileName(file))));
					File.Delete(Target(Path.GetFileName(file)));
				}

				// A hostile answer, dispatched as the connection dispatches what it receives.
				string escape = "/../../escaped.txt";
				byte[] answer = new ComSharedSetFile { FileName = escape, ProjectName = GameServerStub.GameServer.ProjectName, FileData = new byte[] { 1 } }.Build();
				Assert.True(GCommands.ExecuteCommand(client.Con, answer));
				Assert.False(File.Exists(Target(escape)));
				lock (GError.Errors) Assert.Contains(GError.Errors, e => e.Contains("invalid file name") && e.Contains(escape));
			}
		}
	}
}
