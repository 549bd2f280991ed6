// Stand-in for the game server's bag endpoints: recovery props (/item/commonUse), chests and keys (/item/chestUse),
// selling props (/item/sell), breaking up equipment (/item/decompose) and combining fragments (/combine/item,
// /combine/stage). Rules come from the static tables (ItemData, ItemInfoTabData, ChestData, FragmentData,
// EquipmentData); the account's "items" are keyed by serial, each with SubData {Level, RankValue, Holder}.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using static StandIn.Reply;
using static StandIn.Tables;

namespace StandIn {

class ItemArea : IArea {
	/// <summary>Daily uses of each kind of recovery prop.</summary>
	const int DailyUses = 3;
	/// <summary>ItemInfoTabData.Function of the recovery props: the RecoverTimes entry and the player key raised.</summary>
	static readonly Dictionary<int, (string kind, string key)> Recovery = new Dictionary<int, (string, string)> {
		{ 12, ("AP", "BonusAP") }, { 16, ("EP", "BonusEP") }, { 15, ("PVP", "pvpRemainTimes") } };

	public void Register(GameServer s) {
		s.On("/item/commonUse", Use);
		s.On("/item/chestUse", ChestUse);
		s.On("/item/sell", Sell);
		s.On("/item/decompose", Decompose);
		s.On("/combine/item", CombineItem);
		s.On("/combine/stage", CombineStage);
	}

	/// <summary>The account's item of the serial in the request key, or null.</summary>
	public static JsonObject Item(Call c, string key) {
		return c.Account["items"][c.Int(key).ToString()] as JsonObject;
	}

	public static JsonObject Updated(DataType type, params JsonNode[] objects) {
		return Block(type, DataMode.UPDATE, new JsonArray(objects.Select(o => o.DeepClone()).ToArray()));
	}

	/// <summary>Takes n of an item: its update, or its removal when none is left.</summary>
	public static JsonObject Take(JsonObject account, JsonNode item, int n) {
		int left = I(item["Num"]) - n;
		if (left > 0) {
			item["Num"] = left;
			return Updated(DataType.ITEM_LIST, item);
		}
		account["items"].AsObject().Remove(I(item["Serial"]).ToString());
		return Block(DataType.ITEM_LIST, DataMode.REMOVE, new JsonArray(I(item["Serial"])));
	}

	static int Day(Call c) {
		return DateTimeOffset.FromUnixTimeSeconds(GameServer.Now + I(c.Server.State["time_offset"])).DayOfYear;
	}

	/// <summary>A recovery prop (BFAmount 0) raises its key by Values[0]; RecoverTimes {LastUse: day of year, Times: uses left}.</summary>
	static JsonObject Use(Call c) {
		var item = Item(c, "item");
		var tab = item == null ? null : Tables.Row("ItemInfoTabData", "ID", I(item["ID"]));
		if (tab == null || I(tab["BFAmount"]) != 0 || !Recovery.TryGetValue(I(tab["Function"]), out var r))
			return Error(Res.ERR_INCORRECT_DATA);
		var p = c.Player;
		var times = (p["RecoverTimes"] ??= new JsonObject()).AsObject();
		var info = (times[r.kind] ??= new JsonObject { ["LastUse"] = 0, ["Times"] = 0 });
		if (I(info["LastUse"]) != Day(c))
			info["Times"] = DailyUses;
		if (I(info["Times"]) <= 0)
			return Error(Res.ERR_INCORRECT_DATA);
		info["LastUse"] = Day(c);
		info["Times"] = I(info["Times"]) - 1;
		var keys = new List<string> { "RecoverTimes", r.key };
		if (r.kind == "PVP") {
			if (Tables.Day(c.Server, Num(p["PVPRemainTimeUpdateTime"])) != Tables.Day(c.Server, GameServer.Now))
				p["pvpRemainTimes"] = Tables.Constant(30);
			p["PVPRemainTimeUpdateTime"] = GameServer.Now;
			keys.Add("PVPRemainTimeUpdateTime");
		}
		p[r.key] = I(p[r.key]) + (int)(double)tab["Values"][0];
		return Ok(Take(c.Account, item, 1), PlayerUpdate(c.Account, keys.ToArray()));
	}

	/// <summary>
	/// A chest that is open (Open 1) or unlocked (LockLevel 0) opens alone, any other needs a key of the LockLevel
	/// id. A gift box gives all its entries, a lucky bag one by weight; "newItems" lists them.
	/// </summary>
	static JsonObject ChestUse(Call c) {
		var chest = Item(c, "chest");
		var data = chest == null ? null : Tables.Row("ChestData", "ID", I(chest["ID"]));
		if (data == null)
			return Error(Res.ERR_INCORRECT_DATA);
		var blocks = new List<JsonObject>();
		if (I(data["Open"]) != 1 && I(data["LockLevel"]) > 0) {
			var key = c.Body["key"] == null ? null : Item(c, "key");
			if (key == null || I(key["ID"]) != I(data["LockLevel"]))
				return Error(Res.ERR_INCORRECT_DATA);
			blocks.Add(Take(c.Account, key, 1));
		}
		var entries = data["SubData"].AsArray().Where(e => I(e["ID"]) != 0).ToList();
		if (I(data["Type"]) == 1) {
			int roll = new Random().Next(entries.Sum(e => I(e["Weight"])));
			entries = new List<JsonNode> { entries.First(e => (roll -= I(e["Weight"])) < 0 || e == entries.Last()) };
		}
		var got = entries.Select(e => (I(e["ID"]), I(e["Num"]))).ToList();
		blocks.Add(Take(c.Account, chest, 1));
		var r = Ok(blocks.Concat(ItemGrant.Give(c.Account, got)).ToArray());
		r["newItems"] = Groups(got);
		return r;
	}

