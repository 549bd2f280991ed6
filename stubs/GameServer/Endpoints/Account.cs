// Stand-in for the game server's account endpoints: the transfer setting (/transfer/setting), moving an account
// onto another device with its transfer code and password (/transfer/getAccInfo, /transfer), and binding the
// account to a Facebook login (/binding). An account's "transfer" holds its code, password and deadline.
using System.Linq;
using System.Text.Json.Nodes;
using static StandIn.Reply;

namespace StandIn {

class AccountArea : IArea {
	public void Register(GameServer s) {
		s.On("/transfer/setting", Setting);
		s.On("/transfer/getAccInfo", AccInfo, false);
		s.On("/transfer", Transfer, false);
		s.On("/binding", Binding);
	}

	/// <summary>
	/// The account's code ("TR" and its id) and deadline, 0 while no password is set; a password of 6 to 12
	/// characters in the body sets it, valid for a week.
	/// </summary>
	static JsonObject Setting(Call c) {
		var t = c.Account["transfer"] as JsonObject;
		if (t == null)
			c.Account["transfer"] = t = new JsonObject { ["code"] = "TR" + (string)c.Player["accountID"], ["password"] = "", ["deadline"] = 0L };
		if (c.Body.ContainsKey("password")) {
			var password = c.Str("password");
			if (password.Length < 6 || password.Length > 12)
				return Error(Res.ERR_INCORRECT_DATA);
			t["password"] = password;
			t["deadline"] = GameServer.Now + 7 * 86400;
		}
		var r = Ok();
		r["transferCode"] = t["code"].DeepClone();
		r["deadline"] = t["deadline"].DeepClone();
		return r;
	}

	/// <summary>The account whose live transfer has this code and password, or null.</summary>
	static JsonObject Find(Call c) {
		string code = c.Str("transferCode"), password = c.Str("transferPWD");
		return c.Server.Accounts.FirstOrDefault(a => a["transfer"] is JsonObject t && (string)t["code"] == code
			&& (string)t["password"] == password && (long)t["deadline"] > GameServer.Now);
	}

	static JsonObject AccInfo(Call c) {
		var account = Find(c);
		if (account == null)
			return Error(Res.ERR_INCORRECT_DATA);
		var r = Ok();
		r["name"] = account["player"]["Name"].DeepClone();
		r["level"] = account["player"]["Level"].DeepClone();
		return r;
	}

	/// <summary>The account takes the device's fast login (an account that had it loses it); the code is used up.</summary>
	static JsonObject Transfer(Call c) {
		var account = Find(c);
		if (account == null)
			return Error(Res.ERR_INCORRECT_DATA);
		var token = c.Str("token");
		foreach (var a in c.Server.Accounts.Where(a => (string)a["token"] == token))
			a["token"] = "";
		account["token"] = token;
		account["rawId"] = c.Str("rawId");
		account["loginType"] = 0;
		account.Remove("transfer");
		return Ok();
	}

	/// <summary>Only to Facebook (loginType 1), and not to a login another account already has.</summary>
	static JsonObject Binding(Call c) {
		var token = c.Str("token");
		if (c.Int("loginType") != 1)
			return Error(Res.ERR_INCORRECT_DATA);
		if (c.Server.Accounts.Any(a => a != c.Account && (string)a["token"] == token))
			return Error(Res.ERR_TOKEN_DUPLICATED);
		c.Account["token"] = token;
		c.Account["rawId"] = c.Str("rawId");
		c.Account["loginType"] = 1;
		return Ok();
	}
}

}
