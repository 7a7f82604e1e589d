// Stand-in for the game's own servers, which the code reaches at placeholder hosts: the UTC
// timestamp (timestamp.example), server mail (mail-get.example, mail-remove.example) and the
// active events (events-api.example). One HTTP server on 127.0.0.1 at a free port, started in
// the process by the player and the tests; BestHTTP sends `https://<host>.example/<path>` to
// `<Url>/<host>.example/<path>`. Mail and events come from a JSON file that a tester edits
// (GAME_SERVER_DATA, default server.json in the save folder), read again at each request:
//   { "mail": { "<user id>": [ { "mail_id": 1, "title": "...", "message": "...",
//       "mail_type": "...", "display_icon": "...", "sender_info": "...",
//       "reward_detail": [ { "type": "gem", "value": 10, "icon": "..." } ] } ] },
//     "events": [ { "event_id": 1, "start_time": 0, "start_buy_time": 0, "end_time": 0 } ] }
// Times are Unix seconds; an event is active from start_time until end_time.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Stubs
{
	public static class GameServer
	{
		static readonly object _fileLock = new object();
		static HttpListener _listener;

		/// <summary>The server's address while it runs, else null.</summary>
		public static string Url { get; private set; }

		/// <summary>GAME_SERVER_DATA, else server.json in the save folder.</summary>
		public static string DataPath {
			get {
				var path = Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
				return string.IsNullOrEmpty(path) ? Path.Combine(UnityEngine.Application.persistentDataPath, "server.json") : path;
			}
		}

		/// <summary>Starts the server unless it runs already; gives its address.</summary>
		public static string Start()
		{
			if (_listener != null)
				return Url;
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			var port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			_listener = new HttpListener();
			_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			_listener.Start();
			Url = "http://127.0.0.1:" + port;
			var listener = _listener;
			Task.Run(() => Serve(listener));
			UnityEngine.Debug.Log("Game server stand-in at " + Url + ", data " + DataPath);
			return Url;
		}

		public static void Stop()
		{
			if (_listener == null)
				return;
			_listener.Close();
			_listener = null;
			Url = null;
		}

		static async Task Serve(HttpListener listener)
		{
			while (listener.IsListening) {
				HttpListenerContext context;
				try {
					context = await listener.GetContextAsync();
				} catch (Exception) {
					return;
				}
				try {
					string body;
					using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
						body = reader.ReadToEnd();
					var answer = Answer(context.Request.Url.AbsolutePath.Trim('/').Split('/')[0], body);
					context.Response.StatusCode = answer == null ? 404 : 200;
					var bytes = Encoding.UTF8.GetBytes(answer ?? "not found");
					context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				} catch (Exception e) {
					context.Response.StatusCode = 500;
					UnityEngine.Debug.LogError("Game server stand-in: " + e.Message);
				}
				context.Response.Close();
			}
		}

		static long Now()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		/// <summary>The answer for a host, given the request body {"data":"{...}"}; null for an unknown host.</summary>
		static string Answer(string host, string body)
		{
			switch (host) {
			case "timestamp.example":
				return Now().ToString();
			case "mail-get.example":
				return GetMail(Request(body));
			case "mail-remove.example":
				return RemoveMail(Request(body));
			case "events-api.example":
				return ActiveEvents();
			default:
				return null;
			}
		}

		static JsonObject Request(string body)
		{
			return JsonNode.Parse((string)JsonNode.Parse(body)["data"]).AsObject();
		}

		static JsonObject Load()
		{
			var path = DataPath;
			return File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path)).AsObject() : new JsonObject();
		}

		static JsonArray UserMail(JsonObject data, JsonObject request)
		{
			var mail = data["mail"] as JsonObject;
			return mail == null ? null : mail[(string)request["user_id"]] as JsonArray;
		}

		/// <summary>The user's mail with ids above the one the game sends.</summary>
		static string GetMail(JsonObject request)
		{
			var after = (long)request["mail_id"];
			JsonArray mail;
			lock (_fileLock)
				mail = UserMail(Load(), request);
			var newer = new JsonArray((mail ?? new JsonArray()).Where(m => (long)m["mail_id"] > after).Select(m => m.DeepClone()).ToArray());
			return new JsonObject { ["error_code"] = 0, ["data"] = newer }.ToJsonString();
		}

		/// <summary>Drops the user's mail with that id from the file; gone already counts as done.</summary>
		static string RemoveMail(JsonObject request)
		{
			var id = (long)request["mail_id"];
			lock (_fileLock) {
				var data = Load();
				var mail = UserMail(data, request);
				var removed = mail == null ? null : mail.FirstOrDefault(m => (long)m["mail_id"] == id);
				if (removed != null) {
					mail.Remove(removed);
					File.WriteAllText(DataPath, data.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
				}
			}
			return new JsonObject { ["error_code"] = 0 }.ToJsonString();
		}

		/// <summary>The events whose start_time has come and whose end_time has not.</summary>
		static string ActiveEvents()
		{
			var now = Now();
			JsonArray events;
			lock (_fileLock)
				events = Load()["events"] as JsonArray;
			var active = new JsonArray((events ?? new JsonArray())
				.Where(e => (long)e["start_time"] <= now && now < (long)e["end_time"])
				.Select(e => new JsonObject {
					["event_id"] = (long)e["event_id"],
					["start_buy_time"] = (long)e["start_buy_time"],
					["end_time"] = (long)e["end_time"],
				}).ToArray());
			return new JsonObject { ["error_code"] = 0, ["data"] = new JsonObject { ["server_time"] = now, ["event_list"] = active } }.ToJsonString();
		}
	}
}