	public static JsonArray Groups(IEnumerable<(int id, int num)> groups) {
		return new JsonArray(groups.GroupBy(g => g.id).Select(g => new JsonObject { ["ID"] = g.Key, ["Num"] = g.Sum(x => x.num) }).ToArray());
	}

	/// <summary>sellList [{serial, amount}]: props with a Price, amount 1..Num; "income" = Σ Price × amount in game coins.</summary>
	static JsonObject Sell(Call c) {
		var list = c.Body["sellList"] as JsonArray ?? throw new BadRequest("sellList");
		var sells = list.Select(e => (item: c.Account["items"][I(e["serial"]).ToString()], n: I(e["amount"]))).ToList();
		if (sells.Count == 0 || sells.Any(s => s.item == null || s.n < 1 || s.n > I(s.item["Num"]) || Price(s.item) <= 0))
			return Error(Res.ERR_INCORRECT_DATA);
		int income = sells.Sum(s => Price(s.item) * s.n);
		var blocks = sells.Select(s => Take(c.Account, s.item, s.n)).ToList();
		c.Player["GameCoin"] = I(c.Player["GameCoin"]) + income;
		blocks.Add(PlayerUpdate(c.Account, "GameCoin"));
		var r = Ok(blocks.ToArray());
		r["income"] = income;
		return r;
	}

	static int Price(JsonNode item) {
		return I(Tables.Row("ItemData", "ID", I(item["ID"]))?["Price"]);
	}

	/// <summary>list: serials of equipment nobody wears; each gives one of its EquipmentData.SellIdx item ("newItems").</summary>
	static JsonObject Decompose(Call c) {
		var list = c.Body["list"] as JsonArray ?? throw new BadRequest("list");
		var items = list.Select(s => c.Account["items"][I(s).ToString()]).ToList();
		if (items.Count == 0 || items.Distinct().Count() < items.Count || items.Any(i => i == null || Equipment(i) == null || I(i["SubData"]["Holder"]) > 0))
			return Error(Res.ERR_INCORRECT_DATA);
		var got = items.Select(i => (I(Equipment(i)["SellIdx"]), 1)).Where(g => g.Item1 != 0).ToList();
		var blocks = items.Select(i => Take(c.Account, i, I(i["Num"]))).ToList();
		blocks.AddRange(ItemGrant.Give(c.Account, got));
		var r = Ok(blocks.ToArray());
		r["newItems"] = Groups(got);
		return r;
	}

	public static JsonNode Equipment(JsonNode item) {
		return Tables.Row("EquipmentData", "ID", I(item["ID"]));
	}

	/// <summary>The fragment stack of the id in "item" with at least CombinationNum, of the kinds given; null otherwise.</summary>
	static (JsonNode item, JsonNode data) Fragments(Call c, params int[] kinds) {
		int id = c.Int("item");
		var data = Tables.Row("FragmentData", "ID", id);
		var item = c.Account["items"].AsObject().Select(p => p.Value).FirstOrDefault(i => I(i["ID"]) == id);
		if (data == null || item == null || !kinds.Contains(I(data["FragmentKind"])) || I(item["Num"]) < I(data["CombinationNum"]))
			return (null, null);
		return (item, data);
	}

	/// <summary>
	/// Kind 1 fragments make a new equipment (sent); kind 2 add to the prop's stack, which the client adds itself
	/// (PropsBagPresenter), so only the fragments are sent.
	/// </summary>
	static JsonObject CombineItem(Call c) {
		var (item, data) = Fragments(c, 1, 2);
		if (item == null)
			return Error(Res.ERR_INCORRECT_DATA);
		var take = Take(c.Account, item, I(data["CombinationNum"]));
		var made = ItemGrant.Give(c.Account, new[] { (I(data["CombinationID"]), 1) });
		return I(data["FragmentKind"]) == 1 ? Ok(made.Prepend(take).ToArray()) : Ok(take);
	}

	/// <summary>Kind 3 fragments open the special stage tag CombinationID; refused when the player has it.</summary>
	static JsonObject CombineStage(Call c) {
		var (item, data) = Fragments(c, 3);
		var stages = (c.Player["SpecialStage"] ??= new JsonArray()).AsArray();
		if (item == null || stages.Any(s => I(s["stage"]) == I(data["CombinationID"])))
			return Error(Res.ERR_INCORRECT_DATA);
		stages.Add(new JsonObject { ["stage"] = I(data["CombinationID"]), ["card"] = 0, ["curr"] = 0 });
		return Ok(Take(c.Account, item, I(data["CombinationNum"])), PlayerUpdate(c.Account, "SpecialStage"));
	}
}

}
