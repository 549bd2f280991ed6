// Stand-in for the game server's equipment endpoints: wearing (/card/equipment), level-up (/item/consolidate),
// refine (/item/refine) and rank-up (/item/eqRankUp). Costs and limits come from EquipmentData, EquipmentLvUpCost,
// EquipRefineCost, EqMaterialTabData and the refine caps of ConstantTabData (16 + BaseRank).
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using static StandIn.Reply;
using static StandIn.Tables;
using static StandIn.ItemArea;

namespace StandIn {

class EquipArea : IArea {
	public void Register(GameServer s) {
		s.On("/card/equipment", Wear);
		s.On("/item/consolidate", LevelUp);
		s.On("/item/refine", Refine);
		s.On("/item/eqRankUp", RankUp);
	}

	/// <summary>Slots 0..2 take the equipment of that Kind, slots 3..5 of Kind 3; a piece worn elsewhere moves here.</summary>
	static JsonObject Wear(Call c) {
		var card = c.Account["cards"][c.Int("card").ToString()];
		var item = Item(c, "equipment");
		int pos = c.Int("pos");
		var data = item == null ? null : Equipment(item);
		if (card == null || data == null || pos < 0 || pos > 5 || I(data["Kind"]) != (pos < 3 ? pos : 3))
			return Error(Res.ERR_INCORRECT_DATA);
		var cards = new List<JsonNode> { card };
		var items = new List<JsonNode> { item };
		var holder = c.Account["cards"][I(item["SubData"]["Holder"]).ToString()];
		if (holder != null) {
			var slots = holder["Equipment"].AsArray();
			slots[slots.Select(I).ToList().IndexOf(I(item["Serial"]))] = 0;
			cards.Add(holder);
		}
		var equipment = (card["Equipment"] ??= new JsonArray(0, 0, 0, 0, 0, 0)).AsArray();
		var old = c.Account["items"][I(equipment[pos]).ToString()];
		if (old != null && old != item) {
			old["SubData"]["Holder"] = 0;
			items.Add(old);
		}
		equipment[pos] = I(item["Serial"]);
		item["SubData"]["Holder"] = I(card["Serial"]);
		return Ok(Updated(DataType.CARD_LIST, cards.Distinct().ToArray()), Updated(DataType.ITEM_LIST, items.ToArray()));
	}

	/// <summary>
	/// One level (auto: as many as the coins allow) below the LimitLv and the player's level, each for
	/// EquipmentLvUpCost[Level].LvUpCost[BaseRank - 1]; "step" lists the levels of each rise, "cost" the coins spent.
	/// </summary>
	static JsonObject LevelUp(Call c) {
		var item = Item(c, "item");
		var data = item == null ? null : Equipment(item);
		var auto = c.Body["auto"] as JsonValue;
		if (auto == null || !auto.TryGetValue(out bool all))
			throw new BadRequest("auto");
		if (data == null)
			return Error(Res.ERR_INCORRECT_DATA);
		var sub = item["SubData"];
		long coins = Num(c.Player["GameCoin"]);
		int cost = 0, max = System.Math.Min(I(data["LimitLv"]), I(c.Player["Level"]));
		var step = new JsonArray();
		while (I(sub["Level"]) < max) {
			int next = I(Tables.Row("EquipmentLvUpCost", "Level", I(sub["Level"]))?["LvUpCost"]?[I(data["BaseRank"]) - 1]);
			if (next == 0 || cost + next > coins)
				break;
			cost += next;
			sub["Level"] = I(sub["Level"]) + 1;
			step.Add(1);
			if (!all)
				break;
		}
		if (step.Count == 0)
			return Error(Res.ERR_INCORRECT_DATA);
		c.Player["GameCoin"] = (int)(coins - cost);
		var r = Ok(Updated(DataType.ITEM_LIST, item), PlayerUpdate(c.Account, "GameCoin"));
		r["cost"] = cost;
		r["step"] = step;
		return r;
	}

	static int RefineCost(JsonNode data, int rankValue) {
		return I(Tables.Row("EquipRefineCost", "Rank", I(data["BaseRank"]))?["Cost"]?[rankValue]);
	}

	static bool Pay(Call c, int cost) {
		if (Num(c.Player["GameCoin"]) < cost)
			return false;
		c.Player["GameCoin"] = I(c.Player["GameCoin"]) - cost;
		return true;
	}

	/// <summary>
	/// Raises RankValue by one below the cap, taking one material nobody wears: the EqMaterialTabData item of the
	/// kind and rank, or another piece of the same equipment; costs EquipRefineCost[BaseRank].Cost[RankValue].
	/// </summary>
	static JsonObject Refine(Call c) {
		var item = Item(c, "acceptor");
		var material = Item(c, "material");
		var data = item == null ? null : Equipment(item);
		if (data == null || material == null || material == item || I(material["SubData"]?["Holder"]) > 0)
			return Error(Res.ERR_INCORRECT_DATA);
		var kind = Tables.Row("EqMaterialTabData", "Type", I(data["Kind"]));
		int id = I(material["ID"]), rank = I(item["SubData"]["RankValue"]);
		bool fits = id == I(item["ID"]) || (kind != null && id == I(kind["idx"]?[I(data["BaseRank"]) - 1]));
		if (!fits || rank >= Tables.Constant(16 + I(data["BaseRank"])) || !Pay(c, RefineCost(data, rank)))
			return Error(Res.ERR_INCORRECT_DATA);
		item["SubData"]["RankValue"] = rank + 1;
		return Ok(Take(c.Account, material, 1), Updated(DataType.ITEM_LIST, item), PlayerUpdate(c.Account, "GameCoin"));
	}

	/// <summary>At the refine cap, becomes RankUpNextID (RankValue 0) for its RankUpProp and the refine cost at 9.</summary>
	static JsonObject RankUp(Call c) {
		var item = Item(c, "item");
		var data = item == null ? null : Equipment(item);
		if (data == null || I(data["RankUpNextID"]) == 0 || I(item["SubData"]["RankValue"]) < Tables.Constant(16 + I(data["BaseRank"])))
			return Error(Res.ERR_INCORRECT_DATA);
		var items = c.Account["items"].AsObject().Select(p => p.Value).ToList();
		var props = (data["RankUpProp"] as JsonArray ?? new JsonArray()).Select(p => (stack: items.FirstOrDefault(i => I(i["ID"]) == I(p["ID"])), n: I(p["Num"]))).ToList();
		int cost = RefineCost(data, 9);
		if (props.Any(p => p.stack == null || I(p.stack["Num"]) < p.n) || !Pay(c, cost))
			return Error(Res.ERR_INCORRECT_DATA);
		var blocks = props.Select(p => Take(c.Account, p.stack, p.n)).ToList();
		item["ID"] = I(data["RankUpNextID"]);
		item["SubData"]["RankValue"] = 0;
		blocks.Add(Updated(DataType.ITEM_LIST, item));
		blocks.Add(PlayerUpdate(c.Account, "GameCoin"));
		var r = Ok(blocks.ToArray());
		r["cost"] = cost;
		return r;
	}
}

}
