// Stand-in for the game server's reward and payment bookkeeping: gives item groups ({ID, Num}) to an account
// (coin ids raise the player's coins, 7-digit ids are cards, equipment is one item a piece, others stack on the item of that ID), takes
// coins and items, with the data blocks that tell the client.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using static StandIn.Reply;
using static StandIn.Tables;

namespace StandIn {

static class ItemGrant {
	/// <summary>The currency items (as the client shows them) and the player keys they raise.</summary>
	static readonly Dictionary<int, string> Coins = new Dictionary<int, string> { { 10011001, "GameCoin" }, { 10011101, "StoreCoin" }, { 10011201, "PirateCoin" } };
	/// <summary>Currency codes 0, 1, 2 of sales and prices.</summary>
	public static readonly string[] Currency = { "GameCoin", "StoreCoin", "PirateCoin" };

	public static JsonObject[] Give(JsonObject account, IEnumerable<(int id, int num)> groups) {
		var player = account["player"];
		var items = account["items"].AsObject();
		var cards = account["cards"].AsObject();
		var keys = new List<string>();
		bool itemsChanged = false, cardsChanged = false;
		foreach (var (id, num) in groups) {
			if (Coins.TryGetValue(id, out var key)) {
				player[key] = I(player[key]) + num;
				keys.Add(key);
			} else if (id < 10000000) {
				for (int i = 0; i < num; i++) {
					int serial = NextSerial(cards);
					cards[serial.ToString()] = new JsonObject { ["Serial"] = serial, ["ID"] = id, ["Lv"] = 1, ["ExpValue"] = 0, ["RankValue"] = 0, ["FriendshipPoint"] = 0 };
				}
				cardsChanged = true;
			} else {
				bool equipment = Tables.Row("EquipmentData", "ID", id) != null;
				var item = equipment ? null : items.Select(p => p.Value).FirstOrDefault(x => I(x["ID"]) == id);
				if (item != null)
					item["Num"] = I(item["Num"]) + num;
				else for (int i = 0; i < (equipment ? num : 1); i++) {
					int serial = NextSerial(items);
					items[serial.ToString()] = new JsonObject { ["Serial"] = serial, ["ID"] = id, ["Num"] = equipment ? 1 : num,
						["SubData"] = new JsonObject { ["Level"] = 1, ["RankValue"] = 0, ["Holder"] = 0 } };
				}
				itemsChanged = true;
			}
		}
		var blocks = new List<JsonObject>();
		if (keys.Count > 0) blocks.Add(PlayerUpdate(account, keys.Distinct().ToArray()));
		if (itemsChanged) blocks.Add(Replace(account, DataType.ITEM_LIST));
		if (cardsChanged) blocks.Add(Replace(account, DataType.CARD_LIST));
		return blocks.ToArray();
	}

	public static IEnumerable<(int, int)> Groups(JsonNode list) {
		return list.AsArray().Select(g => (I(g["ID"]), I(g["Num"])));
	}

	/// <summary>Takes price of the currency code; false (and nothing taken) when the player has less.</summary>
	public static bool Pay(JsonObject account, int currency, int price) {
		var player = account["player"];
		if (currency < 0 || currency >= Currency.Length || Num(player[Currency[currency]]) < price)
			return false;
		player[Currency[currency]] = I(player[Currency[currency]]) - price;
		return true;
	}

	/// <summary>Takes num of the item id from one stack; false (and nothing taken) when no stack holds that many.</summary>
	public static bool Take(JsonObject account, int id, int num) {
		var items = account["items"].AsObject();
		var item = items.FirstOrDefault(p => I(p.Value["ID"]) == id && I(p.Value["Num"]) >= num);
		if (item.Value == null)
			return false;
		if (I(item.Value["Num"]) == num)
			items.Remove(item.Key);
		else
			item.Value["Num"] = I(item.Value["Num"]) - num;
		return true;
	}

	static int NextSerial(JsonObject list) {
		return list.Select(p => int.Parse(p.Key)).Append(0).Max() + 1;
	}
}

}
