// Stand-in for the game's login, game and content servers: one HttpListener on 127.0.0.1 that answers the
// client's JSON POSTs from an in-memory state seeded from a JSON file, and serves the project's Resources/Data
// files as the content server. Endpoints live in Endpoints/*.cs, one IArea per area.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using static StandIn.Reply;

namespace StandIn {

/// <summary>An area of endpoints; every IArea in this assembly registers its routes when a server starts.</summary>
public interface IArea {
	void Register(GameServer server);
}

/// <summary>A missing or badly typed request field; answered with ERR_INVALID_REQUEST.</summary>
public class BadRequest : Exception {
	public BadRequest(string key) : base(key) {}
}

/// <summary>One request: the JSON body and, on session routes, the caller's account.</summary>
public class Call {
	public GameServer Server;
	public JsonObject Body;
	public JsonObject Account;

	public JsonObject Player { get { return (JsonObject)Account["player"]; } }

	public int Int(string key) {
		return Body[key] is JsonValue v && v.TryGetValue(out int i) ? i : throw new BadRequest(key);
	}

	public string Str(string key) {
		return Body[key] is JsonValue v && v.TryGetValue(out string s) ? s : throw new BadRequest(key);
	}
}

public class GameServer {
	HttpListener listener = new HttpListener();
	Dictionary<string, (Func<Call, JsonObject> handler, bool session)> routes = new Dictionary<string, (Func<Call, JsonObject>, bool)>();
	Dictionary<string, JsonObject> sessions = new Dictionary<string, JsonObject>();

	public int Port { get; private set; }
	public string Url { get { return "http://127.0.0.1:" + Port; } }
	public JsonObject State { get; private set; }
	public IEnumerable<JsonObject> Accounts { get { return State["accounts"].AsArray().Cast<JsonObject>(); } }
	public static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }

	/// <summary>Port 0 takes a free port; seedPath null reads seed.json beside the binary.</summary>
	public static GameServer Start(int port = 0, string seedPath = null) {
		var s = new GameServer();
		var seed = File.ReadAllText(seedPath ?? Path.Combine(AppContext.BaseDirectory, "seed.json"));
		s.State = JsonNode.Parse(seed, null, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip }).AsObject();
		foreach (var t in typeof(GameServer).Assembly.GetTypes())
			if (typeof(IArea).IsAssignableFrom(t) && t.IsClass)
				((IArea)Activator.CreateInstance(t)).Register(s);
		if (port == 0) {
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
		}
		s.Port = port;
		s.listener.Prefixes.Add(s.Url + "/");
		s.listener.Start();
		new Thread(s.Loop) { IsBackground = true }.Start();
		return s;
	}

	public void Stop() {
		listener.Close();
	}

	/// <summary>A POST endpoint; with session, an unknown sid cookie answers ERR_INVALID_SESSION.</summary>
	public void On(string path, Func<Call, JsonObject> handler, bool session = true) {
		routes.Add(path, (handler, session));
	}

	public string NewSession(JsonObject account) {
		foreach (var old in sessions.Where(p => p.Value == account).Select(p => p.Key).ToList())
			sessions.Remove(old);
		var sid = Guid.NewGuid().ToString("N");
		sessions[sid] = account;
		return sid;
	}

	public JsonObject FindAccount(string accountID) {
		return Accounts.FirstOrDefault(a => (string)a["player"]["accountID"] == accountID);
	}

	void Loop() {
		while (true) {
			HttpListenerContext ctx;
			try {
				ctx = listener.GetContext();
			} catch (Exception) {
				return;
			}
			lock (State) {
				try {
					Handle(ctx);
				} catch (Exception e) {
					Console.Error.WriteLine(e);
					try {
						Send(ctx, 500, Error(Res.ERR_UNKNOWN));
					} catch (Exception) {
					}
				}
			}
		}
	}

	void Handle(HttpListenerContext ctx) {
		var req = ctx.Request;
		var path = req.Url.AbsolutePath;
		if (req.HttpMethod == "GET" && path.StartsWith("/content/")) {
			var root = Path.Combine(AppContext.BaseDirectory, "Resources") + Path.DirectorySeparatorChar;
			var file = Path.GetFullPath(root + Uri.UnescapeDataString(path.Substring(9)));
			if (file.StartsWith(root) && File.Exists(file))
				Send(ctx, 200, File.ReadAllBytes(file));
			else
				Send(ctx, 404, Encoding.UTF8.GetBytes("not found"));
			return;
		}
		if (req.HttpMethod != "POST" || !routes.TryGetValue(path, out var route)) {
			Console.Error.WriteLine("GameServer: no endpoint " + req.HttpMethod + " " + path);
			Send(ctx, 404, Error(Res.ERR_NOT_FOUND));
			return;
		}
		var call = new Call { Server = this };
		var text = new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd();
		try {
			call.Body = text.Trim() == "" ? new JsonObject() : JsonNode.Parse(text) as JsonObject;
		} catch (JsonException) {
		}
		var sid = req.Cookies["sid"]?.Value ?? "";
		JsonObject reply;
		if (call.Body == null)
			reply = Error(Res.ERR_INVALID_REQUEST);
		else if (route.session && !sessions.TryGetValue(sid, out call.Account))
			reply = Error(Res.ERR_INVALID_SESSION);
		else {
			try {
				reply = route.handler(call);
				NewbieArea.Finished(path, call, reply);
			} catch (BadRequest e) {
				Console.Error.WriteLine("GameServer: " + path + " bad field " + e.Message);
				reply = Error(Res.ERR_INVALID_REQUEST);
			}
		}
		Send(ctx, 200, reply);
	}

	static void Send(HttpListenerContext ctx, int status, JsonObject reply) {
		ctx.Response.ContentType = "application/json";
		Send(ctx, status, Encoding.UTF8.GetBytes(reply.ToJsonString()));
	}

	static void Send(HttpListenerContext ctx, int status, byte[] body) {
		ctx.Response.StatusCode = status;
		ctx.Response.ContentLength64 = body.Length;
		ctx.Response.OutputStream.Write(body, 0, body.Length);
		ctx.Response.Close();
	}
}

}
