// Stand-in for the game server's PvP arena (/PVP/...): the ranking (an account's "pvpRank", 1 the best, given on its
// first visit), the opponents' teams, the day's challenges, a fight's start and result (a win over a better rank swaps
// the two ranks; prestige, daily score, pirate coins; a report on both sides, "pvpReports" in PvpReportInfoData keys)
// and the rewards of the PvpDailyScoreReward, PvpRankReward and PvpDailyRankReward tables.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using static StandIn.Reply;
using static StandIn.Tables;

namespace StandIn {

class PvpArea : IArea {
	/// <summary>Prestige, score and pirate coins of a lost and of a won fight.</summary>
	static readonly int[][] Earn = { new[] { 5, 2, 10 }, new[] { 20, 10, 30 } };

	public void Register(GameServer s) {
		s.On("/PVP/getPVPReportList", ReportList);
		s.On("/PVP/getPVPRankList", RankList);
		s.On("/PVP/getPVPPlayerTeamInfo", c => Team(c, "TeamCards"));
		s.On("/PVP/getPVPPlayerTeamEquipments", c => Team(c, "TeamEquipments"));
		s.On("/PVP/enterPVP", Enter);
		s.On("/PVP/exitPVP", Exit);
		s.On("/PVP/getPVPDailyScorePresents", ScorePresents);
		s.On("/PVP/getPVPRankPresents", RankPresents);
		s.On("/PVP/getPVPLastFinalRank", LastFinalRank);
		s.On("/PVP/getPVPLastFinalRankPresents", LastFinalRankPresents);
	}

	static JsonObject ReportList(Call c) {
		var r = Ok();
		r["reportList"] = c.Account["pvpReports"]?.DeepClone() ?? new JsonArray();
		return r;
	}

	static int Rank(GameServer s, JsonObject a) {
		if (a["pvpRank"] == null)
			a["pvpRank"] = s.Accounts.Max(x => Num(x["pvpRank"])) + 1;
		return (int)a["pvpRank"];
	}

	/// <summary>A daily player value: key while its time is of today, else the day's start value.</summary>
	static int Today(Call c, string key, string time, int fresh) {
		return Day(c.Server, Num(c.Player[time])) == Day(c.Server, GameServer.Now) ? I(c.Player[key]) : fresh;
	}

	static JsonObject Entry(Call c, JsonObject a) {
		var p = a["player"];
		return new JsonObject { ["accountID"] = p["accountID"].DeepClone(), ["Name"] = p["Name"].DeepClone(), ["Prestige"] = Num(p["Prestige"]),
			["Rank"] = Rank(c.Server, a), ["Score"] = Day(c.Server, Num(p["scoreUpdateTime"])) == Day(c.Server, GameServer.Now) ? Num(p["Score"]) : 0 };
	}

	/// <summary>The top ten and the ranks within ten of the caller's, the caller among them.</summary>
	static JsonObject RankList(Call c) {
		int self = Rank(c.Server, c.Account);
		var r = Ok();
		r["otherList"] = new JsonArray(c.Server.Accounts.Where(a => a["pvpRank"] != null && ((int)a["pvpRank"] <= 10 || Math.Abs((int)a["pvpRank"] - self) <= 10))
			.OrderBy(a => (int)a["pvpRank"]).Select(a => (JsonNode)Entry(c, a)).ToArray());
		r["selfData"] = Entry(c, c.Account);
		return r;
	}

	static JsonObject Ranked(Call c, string key) {
		var a = c.Server.FindAccount(c.Str(key));
		return a != null && a != c.Account && a["pvpRank"] != null ? a : null;
	}

	static JsonArray TeamCards(JsonObject a) {
		return new JsonArray(a["player"]["Team"].AsArray().Select(s => a["cards"][s.ToJsonString()]?.DeepClone()).Where(x => x != null).ToArray());
	}

	static JsonArray TeamEquipments(JsonObject a) {
		var serials = TeamCards(a).SelectMany(x => x["Equipment"]?.AsArray() ?? new JsonArray()).Select(e => e.ToJsonString());
		return new JsonArray(serials.Select(s => a["items"][s]?.DeepClone()).Where(x => x != null).ToArray());
	}

	static JsonObject Team(Call c, string key) {
		var a = Ranked(c, "targetAccount");
		if (a == null)
			return Error(Res.ERR_INCORRECT_DATA);
		var r = Ok();
		r[key] = key == "TeamCards" ? TeamCards(a) : TeamEquipments(a);
		return r;
	}

	/// <summary>Takes one of the day's challenges; the target's rank must be the one listed, and the top ten wants the caller in the top twenty.</summary>
	static JsonObject Enter(Call c) {
		var target = Ranked(c, "targetAccount");
		int left = Today(c, "pvpRemainTimes", "PVPRemainTimeUpdateTime", Constant(30)), rank = c.Int("targetRank");
		if (target == null || (int)target["pvpRank"] != rank || left <= 0 || (rank <= 10 && Rank(c.Server, c.Account) > 20))
			return Error(Res.ERR_INCORRECT_DATA);
		c.Player["pvpRemainTimes"] = left - 1;
		c.Player["PVPRemainTimeUpdateTime"] = GameServer.Now;
		var p = target["player"];
		c.Account["pvpFight"] = p["accountID"].DeepClone();
		var r = Ok(PlayerUpdate(c.Account, "pvpRemainTimes", "PVPRemainTimeUpdateTime"));
		r["targetPVPData"] = new JsonObject { ["accountID"] = p["accountID"].DeepClone(), ["playerLV"] = p["Level"].DeepClone(), ["teamCards"] = TeamCards(target),
			["teamEquipments"] = TeamEquipments(target), ["rank"] = rank, ["team"] = p["Team"].DeepClone() };
		return r;
	}

