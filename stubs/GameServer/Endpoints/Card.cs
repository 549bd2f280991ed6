// Stand-in for the game server's card endpoints: team formation (/card/editTeam), level-up (/card/consolidate),
// refine (/card/refine), rank-up (/card/rankUp), gifts (/card/sendGift), selling (/card/sell) and fragments to cards
// (/combine/card). Rules come from CardData, CardExpData, CardRefineCost, CardRefinePropData, CardMaterialTabData,
// GiftData, FragmentData and the refine caps of ConstantTabData (16 + Rank); leads (RankDownIdx of constants 50..53)
// are never materials nor sold.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using static StandIn.Reply;
using static StandIn.Tables;
using static StandIn.ItemArea;

namespace StandIn {

class CardArea : IArea {
	/// <summary>The gold item a sold card pays in (ItemGrant raises GameCoin by it).</summary>
	const int Gold = 10011001;

	public void Register(GameServer s) {
		s.On("/card/editTeam", EditTeam);
		s.On("/card/consolidate", Consolidate);
		s.On("/card/refine", Refine);
		s.On("/card/rankUp", RankUp);
		s.On("/card/sendGift", SendGift);
		s.On("/card/sell", Sell);
		s.On("/combine/card", Combine);
	}

	static JsonObject Card(Call c, int serial) {
		return c.Account["cards"][serial.ToString()] as JsonObject;
	}

	static JsonNode Data(JsonNode card) {
		return Tables.Row("CardData", "ID", I(card["ID"]));
	}

	static JsonArray Team(Call c) {
		return c.Player["Team"].AsArray();
	}

	static bool Lead(JsonObject card) {
		return Enumerable.Range(50, 4).Any(i => Tables.Constant(i) == I(Data(card)["RankDownIdx"]));
	}

	/// <summary>Not the target, not in the team and not a lead.</summary>
	static bool Spare(Call c, JsonObject card, JsonObject target = null) {
		return card != target && !Team(c).Any(t => I(t) == I(card["Serial"])) && !Lead(card);
	}

	/// <summary>The cards of the serials in the request key: null when one is unknown, repeated or not spare.</summary>
	static List<JsonObject> Spares(Call c, string key, JsonObject target = null) {
		var list = (c.Body[key] as JsonArray ?? throw new BadRequest(key)).Select(s => Card(c, I(s))).ToList();
		return list.Count == 0 || list.Distinct().Count() < list.Count || list.Any(m => m == null || !Spare(c, m, target)) ? null : list;
	}

	/// <summary>Removes the cards; what they wore goes back to the bag.</summary>
	static JsonObject[] Remove(Call c, IEnumerable<JsonObject> cards) {
		var worn = new List<JsonNode>();
		foreach (var card in cards) {
			foreach (var e in card["Equipment"]?.AsArray() ?? new JsonArray()) {
				var item = c.Account["items"][I(e).ToString()];
				if (item == null) continue;
				item["SubData"]["Holder"] = 0;
				worn.Add(item);
			}
			c.Account["cards"].AsObject().Remove(I(card["Serial"]).ToString());
		}
		var blocks = new List<JsonObject> { Block(DataType.CARD_LIST, DataMode.REMOVE, new JsonArray(cards.Select(m => (JsonNode)I(m["Serial"])).ToArray())) };
		if (worn.Count > 0) blocks.Add(Updated(DataType.ITEM_LIST, worn.ToArray()));
		return blocks.ToArray();
	}

	static int ExpNeed(JsonNode data, int lv) {
		return I(Tables.Row("CardExpData", "Type", I(data["ExpModel"]))?["ExpToNextLevel"]?.AsArray().ElementAtOrDefault(lv - 1));
	}

	static bool Pay(Call c, long cost) {
		if (Num(c.Player["GameCoin"]) < cost) return false;
		c.Player["GameCoin"] = Num(c.Player["GameCoin"]) - cost;
		return true;
	}

