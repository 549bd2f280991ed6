// Stand-in for the game server's trial tower (/InfiniteBattle/...): the day's tries, top floor and crystals (PlayerInfo's
// InfiniteBattleRemainContines, InfiniteBattleTopFloor and Crystal, each with its <key>UpdateTime: of another day they are
// the day's start values), a floor's fight (enemies of the CardData enemy rows by floor, more by difficulty) and result
// (a win: the constant table's crystals of the difficulty, the day's offered item of InfiniteBattleRewards, on every fifth
// floor the tier's bonus chest, InfinityStageData.RewardGroup; a loss: one try), the crystal buffs of TrialBuffData, and
// each tier's ranking (the tier: the PvP prestige row of LastFinalRank against constants 71-73) by the top floor of today
// or of yesterday ("trialLast": an account's record of its previous day; "trialDays": days played in a row). Trial values
// the seed gives without a time are of the day the server starts ("trialLast": of the day before).
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using static StandIn.Reply;
using static StandIn.Tables;

namespace StandIn {

class InfiniteBattleArea : IArea {
	const string Tries = "InfiniteBattleRemainContines", Floor = "InfiniteBattleTopFloor";
	static readonly string[] Stats = { "HP", "STR", "INT", "AGI" };

	public void Register(GameServer s) {
		foreach (var a in s.Accounts) {
			foreach (var k in new[] { "Crystal", Floor, Tries })
				if (a["player"][k] != null && a["player"][k + "UpdateTime"] == null)
					a["player"][k + "UpdateTime"] = GameServer.Now;
			if (a["trialLast"] != null && a["trialLast"]["time"] == null)
				a["trialLast"]["time"] = GameServer.Now - 86400;
		}
		s.On("/InfiniteBattle/getMyRank", c => SelfRank(c, Ok()));
		s.On("/InfiniteBattle/getRankingList", c => SelfRank(c, Lists(c.Server, 0)));
		s.On("/InfiniteBattle/getRankingListYesterday", c => Lists(c.Server, 1));
		s.On("/InfiniteBattle/buyBuffEffect", Buy);
		s.On("/InfiniteBattle/enterBattle", Enter);
		s.On("/InfiniteBattle/exitBattle", Exit);
		s.On("/InfiniteBattle/getExtraReward", ExtraReward);
	}

	static bool Today(GameServer s, long time) {
		return Day(s, time) == Day(s, GameServer.Now);
	}

	static int Daily(Call c, string key, int fresh) {
		return Today(c.Server, Num(c.Player[key + "UpdateTime"])) ? I(c.Player[key]) : fresh;
	}

	static void SetDaily(Call c, string key, int value) {
		c.Player[key] = value;
		c.Player[key + "UpdateTime"] = GameServer.Now;
	}

	static double D(JsonNode n) {
		return n == null ? 0 : double.Parse(n.ToJsonString(), CultureInfo.InvariantCulture);
	}

	static int Tier(JsonNode p) {
		long rank = Num(p["LastFinalRank"]);
		long row = Num(Get("PvpDailyRankReward").AsArray().FirstOrDefault(r => rank >= Num(r["RankHighest"]) && (Num(r["RankLowest"]) == 0 || rank <= Num(r["RankLowest"])))?["ID"]);
		return row < Constant(71) ? 1 : row < Constant(72) ? 2 : row < Constant(73) ? 3 : 4;
	}

	/// <summary>The account's record {floor, time, days} of the day `ago` days before today, or null.</summary>
	static JsonNode Record(GameServer s, JsonObject a, int ago) {
		var p = a["player"];
		long day = Day(s, GameServer.Now) - ago, time = Num(p[Floor + "UpdateTime"]);
		if (Num(p[Floor]) > 0 && Day(s, time) == day)
			return new JsonObject { ["floor"] = Num(p[Floor]), ["time"] = time, ["days"] = Num(a["trialDays"]) };
		return a["trialLast"] != null && Day(s, Num(a["trialLast"]["time"])) == day ? a["trialLast"] : null;
	}

	static JsonObject[] Ranking(GameServer s, int tier, int ago) {
		return s.Accounts.Where(a => Tier(a["player"]) == tier).Select(a => (a, r: Record(s, a, ago))).Where(x => x.r != null)
			.OrderByDescending(x => Num(x.r["floor"])).ThenBy(x => Num(x.r["time"]))
			.Select((x, i) => new JsonObject { ["accountID"] = x.a["player"]["accountID"].DeepClone(), ["Name"] = x.a["player"]["Name"].DeepClone(),
				["rank"] = i + 1, ["floor"] = Num(x.r["floor"]), ["updateTime"] = Num(x.r["time"]), ["continueIn"] = Num(x.r["days"]) }).ToArray();
	}

	static JsonObject Lists(GameServer s, int ago) {
		var r = Ok();
		for (int t = 1; t <= 4; t++)
			r["topTenList" + t] = new JsonArray(Ranking(s, t, ago).Take(10).ToArray());
		return r;
	}

