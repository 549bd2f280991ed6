// Stand-in for the game server's stage play endpoints: the items found and used on the map (/mapPlay/updateItems), the
// stage's end (/mapPlay/exitStage), giving it up (/battlePlay/giveUp), reviving the party for gems (/battlePlay/rebornAll),
// and the invitation to the ally hired for it (/friend/inviteFriend).
// They act on the stage the account entered ("playing", see Quest.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using static StandIn.Reply;
using static StandIn.Tables;

namespace StandIn {

class StageArea : IArea {
	const int FriendLimit = 20;

	public void Register(GameServer s) {
		s.On("/mapPlay/updateItems", UpdateItems);
		s.On("/mapPlay/exitStage", ExitStage);
		s.On("/battlePlay/giveUp", GiveUp);
		s.On("/battlePlay/rebornAll", RebornAll);
		s.On("/friend/inviteFriend", InviteFriend);
	}

	static JsonNode Stage(Call c) {
		var playing = c.Account["playing"];
		return playing == null ? null : Row("QuestStageData", "ID", Num(playing["stage"]));
	}

	static List<(int item, int amount)> Items(Call c, string key) {
		return (c.Body[key] as JsonArray ?? throw new BadRequest(key)).Select(g => (I(g["item"]), I(g["amount"]))).ToList();
	}

	/// <summary>
	/// The items found come from the stage's map items; the used ones must be held (with those found). Nothing changes
	/// when one is not.
	/// </summary>
	static JsonObject UpdateItems(Call c) {
		var stage = Stage(c);
		var add = Items(c, "addItems");
		var del = Items(c, "delItems");
		var found = new[] { "Treasures", "RareTreasures", "NpcTreasures" }.SelectMany(k => stage?[k]?.AsArray() ?? new JsonArray()).Select(t => I(t["ItemID"]));
		bool held = del.GroupBy(d => d.item).All(g => g.Sum(d => d.amount) <= add.Where(a => a.item == g.Key).Sum(a => a.amount)
			+ c.Account["items"].AsObject().Where(p => Num(p.Value["ID"]) == g.Key).Sum(p => Num(p.Value["Num"])));
		if (stage == null || !held || add.Concat(del).Any(g => g.amount < 0) || add.Any(a => !found.Contains(a.item)))
			return Error(Res.ERR_INCORRECT_DATA);
		var blocks = ItemGrant.Give(c.Account, add).ToList();
		foreach (var d in del)
			for (int i = 0; i < d.amount; i++)
				ItemGrant.Take(c.Account, d.item, 1);
		if (del.Count > 0)
			blocks.Add(Replace(c.Account, DataType.ITEM_LIST));
		return Ok(blocks.ToArray());
	}