	static JsonObject Exit(Call c) {
		var target = c.Server.FindAccount((string)c.Account["pvpFight"]);
		if (target == null)
			return Error(Res.ERR_INCORRECT_DATA);
		bool win = c.Body["win"] is JsonValue v && v.TryGetValue(out bool b) ? b : throw new BadRequest("win");
		c.Account.Remove("pvpFight");
		var p = c.Player;
		int oldRank = Rank(c.Server, c.Account), theirs = (int)target["pvpRank"], newRank = win && theirs < oldRank ? theirs : oldRank;
		if (newRank != oldRank) {
			c.Account["pvpRank"] = newRank;
			target["pvpRank"] = oldRank;
		}
		var earn = Earn[win ? 1 : 0];
		p["Prestige"] = Num(p["Prestige"]) + earn[0];
		p["Score"] = Today(c, "Score", "scoreUpdateTime", 0) + earn[1];
		p["scoreUpdateTime"] = GameServer.Now;
		var got = List(p, "GotRankQualifications");
		foreach (var row in Get("PvpRankReward").AsArray())
			if (newRank <= (int)row["Score"] && !got.Any(x => (int)x == (int)row["Score"]))
				got.Add((int)row["Score"]);
		var report = new JsonObject { ["win"] = win, ["earnPrestige"] = earn[0], ["oldRank"] = oldRank, ["newRank"] = newRank, ["earnScore"] = earn[1],
			["earnPirateCoin"] = earn[2], ["targetName"] = target["player"]["Name"].DeepClone(), ["master"] = p["accountID"].DeepClone(), ["createTime"] = GameServer.Now };
		var r = Ok(ItemGrant.Give(c.Account, new[] { (10011201, earn[2]) }).Append(PlayerUpdate(c.Account, "Prestige", "Score", "scoreUpdateTime", "GotRankQualifications")).ToArray());
		foreach (var k in new[] { "earnPrestige", "oldRank", "newRank", "earnScore", "earnPirateCoin" })
			r[k] = report[k].DeepClone();
		List(c.Account, "pvpReports").Add(report);
		List(target, "pvpReports").Add(new JsonObject { ["win"] = !win, ["oldRank"] = theirs, ["newRank"] = target["pvpRank"].DeepClone(),
			["targetName"] = p["Name"].DeepClone(), ["master"] = p["accountID"].DeepClone(), ["createTime"] = GameServer.Now });
		return r;
	}

	static JsonArray List(JsonNode o, string key) {
		return (o[key] ??= new JsonArray()).AsArray();
	}

	static IEnumerable<(int, int)> Rewards(JsonNode row) {
		return row["Rewards"].AsArray().Select(g => ((int)g["item"], (int)g["amount"]));
	}

	static JsonObject ScorePresents(Call c) {
		int score = c.Int("score");
		var row = Row("PvpDailyScoreReward", "Score", score);
		var got = (c.Player["PVPGotDailyPresents"] ??= new JsonObject()).AsObject();
		if (row == null || Today(c, "Score", "scoreUpdateTime", 0) < score || Day(c.Server, Num(got[score.ToString()])) == Day(c.Server, GameServer.Now))
			return Error(Res.ERR_INCORRECT_DATA);
		got[score.ToString()] = GameServer.Now;
		return Ok(ItemGrant.Give(c.Account, Rewards(row)).Append(PlayerUpdate(c.Account, "PVPGotDailyPresents")).ToArray());
	}

	/// <summary>A rank reward once the player has reached that rank (GotRankQualifications), once.</summary>
	static JsonObject RankPresents(Call c) {
		int rank = c.Int("rank");
		var row = Row("PvpRankReward", "Score", rank);
		var got = List(c.Player, "GotRankPresents");
		if (row == null || !List(c.Player, "GotRankQualifications").Any(x => (int)x == rank) || got.Any(x => (int)x == rank))
			return Error(Res.ERR_INCORRECT_DATA);
		got.Add(rank);
		return Ok(ItemGrant.Give(c.Account, Rewards(row)).Append(PlayerUpdate(c.Account, "GotRankPresents")).ToArray());
	}

	/// <summary>The day's settled rank: the rank at the day's first asking.</summary>
	static JsonObject LastFinalRank(Call c) {
		if (Day(c.Server, Num(c.Player["LastFinalRankUpdateTime"])) != Day(c.Server, GameServer.Now)) {
			c.Player["LastFinalRank"] = Rank(c.Server, c.Account);
			c.Player["LastFinalRankUpdateTime"] = GameServer.Now;
		}
		return Ok(PlayerUpdate(c.Account, "LastFinalRank", "LastFinalRankUpdateTime"));
	}

	/// <summary>Once a day, the reward of the PvpDailyRankReward row whose range holds LastFinalRank (RankLowest 0: no bound).</summary>
	static JsonObject LastFinalRankPresents(Call c) {
		var row = Row("PvpDailyRankReward", "ID", c.Int("idx"));
		int rank = I(c.Player["LastFinalRank"]);
		if (row == null || rank < (int)row["RankHighest"] || ((int)row["RankLowest"] != 0 && rank > (int)row["RankLowest"])
			|| Day(c.Server, Num(c.Player["GotLastFinalRankPresentTime"])) == Day(c.Server, GameServer.Now))
			return Error(Res.ERR_INCORRECT_DATA);
		c.Player["GotLastFinalRankPresentTime"] = GameServer.Now;
		return Ok(ItemGrant.Give(c.Account, Rewards(row)).Append(PlayerUpdate(c.Account, "GotLastFinalRankPresentTime")).ToArray());
	}
}

}
