// Stand-in for the game server's town shops (/downtown/tavern, /downtown/smith): the stock is drawn from the seed's
// "tavern" pools (one per character class) and "smith" pool, rotated by the account's restocks; it renews when its
// time is up or on a restock paid with the ticket item or gems.
using System;
using System.Linq;
using System.Text.Json.Nodes;
using static StandIn.Reply;
using static StandIn.Tables;

namespace StandIn {

class DowntownArea : IArea {
	const int Ticket = 10503001, RestockGems = 10, SmithSlots = 4;

	public void Register(GameServer s) {
		s.On("/downtown/tavern", c => Shop(c, "Tavern", "TavernUpdateSeconds"));
		s.On("/downtown/tavern/recruit", Recruit);
		s.On("/downtown/smith", c => Shop(c, "Smith", "EquipUpdateSeconds"));
		s.On("/downtown/smith/buy", Buy);
	}

	/// <summary>Without a body the current stock; with useItem a paid restock (one ticket, or gems when false).</summary>
	static JsonObject Shop(Call c, string name, string seconds) {
		var blocks = new JsonObject[0];
		var shop = c.Account[name];
		if (c.Body["useItem"] != null) {
			if (c.Body["useItem"].GetValue<bool>() ? !ItemGrant.Take(c.Account, Ticket, 1) : !ItemGrant.Pay(c.Account, 1, RestockGems))
				return Error(Res.ERR_INCORRECT_DATA);
			blocks = new[] { PlayerUpdate(c.Account, "StoreCoin"), Replace(c.Account, DataType.ITEM_LIST) };
			shop = null;
		}
		if (shop == null || Num(shop["StartTime"]) + Num(c.Server.State["server_config"][seconds]) <= GameServer.Now)
			c.Account[name] = shop = Stock(c, name);
		var r = Ok(blocks);
		r[name] = shop.DeepClone();
		return r;
	}

	static JsonObject Stock(Call c, string name) {
		int n = I(c.Account[name + "Restocks"]);
		c.Account[name + "Restocks"] = n + 1;
		Func<JsonNode, int, JsonArray> rotate = (pool, take) => {
			var rows = pool.AsArray().Select(x => x.DeepClone()).ToList();
			return new JsonArray(rows.Skip(n % rows.Count).Concat(rows.Take(n % rows.Count)).Take(take).ToArray());
		};
		var seed = c.Server.State[name.ToLower()];
		if (name == "Tavern")
			return new JsonObject { ["StartTime"] = GameServer.Now, ["Mercenary"] = new JsonArray(seed.AsArray().Select(pool => rotate(pool, int.MaxValue)).ToArray()) };
		return new JsonObject { ["StartTime"] = GameServer.Now, ["Equipments"] = rotate(seed, SmithSlots) };
	}

	static JsonObject Recruit(Call c) {
		var list = c.Account["Tavern"]?["Mercenary"]?.AsArray();
		int kind = c.Int("kind"), idx = c.Int("idx");
		if (list == null || kind < 0 || kind >= list.Count)
			return Error(Res.ERR_INCORRECT_DATA);
		return Sell(c, list[kind].AsArray(), idx, "Recruited");
	}

	static JsonObject Buy(Call c) {
		var list = c.Account["Smith"]?["Equipments"]?.AsArray();
		return list == null ? Error(Res.ERR_INCORRECT_DATA) : Sell(c, list, c.Int("idx"), "Bought");
	}

	/// <summary>Each slot sells once, for its price in its currency.</summary>
	static JsonObject Sell(Call c, JsonArray list, int idx, string sold) {
		if (idx < 0 || idx >= list.Count)
			return Error(Res.ERR_INCORRECT_DATA);
		var slot = list[idx];
		if ((bool?)slot[sold] == true || !ItemGrant.Pay(c.Account, (int)slot["Currency"], (int)slot["Price"]))
			return Error(Res.ERR_INCORRECT_DATA);
		slot[sold] = true;
		return Ok(ItemGrant.Give(c.Account, new[] { ((int)slot["ID"], 1) }).Prepend(PlayerUpdate(c.Account, ItemGrant.Currency[(int)slot["Currency"]])).ToArray());
	}
}

}