	/// <summary>The caller's place in today's ranking of its tier, 999 when it has none.</summary>
	static JsonObject SelfRank(Call c, JsonObject r) {
		var self = Ranking(c.Server, Tier(c.Player), 0).FirstOrDefault(x => (string)x["accountID"] == (string)c.Player["accountID"]);
		r["selfRank"] = self == null ? 999 : (int)self["rank"];
		return r;
	}

	/// <summary>A buff of the day: its cost in today's crystals, its percentage onto its stat (BuffKind 1..4: HP, STR, INT, AGI).</summary>
	static JsonObject Buy(Call c) {
		var row = Row("TrialBuffData", "ID", c.Int("id"));
		int crystal = Daily(c, "Crystal", 0);
		if (row == null || crystal < (int)row["Cost"])
			return Error(Res.ERR_INCORRECT_DATA);
		SetDaily(c, "Crystal", crystal - (int)row["Cost"]);
		var e = c.Player["InfiniteBattleBuffEffect"];
		if (e == null || !Today(c.Server, Num(e["updateTime"])))
			c.Player["InfiniteBattleBuffEffect"] = e = new JsonObject { ["HP"] = 0, ["STR"] = 0, ["INT"] = 0, ["AGI"] = 0 };
		string stat = Stats[(int)row["BuffKind"] - 1];
		e[stat] = D(e[stat]) + D(row["UpPrecentage"]);
		e["updateTime"] = GameServer.Now;
		return Ok(PlayerUpdate(c.Account, "Crystal", "CrystalUpdateTime", "InfiniteBattleBuffEffect"));
	}

	/// <summary>The next floor at a difficulty (0..2) that has an offered reward, while the day has tries left.</summary>
	static JsonObject Enter(Call c) {
		int d = c.Int("difficulity");
		if (d < 0 || d > 2 || c.Player["InfiniteBattleRewards"]?[d] == null || Daily(c, Tries, Constant(36)) <= 0)
			return Error(Res.ERR_INCORRECT_DATA);
		int floor = Daily(c, Floor, 0) + 1;
		c.Account["trialFight"] = new JsonObject { ["difficulty"] = d, ["floor"] = floor };
		var enemies = Get("CardData").AsArray().Select(r => (int)r["ID"]).Where(id => id / 1000000 == 2).ToArray();
		var reply = Ok();
		reply["currentFloor"] = floor;
		reply["resultEnemyIds"] = new JsonArray(Enumerable.Range(0, 1 + 2 * d).Select(i => (JsonNode)enemies[(floor + i) % enemies.Length]).ToArray());
		return reply;
	}

	static JsonObject Exit(Call c) {
		var fight = c.Account["trialFight"];
		bool win = c.Body["win"] is JsonValue v && v.TryGetValue(out bool b) ? b : throw new BadRequest("win");
		if (fight == null)
			return Error(Res.ERR_INCORRECT_DATA);
		c.Account.Remove("trialFight");
		if (!win) {
			// The client takes the try off itself when its end view opens, so the reply leaves the key out.
			SetDaily(c, Tries, Daily(c, Tries, Constant(36)) - 1);
			return SelfRank(c, Ok());
		}
		var p = c.Player;
		if (!Today(c.Server, Num(p[Floor + "UpdateTime"]))) {
			var last = Record(c.Server, c.Account, 1);
			if (Num(p[Floor]) > 0)
				c.Account["trialLast"] = new JsonObject { ["floor"] = Num(p[Floor]), ["time"] = Num(p[Floor + "UpdateTime"]), ["days"] = Num(c.Account["trialDays"]) };
			c.Account["trialDays"] = last == null ? 1 : Num(last["days"]) + 1;
		}
		int d = (int)fight["difficulty"], floor = (int)fight["floor"], crystal = Constant(37 + d);
		SetDaily(c, Floor, floor);
		SetDaily(c, "Crystal", Daily(c, "Crystal", 0) + crystal);
		var keys = new[] { Floor, Floor + "UpdateTime", "Crystal", "CrystalUpdateTime" };
		if (floor % 5 == 0) {
			p["InfiniteBattleExtraReward"] = new JsonObject { ["item"] = Get("InfinityStageData")[Tier(p).ToString()]["RewardGroup"].DeepClone(), ["amount"] = floor / 5 };
			keys = keys.Append("InfiniteBattleExtraReward").ToArray();
		}
		var item = p["InfiniteBattleRewards"][d];
		var r = Ok(ItemGrant.Give(c.Account, new[] { ((int)item["item"], (int)item["amount"]) }).Append(PlayerUpdate(c.Account, keys)).ToArray());
		r["gotCrystal"] = crystal;
		r["gotItem"] = item.DeepClone();
		return r;
	}

	static JsonObject ExtraReward(Call c) {
		var e = c.Player["InfiniteBattleExtraReward"];
		if (Num(e?["item"]) <= 0)
			return Error(Res.ERR_INCORRECT_DATA);
		c.Player["InfiniteBattleExtraReward"] = new JsonObject { ["item"] = 0, ["amount"] = 0 };
		return Ok(ItemGrant.Give(c.Account, new[] { (I(e["item"]), I(e["amount"])) }).Append(PlayerUpdate(c.Account, "InfiniteBattleExtraReward")).ToArray());
	}
}

}
