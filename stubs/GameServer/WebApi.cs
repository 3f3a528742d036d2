// Stand-in for the game's server: the web API that the game's Web class calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using GServer;

namespace GameServerStub
{
	/// <summary>
	/// HTTP on 127.0.0.1 under /v1/api/ (ServerConfig.ApiUrl's path): POST connect, buildings and
	/// towers. Each answer is a JSON object that names the events it carries ("events"), computed
	/// from the data folder: connect checks "id" and "auth_key" against the login and password of
	/// accounts.csv and brings the account's resources; the lists come from the sheets.
	/// </summary>
	public class WebApi
	{
		public const string ApiPath = "/v1/api";

		private readonly Sheets sheets;
		private readonly Dictionary<string, Account> accounts;
		private HttpListener listener;

		public WebApi(string dataFolder)
		{
			sheets = new Sheets(Path.Combine(dataFolder, "Sheets"));
			accounts = Account.Load(Path.Combine(dataFolder, "accounts.csv"));
		}

		/// <summary>
		/// Starts listening; port 0 takes a free port. Returns the bound port.
		/// </summary>
		public int Start(int port)
		{
			if (port == 0)
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + ApiPath + "/");
			listener.Start();
			new Thread(Serve) { IsBackground = true, Name = "WebApi" }.Start();
			return port;
		}

		private void Serve()
		{
			while (true)
			{
				HttpListenerContext context = listener.GetContext();
				string body;
				using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
					body = reader.ReadToEnd();
				string name = context.Request.Url.AbsolutePath.Substring(ApiPath.Length).Trim('/');
				Console.WriteLine("web " + context.Request.RemoteEndPoint + " " + name);
				JsonObject answer;
				try
				{
					answer = Answer(name, body);
					context.Response.StatusCode = answer == null ? 404 : 200;
				}
				catch (Exception e)
				{
					// A malformed request is the client's fault; anything else is the data's.
					answer = null;
					context.Response.StatusCode = e is System.Text.Json.JsonException || e is InvalidOperationException ? 400 : 500;
					Console.WriteLine("web " + name + ": " + e.Message);
				}
				byte[] bytes = Encoding.UTF8.GetBytes(answer == null ? "" : answer.ToJsonString());
				context.Response.ContentType = "application/json; charset=utf-8";
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
		}

		/// <summary>
		/// The answer to one request, or null for an unknown name.
		/// </summary>
		private JsonObject Answer(string name, string body)
		{
			switch (name)
			{
				case "connect":
					JsonNode request = JsonNode.Parse(body);
					string id = (string)request["id"], key = (string)request["auth_key"];
					Account acc;
					if (id == null || !accounts.TryGetValue(id, out acc) || acc.Password != key)
						return new JsonObject { ["events"] = new JsonArray("Connect"), ["success"] = false };
					JsonObject ok = new JsonObject { ["events"] = new JsonArray("Connect", "Resources"), ["success"] = true };
					// The accounts hold arg and tau (no experience, which stays null in the game).
					ok["arg"] = acc.Money[TypeMoney.arg];
					ok["tau"] = acc.Money[TypeMoney.tau];
					return ok;
				case "buildings":
					return List("ListOfBuildings", Rows("Buildings").Select(r => (JsonNode)new JsonObject { ["locale"] = r[1], ["level"] = int.Parse(r[2]) }));
				case "towers":
					// Rows with the same prefab are one tower: the first row, then its upgrades.
					return List("ListOfTowers", Rows("Towers").GroupBy(r => r[14]).Select(g => (JsonNode)new JsonObject {
						["locale"] = g.First()[1], ["up"] = new JsonArray(g.Skip(1).Select(r => (JsonNode)r[1]).ToArray()) }));
				default:
					return null;
			}
		}

		private static JsonObject List(string e, IEnumerable<JsonNode> items)
		{
			return new JsonObject { ["events"] = new JsonArray(e), ["list"] = new JsonArray(items.ToArray()) };
		}

		/// <summary>
		/// The sheet's rows after the header, each as wide as the sheet.
		/// </summary>
		private IEnumerable<string[]> Rows(string sheet)
		{
			for (int r = 1; r < sheets.Rows(sheet); r++)
				yield return Enumerable.Range(0, sheets.Columns(sheet)).Select(c => sheets.Cell(sheet, r, c)).ToArray();
		}
	}
}