	/// <summary>
	/// Slot index (0..5) takes the card, unless it holds the lead or the card is material-only (job 9); the slot the card
	/// leaves takes what was at index.
	/// </summary>
	static JsonObject EditTeam(Call c) {
		int index = c.Int("index"), serial = c.Int("card");
		var team = Team(c);
		var card = Card(c, serial);
		var old = index < 0 || index >= team.Count ? null : Card(c, I(team[index]));
		if (index < 0 || index >= team.Count || card == null || old != null && Lead(old) || I(Data(card)["Job"]) == 9)
			return Error(Res.ERR_INCORRECT_DATA);
		int from = team.Select(I).ToList().IndexOf(serial);
		if (from >= 0) team[from] = I(team[index]);
		team[index] = serial;
		return Ok(PlayerUpdate(c.Account, "Team"));
	}

	/// <summary>
	/// Up to five spare materials, each worth CompoundExp + round(total exp / 4); the exp carries across levels up to
	/// the LevelLimit.
	/// </summary>
	static JsonObject Consolidate(Call c) {
		var card = Card(c, c.Int("acceptor"));
		var materials = card == null ? null : Spares(c, "materials", card);
		if (materials == null || materials.Count > 5)
			return Error(Res.ERR_INCORRECT_DATA);
		var data = Data(card);
		int lv = I(card["Lv"]), exp = I(card["ExpValue"]), limit = I(data["LevelLimit"]);
		if (lv >= limit)
			return Error(Res.ERR_INCORRECT_DATA);
		foreach (var m in materials) {
			var md = Data(m);
			int total = I(m["ExpValue"]) + Enumerable.Range(1, I(m["Lv"]) - 1).Sum(l => ExpNeed(md, l));
			exp += I(md["CompoundExp"]) + (int)Math.Round(total * 0.25, MidpointRounding.AwayFromZero);
		}
		for (int need; lv < limit && (need = ExpNeed(data, lv)) > 0 && exp >= need; lv++) exp -= need;
		card["Lv"] = lv;
		card["ExpValue"] = lv >= limit ? 0 : exp;
		return Ok(Remove(c, materials).Prepend(Updated(DataType.CARD_LIST, card)).ToArray());
	}

	/// <summary>
	/// RankValue + 1 below the cap for CardRefineCost[Rank].Cost[RankValue], taking a spare card of the same ID or the
	/// rank's material card (CardMaterialTabData).
	/// </summary>
	static JsonObject Refine(Call c) {
		var card = Card(c, c.Int("acceptor"));
		var material = Card(c, c.Int("material"));
		if (card == null || material == null || !Spare(c, material, card))
			return Error(Res.ERR_INCORRECT_DATA);
		var data = Data(card);
		int rank = I(data["Rank"]), value = I(card["RankValue"]);
		int materialId = I(Tables.Row("CardMaterialTabData", "Rank", rank)?["Idx"]);
		if (I(material["ID"]) != I(card["ID"]) && I(material["ID"]) != materialId || value >= Tables.Constant(16 + rank)
			|| !Pay(c, I(Tables.Row("CardRefineCost", "Rank", rank)?["Cost"]?[value])))
			return Error(Res.ERR_INCORRECT_DATA);
		card["RankValue"] = value + 1;
		return Ok(Remove(c, new[] { material }).Prepend(Updated(DataType.CARD_LIST, card)).Append(PlayerUpdate(c.Account, "GameCoin")).ToArray());
	}

