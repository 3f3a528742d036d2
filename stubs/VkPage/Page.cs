// Stand-in for the web page with VK's JavaScript SDK: runs the scripts the game sends through Application.ExternalEval.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using UnityEngine;

namespace VkPage
{
	/// <summary>
	/// The page around the game: it reads the scripts ApiVk sends (VK.init, users.get, alert, the
	/// player's visibility, the order box, add/remove callback) and answers through
	/// Host.SendMessage to the object and method named in the script, with JSON from its data file.
	/// </summary>
	public class Page
	{
		// A single-quoted JS string literal.
		private const string Literal = @"'((?:[^'\\]|\\.)*)'";

		private readonly JsonArray users;
		private readonly List<string[]> callbacks = new List<string[]>();

		/// <summary>The page's query values (api_url, api_id, viewer_id, auth_key); change them before Initialize.</summary>
		public Dictionary<string, string> Query { get; private set; }
		/// <summary>The texts of the alerts shown.</summary>
		public List<string> Alerts { get; private set; }
		/// <summary>The player's style.visibility: "visible" or "hidden".</summary>
		public string Visibility { get; private set; }

		public Page() : this(Path.Combine(AppContext.BaseDirectory, "data", "page.json")) { }

		public Page(string dataFile)
		{
			JsonNode data = JsonNode.Parse(File.ReadAllText(dataFile));
			Query = data["query"].AsObject().ToDictionary(p => p.Key, p => (string)p.Value);
			users = data["users"].AsArray();
			Alerts = new List<string>();
			Visibility = "visible";
		}

		/// <summary>Puts the game into this page: Application.ExternalEval now runs here.</summary>
		public void Open()
		{
			Host.ExternalEvalHandler = Eval;
		}

		public void Eval(string js)
		{
			Match send = Regex.Match(js, @"unity\.SendMessage\(" + Literal + ", " + Literal);
			string target = send.Success ? Unescape(send.Groups[1].Value) : null;
			string method = send.Success ? Unescape(send.Groups[2].Value) : null;
			Match m;
			if (js.Contains("VK.init("))
				Answer(target, method, Init());
			else if ((m = Regex.Match(js, @"VK\.api\('users\.get', \{uids: " + Literal + ", fields: " + Literal)).Success)
				Answer(target, method, UsersGet(Unescape(m.Groups[1].Value), Unescape(m.Groups[2].Value)));
			else if ((m = Regex.Match(js, @"^\s*alert\(" + Literal + @"\)")).Success)
				Alerts.Add(Unescape(m.Groups[1].Value));
			else if ((m = Regex.Match(js, @"unity\.style\.visibility = " + Literal)).Success)
				Visibility = Unescape(m.Groups[1].Value);
			else if ((m = Regex.Match(js, @"votes: " + Literal + @"[\s\S]*VK\.callMethod\('showOrderBox'")).Success)
			{
				// The viewer closes the box without paying: no order is ever paid here.
				Fire("onOrderCancel");
			}
			else if ((m = Regex.Match(js, @"VK\.addCallback\(" + Literal)).Success)
				callbacks.Add(new[] { Unescape(m.Groups[1].Value), target, method });
			else if ((m = Regex.Match(js, @"VK\.removeCallback\(" + Literal)).Success)
				callbacks.RemoveAll(c => c[0] == Unescape(m.Groups[1].Value) && c[1] == target && c[2] == method);
			else
				Console.Error.WriteLine("VkPage: unknown script: " + js.Trim());
		}

		/// <summary>The browser window loses the focus: runs the onWindowBlur callbacks added.</summary>
		public void WindowBlur()
		{
			Fire("onWindowBlur");
		}

		/// <summary>The browser window gets the focus back: runs the onWindowFocus callbacks added.</summary>
		public void WindowFocus()
		{
			Fire("onWindowFocus");
		}

		private string Init()
		{
			JsonObject v = new JsonObject();
			foreach (string key in new[] { "api_url", "api_id", "viewer_id", "auth_key" })
				if (Query.ContainsKey(key))
					v[key] = Query[key];
			return v.ToJsonString();
		}

		/// <summary>
		/// Each user with uid, first and last name and the fields asked for; an unknown id answers
		/// VK's error form.
		/// </summary>
		private string UsersGet(string uids, string fields)
		{
			string[] wanted = fields.Split(',').Select(f => f.Trim()).ToArray();
			JsonArray found = new JsonArray();
			foreach (string id in uids.Split(',').Select(u => u.Trim()))
			{
				JsonNode user = users.FirstOrDefault(u => u["uid"].ToJsonString().Trim('"') == id);
				if (user == null)
					return new JsonObject { ["error"] = new JsonObject {
						["error_code"] = 113, ["error_msg"] = "Invalid user id",
						["request_params"] = new JsonArray(Param("method", "users.get"), Param("uids", uids), Param("fields", fields)) } }.ToJsonString();
				JsonObject item = new JsonObject();
				foreach (KeyValuePair<string, JsonNode> p in user.AsObject())
					if (p.Key == "uid" || p.Key == "first_name" || p.Key == "last_name" || wanted.Contains(p.Key))
						item[p.Key] = p.Value == null ? null : p.Value.DeepClone();
				found.Add(item);
			}
			return new JsonObject { ["response"] = found }.ToJsonString();
		}

		private static JsonObject Param(string key, string value)
		{
			return new JsonObject { ["key"] = key, ["value"] = value };
		}

		// A callback's function is called without arguments: JSON.stringify(arguments) gives "{}".
		private void Fire(string e)
		{
			foreach (string[] c in callbacks.Where(c => c[0] == e).ToList())
				Answer(c[1], c[2], "{}");
		}

		// The scripts send only when their callback name is not empty.
		private static void Answer(string target, string method, string json)
		{
			if (!string.IsNullOrEmpty(method))
				Host.SendMessage(target, method, json);
		}

		private static string Unescape(string literal)
		{
			StringBuilder s = new StringBuilder();
			for (int i = 0; i < literal.Length; i++)
			{
				char c = literal[i];
				if (c == '\\' && i + 1 < literal.Length)
				{
					c = literal[++i];
					c = c == 'n' ? '\n' : c == 'r' ? '\r' : c;
				}
				s.Append(c);
			}
			return s.ToString();
		}
	}
}
