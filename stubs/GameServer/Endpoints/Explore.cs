// Stand-in for the game server's sea exploration (/downtown/explore): spends an exploration point and answers the
// next of the seed's "explore" outcomes in turn (exp and gold at a success level, an item found, an island found).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using static StandIn.Reply;
using static StandIn.Tables;

namespace StandIn {

class ExploreArea : IArea {
	public void Register(GameServer s) {
		s.On("/downtown/explore", Explore);
	}

	/// <summary>Points (stamina or exploration) are the level's max less one per recovery period (or part of one) until
	/// the refill time, plus the bonus.</summary>
	public static int Points(Call c, string max, string refill, string bonus, string recover) {
		var p = c.Player;
		long left = Math.Max(0, Num(p[refill]) - GameServer.Now), period = Num(c.Server.State["server_config"][recover]);
		return (int)(Num(Row("PlayerBaseData", "Level", Num(p["Level"]))[max]) - (left + period - 1) / period + Num(p[bonus]));
	}

	static JsonObject Explore(Call c) {
		var p = c.Player;
		if (Points(c, "EpMax", "EPRefillTime", "BonusEP", "ExploreApRecoverTime") <= 0)
			return Error(Res.ERR_INCORRECT_DATA);
		long now = GameServer.Now;
		if (Num(p["BonusEP"]) > 0)
			p["BonusEP"] = I(p["BonusEP"]) - 1;
		else
			p["EPRefillTime"] = Math.Max(now, Num(p["EPRefillTime"])) + Num(c.Server.State["server_config"]["ExploreApRecoverTime"]);
		var outcomes = c.Server.State["explore"].AsArray();
		int n = I(c.Account["explored"]);
		c.Account["explored"] = n + 1;
		var o = outcomes[n % outcomes.Count];
		int exp = (int)o["Exp"], coin = (int)o["GameCoin"];
		var keys = new List<string> { "EPRefillTime", "BonusEP", "GameCoin", "Level", "Exp", "APRefillTime" };
		var blocks = new List<JsonObject>();
		p["GameCoin"] = I(p["GameCoin"]) + coin;
		AddExp(c, exp);
		if (o["Item"] != null)
			blocks.AddRange(ItemGrant.Give(c.Account, new[] { ((int)o["Item"], (int)o["Num"]) }));
		if (o["Stage"] != null) {
			p["Explore"] ??= new JsonObject { ["Stage"] = new JsonObject() };
			p["Explore"]["Stage"][o["Stage"].ToString()] = now;
			keys.Add("Explore");
		}
		blocks.Insert(0, PlayerUpdate(c.Account, keys.ToArray()));
		var r = Ok(blocks.ToArray());
		r["Exp"] = exp;
		r["GameCoin"] = coin;
		r["successLv"] = I(o["successLv"]);
		if (o["Item"] != null)
			r["Item"] = new JsonArray(new JsonObject { ["item"] = (int)o["Item"], ["amount"] = (int)o["Num"] });
		if (o["Stage"] != null)
			r["Stage"] = (int)o["Stage"];
		return r;
	}

	/// <summary>Levels up while Exp reaches the level's ExpRequired (up to the last level of PlayerBaseData); each new
	/// level restores stamina and exploration points by its SPRestorePercent and EPRestorePercent of the maximum.</summary>
	public static void AddExp(Call c, int add) {
		var p = c.Player;
		var config = c.Server.State["server_config"];
		long now = GameServer.Now, exp = Num(p["Exp"]) + add, level = Num(p["Level"]);
		JsonNode row;
		while (Num(Row("PlayerBaseData", "Level", level)["ExpRequired"]) <= exp && (row = Row("PlayerBaseData", "Level", level + 1)) != null) {
			exp -= Num(Row("PlayerBaseData", "Level", level++)["ExpRequired"]);
			p["APRefillTime"] = Math.Max(now, Num(p["APRefillTime"]) - Num(row["StaminaMax"]) * Num(config["ApRecoverTime"]) * Num(row["SPRestorePercent"]) / 100);
			p["EPRefillTime"] = Math.Max(now, Num(p["EPRefillTime"]) - Num(row["EpMax"]) * Num(config["ExploreApRecoverTime"]) * Num(row["EPRestorePercent"]) / 100);
		}
		p["Exp"] = (int)exp;
		p["Level"] = (int)level;
	}
}

}
