using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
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
		private readonly _ComLoginEvent login;
		private readonly _ComReadResourcesEvent money;
		private readonly _ComGetTableNamesEvent names;
		private readonly _ComGetTableBoundsByIndexEvent bounds;
		private readonly _ComGetTableRangeByIndexEvent range;
		private readonly _ComGetTableRangeByNameEvent rangeByName;

		public ServerClient(int port)
		{
			ComLogin.AddEvent(login = c => replies.Add(c));
			ComReadResources.AddEvent(money = c => replies.Add(c));
			ComGetTableNames.AddEvent(names = c => replies.Add(c));
			ComGetTableBoundsByIndex.AddEvent(bounds = c => replies.Add(c));
			ComGetTableRangeByIndex.AddEvent(range = c => replies.Add(c));
			ComGetTableRangeByName.AddEvent(rangeByName = c => replies.Add(c));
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
			ComLogin.RemoveEvent(login);
			ComReadResources.RemoveEvent(money);
			ComGetTableNames.RemoveEvent(names);
			ComGetTableBoundsByIndex.RemoveEvent(bounds);
			ComGetTableRangeByIndex.RemoveEvent(range);
			ComGetTableRangeByName.RemoveEvent(rangeByName);
		}
	}

	/// <summary>
	/// L5: a GTCPClient talks to the game server stand-in over loopback.
	/// </summary>
	[Collection("GCommands")]
	public class ServerTests : IClassFixture<ServerProcess>
	{
		private readonly ServerProcess server;

		public ServerTests(ServerProcess server)
		{
			this.server = server;
		}

		[Theory]
		[InlineData("develop", "develop", TypeLoginError.success)]
		[InlineData("develop", "wrong", TypeLoginError.invalidPassword)]
		[InlineData("nobody", "develop", TypeLoginError.loginNotRegister)]
		public void LoginAnswersTheAccountAndItsMoney(string login, string pwd, TypeLoginError expected)
		{
			using (var client = new ServerClient(server.Port))
			{
				Assert.Null(client.Ask<ComReadResources>(default(ComReadResources)).money);
				ComLogin answer = client.Ask<ComLogin>(new ComLogin { login = login, pwd = pwd });
				MoneyList money = client.Ask<ComReadResources>(default(ComReadResources)).money;
				Assert.Equal(expected, answer.error);
				if (expected == TypeLoginError.success)
				{
					Assert.Equal("0A1B2C3D4E5F6071", answer.accID.ToString());
					Assert.Equal(1200, money.data.Find(m => m.typeMoney == TypeMoney.tau).value);
				}
				else
				{
					Assert.Equal(UIN.EmptyUin, answer.accID);
					Assert.Null(money);
				}
			}
		}

		[Fact]
		public void TablesAnswerNamesBoundsRangesAndErrorCodes()
		{
			using (var client = new ServerClient(server.Port))
			{
				var names = client.Ask<ComGetTableNames>(new ComGetTableNames()).Names.Items;
				Assert.Equal(new[] { "Abilities", "Bank", "Buildings", "Creeps", "Devices", "Northern Terminal", "Player", "Research", "Towers" }, names);
				int bank = names.IndexOf("Bank");
				var bounds = client.Ask<ComGetTableBoundsByIndex>(new ComGetTableBoundsByIndex { TableIndex = bank });
				Assert.Equal((GoogleDocsCommandResult.Ok, 4, 5), (bounds.Result, bounds.Rows, bounds.Columns));
				var range = client.Ask<ComGetTableRangeByIndex>(new ComGetTableRangeByIndex { TableIndex = bank, StartRow = 1, StartColumn = 0, EndRow = 3, EndColumn = 2 });
				Assert.Equal(GoogleDocsCommandResult.Ok, range.Result);
				Assert.Equal(new[] { "tau_pack_small", "10", "tau_pack_medium", "45" }, range.TableRange.Rows.SelectMany(r => r.Items));

				Assert.Equal(GoogleDocsCommandResult.TableIndexOutOfRange, client.Ask<ComGetTableBoundsByIndex>(new ComGetTableBoundsByIndex { TableIndex = names.Count }).Result);
				range = client.Ask<ComGetTableRangeByIndex>(new ComGetTableRangeByIndex { TableIndex = bank, EndRow = 5, EndColumn = 5 });
				Assert.Equal(GoogleDocsCommandResult.EndRowIndexOutOfRange, range.Result);
				Assert.Null(range.TableRange);
				Assert.Equal(GoogleDocsCommandResult.TableNameNotFound, client.Ask<ComGetTableRangeByName>(new ComGetTableRangeByName { TableName = "Bunk", EndRow = 1, EndColumn = 1 }).Result);
			}
		}
	}
}