	/// <summary>At the refine cap, becomes RankUpIdx (RankValue 0) for the props of CardRefinePropData[RankUpItem] and the cost at 9.</summary>
	static JsonObject RankUp(Call c) {
		var card = Card(c, c.Int("card"));
		var data = card == null ? null : Data(card);
		var props = data == null ? null : Tables.Row("CardRefinePropData", "ID", I(data["RankUpItem"]))?["Prop"]?.AsArray();
		if (props == null || I(data["RankUpIdx"]) == 0 || I(card["RankValue"]) < Tables.Constant(16 + I(data["Rank"])))
			return Error(Res.ERR_INCORRECT_DATA);
		var stacks = props.Select(p => (p, item: c.Account["items"].AsObject().Select(i => i.Value).FirstOrDefault(i => I(i["ID"]) == I(p["ID"])))).ToList();
		int cost = I(Tables.Row("CardRefineCost", "Rank", I(data["Rank"]))?["Cost"]?[9]);
		if (stacks.Any(s => s.item == null || I(s.item["Num"]) < I(s.p["Num"])) || !Pay(c, cost))
			return Error(Res.ERR_INCORRECT_DATA);
		card["ID"] = I(data["RankUpIdx"]);
		card["RankValue"] = 0;
		var r = Ok(stacks.Select(s => Take(c.Account, s.item, I(s.p["Num"]))).Prepend(Updated(DataType.CARD_LIST, card)).Append(PlayerUpdate(c.Account, "GameCoin")).ToArray());
		r["cost"] = cost;
		return r;
	}

	/// <summary>
	/// A gift (GiftData) to a card with a friend stage that is not a lead: its FriendshipValue up to 1000; "situation" is
	/// the gift's kind, or STAGE_GIFT (4) with the friend stage in "launched" when it reaches 1000 and opens it.
	/// </summary>
	static JsonObject SendGift(Call c) {
		var card = Card(c, c.Int("card"));
		var item = Item(c, "gift");
		var gift = item == null ? null : Tables.Row("GiftData", "ID", I(item["ID"]));
		var data = card == null ? null : Data(card);
		if (gift == null || data == null || I(data["FriendStage"]) == 0 || Lead(card))
			return Error(Res.ERR_INCORRECT_DATA);
		int before = I(card["FriendshipPoint"]), after = Math.Min(1000, before + I(gift["FriendshipValue"]));
		card["FriendshipPoint"] = after;
		var blocks = new List<JsonObject> { Take(c.Account, item, 1), Updated(DataType.CARD_LIST, card) };
		int situation = I(gift["Kind"]), launched = 0;
		var stages = (c.Player["SpecialStage"] ??= new JsonArray()).AsArray();
		if (after == 1000 && before < 1000 && !stages.Any(s => I(s["stage"]) == I(data["FriendStage"]))) {
			situation = 4;
			launched = I(data["FriendStage"]);
			stages.Add(new JsonObject { ["stage"] = launched, ["card"] = I(card["Serial"]), ["curr"] = 0 });
			blocks.Add(PlayerUpdate(c.Account, "SpecialStage"));
		}
		var r = Ok(blocks.ToArray());
		r["situation"] = situation;
		r["launched"] = launched;
		return r;
	}

	/// <summary>Spare cards but job 9 ones; each pays BaseMoney per level in gold, listed in "Items".</summary>
	static JsonObject Sell(Call c) {
		var cards = Spares(c, "cards");
		if (cards == null || cards.Any(m => I(Data(m)["Job"]) == 9))
			return Error(Res.ERR_INCORRECT_DATA);
		var got = cards.Select(m => (Gold, I(Data(m)["BaseMoney"]) * I(m["Lv"]))).ToList();
		var r = Ok(Remove(c, cards).Concat(ItemGrant.Give(c.Account, got)).ToArray());
		r["Items"] = new JsonArray(got.Select(g => (JsonNode)new JsonObject { ["ID"] = g.Item1, ["Num"] = g.Item2 }).ToArray());
		return r;
	}

	/// <summary>CombinationNum card fragments (FragmentKind 0) of the id in "item" make the card CombinationID.</summary>
	static JsonObject Combine(Call c) {
		int id = c.Int("item");
		var data = Tables.Row("FragmentData", "ID", id);
		var item = c.Account["items"].AsObject().Select(p => p.Value).FirstOrDefault(i => I(i["ID"]) == id);
		if (data == null || item == null || I(data["FragmentKind"]) != 0 || I(item["Num"]) < I(data["CombinationNum"]))
			return Error(Res.ERR_INCORRECT_DATA);
		return Ok(ItemGrant.Give(c.Account, new[] { (I(data["CombinationID"]), 1) }).Prepend(Take(c.Account, item, I(data["CombinationNum"]))).ToArray());
	}
}

}
