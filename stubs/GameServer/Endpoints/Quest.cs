// Stand-in for the game server's quest endpoints: entering a stage with a hired ally (/mapPlay/getAllies,
// /mapPlay/enterStage), sweeping a stage (/questList/ClearQuestInstantly) and the clear rewards of a stage tag
// (/questList/getQuestClearPresents, /questList/getPerfectQuestClearPresents). The stage entered is kept in the
// account's "playing" ({stage, mercenary}) for the stage's end.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using static StandIn.Reply;
using static StandIn.Tables;

namespace StandIn {

class QuestArea : IArea {
	public void Register(GameServer s) {
		s.On("/mapPlay/getAllies", Allies);
		s.On("/mapPlay/enterStage", EnterStage);
		s.On("/questList/ClearQuestInstantly", Sweep);
		s.On("/questList/getQuestClearPresents", c => ClearPresents(c, "FirstRewards", "GotQuestClearClearPresents", 1));
		s.On("/questList/getPerfectQuestClearPresents", c => ClearPresents(c, "PerfectRewards", "GotPerfectQuestClearClearPresents", 3));
	}

	/// <summary>The friends, then the other players (kind 1, adventurers), that have a leader card.</summary>
	static JsonObject Allies(Call c) {
		var friends = c.Account["friends"].AsArray().Select(id => (string)id).ToList();
		var others = c.Server.Accounts.Where(a => a != c.Account && !friends.Contains((string)a["player"]["accountID"]));
		var r = Ok();
		r["friends"] = Leaders(friends.Select(c.Server.FindAccount).Where(a => a != null), 0);
		r["allies"] = Leaders(others, 1);
		return r;
	}

	static JsonArray Leaders(IEnumerable<JsonObject> accounts, int kind) {
		return new JsonArray(accounts.Select(FriendArea.Mercenary).Where(m => m["leaderInfo"] != null).Select(m => { m["kind"] = kind; return m; }).ToArray());
	}

	/// <summary>
	/// Takes a try (an explore stage has none, but its island must have been found in the last 12 hours) and the stage's
	/// SP; mercenaryAccount "0" hires nobody, another player's account counts a hire on it. The enemies, boss, elites and
	/// map items come from the stage's row.
	/// </summary>
	static JsonObject EnterStage(Call c) {
		var stage = Row("QuestStageData", "ID", c.Int("stageId"));
		var hire = c.Str("mercenaryAccount");
		var mercenary = hire == "0" ? null : c.Server.FindAccount(hire);
		bool open = stage != null && (Kind(stage) != "Explore" ? TriesLeft(c, stage) > 0
			: c.Player["Explore"]?["Stage"]?[stage["ID"].ToString()] is JsonNode found && Num(found) + 43200 >= GameServer.Now);
		if (!open || hire != "0" && (mercenary == null || mercenary == c.Account) || !SpendSP(c, (int)stage["Cost"]))
			return Error(Res.ERR_INCORRECT_DATA);
		if (mercenary != null)
			mercenary["player"]["BeMercenaryCount"] = Num(mercenary["player"]["BeMercenaryCount"]) + 1;
		c.Account["playing"] = new JsonObject { ["stage"] = (int)stage["ID"], ["mercenary"] = hire };
		var r = Ok(PlayerUpdate(c.Account, "APRefillTime", "BonusAP"), Try(c, stage));
		r["EnterStageData"] = new JsonObject {
			["StageLV"] = (int?)stage["LevelNum"] ?? 1,
			["EnemyList"] = Enemies(stage["Enemys"]), ["EnemyListFront"] = Enemies(stage["FrontEnemys"]), ["EnemyListBack"] = Enemies(stage["BackEnemys"]),
			["BossList"] = Enemies(stage["Boss"] == null ? null : new JsonArray(stage["Boss"].DeepClone())), ["EnemyListElite"] = Enemies(stage["EliteEnemys"]),
			["RewardItems"] = Items(stage["RealRewards"]?.AsArray().Select(id => (int)id)),
			["MapNormalItems"] = Items(Treasures(stage["Treasures"])), ["MapRareItems"] = Items(Treasures(stage["RareTreasures"])),
			["MapNPCItems"] = Items(Treasures(stage["NpcTreasures"])),
		};
		return r;
	}

	/// <summary>An enemy gives the BaseMoney and BaseExp of its card.</summary>
	static JsonArray Enemies(JsonNode list) {
		return new JsonArray((list?.AsArray() ?? new JsonArray()).Select(e => {
			var card = Row("CardData", "ID", (int)e["ID"]);
			return (JsonNode)new JsonObject { ["enemyID"] = (int)e["ID"], ["rewardID"] = (int?)e["RewardID"] ?? 0,
				["giveMoney"] = (int?)card?["BaseMoney"] ?? 0, ["giveExp"] = (int?)card?["BaseExp"] ?? 0 };
		}).ToArray());
	}

	static IEnumerable<int> Treasures(JsonNode list) {
		return list?.AsArray().Select(t => (int)t["ItemID"]);
	}

	static JsonArray Items(IEnumerable<int> ids) {
		return new JsonArray((ids ?? Enumerable.Empty<int>()).Select(id => (JsonNode)new JsonObject { ["ID"] = id, ["Num"] = 1 }).ToArray());
	}

