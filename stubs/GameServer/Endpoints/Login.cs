// Stand-in for the login server (/login) and the game server's entry (/selectGameServer, /home).
using System.Linq;
using System.Text.Json.Nodes;
using static StandIn.Reply;

namespace StandIn {

class LoginArea : IArea {
	public void Register(GameServer s) {
		s.On("/login", Login, false);
		s.On("/selectGameServer", SelectGameServer);
		s.On("/home", Home);
	}

	/// <summary>An unknown token makes a fresh account from the seed's "newAccount", as a fast login does.</summary>
	static JsonObject Login(Call c) {
		var token = c.Str("token");
		if (token == "")
			return Error(Res.ERR_INVALID_TOKEN);
		var s = c.Server;
		var account = s.Accounts.FirstOrDefault(a => (string)a["token"] == token);
		if (account == null) {
			account = s.State["newAccount"].DeepClone().AsObject();
			account["token"] = token;
			account["rawId"] = c.Str("rawId");
			account["loginType"] = c.Int("loginType");
			account["player"]["accountID"] = (s.Accounts.Select(a => long.Parse((string)a["player"]["accountID"])).Append(10000000).Max() + 1).ToString();
			s.State["accounts"].AsArray().Add(account);
		}
		account["lastLogin"] = GameServer.Now;
		var r = Ok();
		r["sessionID"] = s.NewSession(account);
		r["serverList"] = s.State["servers"].DeepClone();
		return r;
	}

	/// <summary>Every listed server is this one: the url is its own host:port.</summary>
	static JsonObject SelectGameServer(Call c) {
		int id = c.Int("server");
		if (!c.Server.State["servers"].AsArray().Any(x => (int)x["id"] == id))
			return Error(Res.ERR_INCORRECT_DATA);
		var r = Ok();
		r["url"] = "127.0.0.1:" + c.Server.Port;
		return r;
	}

	static JsonObject Home(Call c) {
		var state = c.Server.State;
		long now = GameServer.Now;
		var r = Ok(Replace(c.Account, DataType.PLAYER_INFO), Replace(c.Account, DataType.CARD_LIST), Replace(c.Account, DataType.ITEM_LIST),
			Replace(c.Account, DataType.QUEST_LIST), Replace(c.Account, DataType.SHIP_LIST));
		r["server_time"] = now;
		r["time_offset"] = state["time_offset"].DeepClone();
		r["server_config"] = state["server_config"].DeepClone();
		r["events"] = Rows(state["events"], a => (long)a["StartTime"] <= now && now < (long)a["EndTime"]);
		r["ActivityDataTabs"] = state["ActivityDataTabs"].DeepClone();
		r["announcements"] = Rows(state["announcements"], a => (long)a["StartTime"] <= now && now < (long)a["EndTime"]);
		r["oldAnnouncements"] = Rows(state["announcements"], a => (long)a["EndTime"] <= now);
		r["content_server"] = c.Server.Url + "/content/";
		return r;
	}

	static JsonArray Rows(JsonNode list, System.Func<JsonNode, bool> pick) {
		return new JsonArray(list.AsArray().Where(pick).Select(a => a.DeepClone()).ToArray());
	}
}

}