	/// <summary>
	/// The stage cleared at clearStageRank (1..3): the coins, the stage's player exp, the exp for each team card not in
	/// "death" (levelling by CardExpData up to its LevelLimit), the partners won (rewards of the stage's enemies, up to
	/// three) and the stage's real rewards; the quest is cleared with its best rank.
	/// </summary>
	static JsonObject ExitStage(Call c) {
		var stage = Stage(c);
		int exp = c.Int("exp"), coins = c.Int("coins"), rank = c.Int("clearStageRank");
		var cards = (c.Body["cards"] as JsonArray ?? new JsonArray()).Select(n => I(n)).ToList();
		var death = (c.Body["death"] as JsonArray ?? new JsonArray()).Select(n => I(n)).ToList();
		var rewards = stage == null ? new List<int>() : new[] { "Enemys", "EliteEnemys" }.SelectMany(k => stage[k]?.AsArray() ?? new JsonArray()).Append(stage["Boss"])
			.Where(e => e != null).Select(e => I(e["RewardID"])).Where(id => id != 0).ToList();
		if (stage == null || rank < 1 || rank > 3 || exp < 0 || coins < 0 || cards.Count > 3 || cards.Any(id => !rewards.Contains(id)))
			return Error(Res.ERR_INCORRECT_DATA);
		var p = c.Player;
		p["GameCoin"] = Num(p["GameCoin"]) + coins;
		ExploreArea.AddExp(c, I(stage["RewardPlrExp"]));
		var levelUps = new JsonArray();
		foreach (var serial in p["Team"].AsArray().Select(n => I(n)).Where(s => s != 0 && !death.Contains(s))) {
			var card = c.Account["cards"][serial.ToString()];
			var data = card == null ? null : Row("CardData", "ID", Num(card["ID"]));
			if (data == null) continue;
			int lv = I(card["Lv"]), old = lv, limit = I(data["LevelLimit"]);
			int left = I(card["ExpValue"]) + exp, need;
			var steps = Row("CardExpData", "Type", Num(data["ExpModel"]))?["ExpToNextLevel"]?.AsArray();
			while (lv < limit && steps != null && lv <= steps.Count && left >= (need = I(steps[lv - 1]))) {
				left -= need;
				lv++;
			}
			card["Lv"] = lv;
			card["ExpValue"] = lv >= limit ? 0 : left;
			if (lv > old)
				levelUps.Add(new JsonObject { ["CardSerial"] = serial, ["oldLV"] = old, ["newLV"] = lv });
		}
		var real = (stage["RealRewards"]?.AsArray() ?? new JsonArray()).Select(n => (I(n), 1)).ToList();
		var quests = c.Account["quests"].AsObject();
		var quest = quests[stage["ID"].ToString()];
		quest["state"] = 2;
		quest["rank"] = Math.Max(I(quest["rank"]), rank);
		int tag = I(stage["TagID"]), sort = I(stage["SortIndex"]);
		if ((string)Row("QuestStageTag", "ID", tag)?["Kind"] == "Story" && (tag > Num(p["LastClearTagIdx"]) || tag == Num(p["LastClearTagIdx"]) && sort > Num(p["LastClearTagNum"]))) {
			p["LastClearTagIdx"] = tag;
			p["LastClearTagNum"] = sort;
		}
		c.Account.Remove("playing");
		var blocks = new List<JsonObject> { PlayerUpdate(c.Account, "GameCoin", "Exp", "Level", "APRefillTime", "EPRefillTime", "LastClearTagIdx", "LastClearTagNum"),
			Block(DataType.QUEST_LIST, DataMode.UPDATE, quest.DeepClone()) };
		blocks.AddRange(ItemGrant.Give(c.Account, real.Concat(cards.Select(id => (id, 1)))));
		if (!blocks.Any(b => Num(b["type"]) == (int)DataType.CARD_LIST))
			blocks.Add(Replace(c.Account, DataType.CARD_LIST));
		var r = Ok(blocks.ToArray());
		r["exitStageAckData"] = new JsonObject {
			["items"] = new JsonArray(real.Select(i => (JsonNode)new JsonObject { ["ID"] = i.Item1, ["Num"] = i.Item2 }).ToArray()),
			["realRewards"] = new JsonObject { ["exp"] = exp, ["coins"] = coins, ["cards"] = new JsonArray(cards.Select(id => (JsonNode)id).ToArray()), ["clearStageRank"] = rank },
			["playerLv"] = p["Level"].DeepClone(),
			["levelUpCards"] = levelUps,
			["launchFStageCards"] = new JsonArray(),
		};
		return r;
	}

	/// <summary>The stage ends without its rewards; "enemies" lists the card book entries met in it.</summary>
	static JsonObject GiveUp(Call c) {
		if (Stage(c) == null || !(c.Body["enemies"] is JsonArray))
			return Error(Res.ERR_INCORRECT_DATA);
		c.Account.Remove("playing");
		return Ok();
	}

	/// <summary>In a stage, the gems of RecoverData[BuyRebornTimes + 1].Reborn (the last row past the table).</summary>
	static JsonObject RebornAll(Call c) {
		var p = c.Player;
		var table = Get("RecoverData").AsObject();
		var row = table[(Num(p["BuyRebornTimes"]) + 1).ToString()] ?? table.OrderBy(r => int.Parse(r.Key)).Last().Value;
		if (Stage(c) == null || !ItemGrant.Pay(c.Account, 1, I(row["Reborn"])))
			return Error(Res.ERR_INCORRECT_DATA);
		p["BuyRebornTimes"] = Num(p["BuyRebornTimes"]) + 1;
		return Ok(PlayerUpdate(c.Account, "StoreCoin", "BuyRebornTimes"));
	}

	/// <summary>
	/// An invitation to another player who is not a friend yet: reason 2 when the player's friend list is full, 1 when
	/// the guest's is, 4 when the guest holds one from the player already.
	/// </summary>
	static JsonObject InviteFriend(Call c) {
		var guest = c.Server.FindAccount(c.Str("guest"));
		var me = c.Player["accountID"].DeepClone();
		if (guest == null || guest == c.Account || c.Account["friends"].AsArray().Any(id => (string)id == c.Str("guest")))
			return Error(Res.ERR_INCORRECT_DATA);
		int reason = c.Account["friends"].AsArray().Count >= FriendLimit ? 2 : guest["friends"].AsArray().Count >= FriendLimit ? 1
			: guest["invitations"].AsArray().Any(id => (string)id == (string)me) ? 4 : 0;
		if (reason != 0) {
			var r = Error(Res.ERR_INCORRECT_DATA);
			r["reason"] = reason;
			return r;
		}
		guest["invitations"].AsArray().Add(me);
		return Ok();
	}
}

}