	/// <summary>
	/// A sweep of a story or special stage cleared at rank 3, for a VIP level with the raids function: it takes a try
	/// and the SP, and gives the raid's exp and gold and one of each real reward.
	/// </summary>
	static JsonObject Sweep(Call c) {
		var stage = Row("QuestStageData", "ID", c.Int("stageId"));
		var quest = stage == null ? null : c.Account["quests"][stage["ID"].ToString()];
		var vip = Get("VIPTabData").AsArray().Where(v => (int)v["Cost"] <= Num(c.Player["TotalCharge"])).OrderBy(v => (int)v["Level"]).LastOrDefault();
		if (quest == null || Num(quest["rank"]) != 3 || vip == null || (int)vip["SubData"][3] <= 0 || Kind(stage) != "Story" && Kind(stage) != "Special"
				|| (int)stage["DailyCount"] > 0 && TriesLeft(c, stage) <= 0 || !SpendSP(c, (int)stage["Cost"]))
			return Error(Res.ERR_INCORRECT_DATA);
		int exp = (int)stage["RaidExp"], coins = (int)stage["RaidMoney"];
		ExploreArea.AddExp(c, exp);
		c.Player["GameCoin"] = Num(c.Player["GameCoin"]) + coins;
		var items = stage["RealRewards"].AsArray().Select(id => ((int)id, 1)).ToList();
		var blocks = new List<JsonObject> { PlayerUpdate(c.Account, "APRefillTime", "BonusAP", "Exp", "Level", "GameCoin"), Try(c, stage) };
		blocks.AddRange(ItemGrant.Give(c.Account, items));
		var r = Ok(blocks.ToArray());
		r["exitStageAckData"] = new JsonObject {
			["items"] = Items(items.Select(i => i.Item1)),
			["realRewards"] = new JsonObject { ["exp"] = exp, ["coins"] = coins, ["clearStageRank"] = 3 },
			["playerLv"] = c.Player["Level"].DeepClone(),
			["levelUpCards"] = new JsonArray(),
		};
		return r;
	}

	/// <summary>
	/// Once a tag's stages are all cleared (at least at minRank), its rewards arrive as mails, one a reward; the
	/// player's got list keeps the tag.
	/// </summary>
	static JsonObject ClearPresents(Call c, string rewards, string got, int minRank) {
		int idx = c.Int("stageTagIdx");
		var tag = Row("QuestStageTag", "ID", idx);
		var stages = Get("QuestStageData").AsArray().Where(s => (int)s["TagID"] == idx).ToList();
		var gotList = c.Player[got] ??= new JsonArray();
		if (tag == null || stages.Count == 0 || gotList.AsArray().Any(t => Num(t) == idx) || stages.Any(s => {
				var q = c.Account["quests"][s["ID"].ToString()];
				return q == null || Num(q["state"]) != 2 || Num(q["rank"]) < minRank;
			}))
			return Error(Res.ERR_INCORRECT_DATA);
		gotList.AsArray().Add(idx);
		var mails = c.Account["mails"].AsArray();
		int n = 0;
		foreach (var g in tag[rewards]?.AsArray() ?? new JsonArray())
			mails.Add(new JsonObject { ["_id"] = string.Format("{0}-{1}-{2}", got, idx, n++), ["Title"] = (string)tag["Name"], ["Desc"] = minRank == 3 ? "Perfect clear reward" : "Clear reward",
				["SendTime"] = GameServer.Now, ["Content"] = (int)g["item"], ["Num"] = (int)g["amount"], ["Kind"] = 0 });
		var r = Ok();
		r["GotPresentsStageTagIdx"] = idx;
		return r;
	}

	static string Kind(JsonNode stage) {
		return (string)Row("QuestStageTag", "ID", (int)stage["TagID"])?["Kind"];
	}

	/// <summary>The stage's DailyCount less today's tries (those of an earlier day count no more).</summary>
	static int TriesLeft(Call c, JsonNode stage) {
		var q = c.Account["quests"][stage["ID"].ToString()];
		bool today = q != null && Day(c.Server, Num(q["RefreshTime"])) == Day(c.Server, GameServer.Now);
		return (int)stage["DailyCount"] - (today ? I(q["Times"]) : 0);
	}

	/// <summary>One more try today: a stage not played before is added as played.</summary>
	static JsonObject Try(Call c, JsonNode stage) {
		var quests = c.Account["quests"].AsObject();
		var key = stage["ID"].ToString();
		bool today = quests[key] != null && Day(c.Server, Num(quests[key]["RefreshTime"])) == Day(c.Server, GameServer.Now);
		if (quests[key] == null) {
			quests[key] = new JsonObject { ["ID"] = (int)stage["ID"], ["rank"] = 0, ["state"] = 1, ["Times"] = 1, ["RefreshTime"] = GameServer.Now };
			return Block(DataType.QUEST_LIST, DataMode.APPEND, new JsonArray(quests[key].DeepClone()));
		}
		quests[key]["Times"] = (today ? Num(quests[key]["Times"]) : 0) + 1;
		quests[key]["RefreshTime"] = GameServer.Now;
		return Block(DataType.QUEST_LIST, DataMode.UPDATE, quests[key].DeepClone());
	}

	/// <summary>Spends BonusAP first, then moves the refill time on by ApRecoverTime a point; false when SP is short.</summary>
	static bool SpendSP(Call c, int cost) {
		var p = c.Player;
		if (ExploreArea.Points(c, "StaminaMax", "APRefillTime", "BonusAP", "ApRecoverTime") < cost)
			return false;
		long bonus = System.Math.Min(Num(p["BonusAP"]), cost);
		p["BonusAP"] = Num(p["BonusAP"]) - bonus;
		p["APRefillTime"] = System.Math.Max(GameServer.Now, Num(p["APRefillTime"])) + (cost - bonus) * Num(c.Server.State["server_config"]["ApRecoverTime"]);
		return true;
	}
}

}
