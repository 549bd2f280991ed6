// Stand-in for the game server's store endpoints: the card draw (/drawCard), the item shop (/store/buyStoreItem) and
// the top-up products with their receipt check (/store/info, /store/verifyPurchase). Costs, rates, shelves and VIP
// levels come from the static tables; card sets, products, the billing key and the credited orders from the state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using static StandIn.Reply;
using static StandIn.Tables;

namespace StandIn {

class StoreArea : IArea {
	public void Register(GameServer s) {
		s.On("/drawCard", DrawCard);
		s.On("/store/buyStoreItem", BuyStoreItem);
		s.On("/store/info", Info);
		s.On("/store/verifyPurchase", VerifyPurchase);
	}

	/// <summary>
	/// Kind 1 (gems), 1 or 10 draws for constant 1 or 2; refused when the gems are short or the card bag is over
	/// maxCardNum. Each draw picks a set of GachaData 1 by its rate for that draw (FirstTenPercent for the first nine,
	/// then Percent[DrawTimes % 10]; the last set takes the rest), then a card of the state's "gachaSets". The rolls are
	/// seeded by account and draw count, so a state replays the same draws. The tutorial's draw (newbie 5) gives every
	/// new player the first battle's slot 1 partner (constant 33): chapter 6's team list leaves that repeat out.
	/// </summary>
	static JsonObject DrawCard(Call c) {
		int amount = c.Int("amount");
		if (c.Int("kind") != 1 || (amount != 1 && amount != 10))
			return Error(Res.ERR_INVALID_REQUEST);
		var p = c.Player;
		if (c.Account["cards"].AsObject().Count > I(c.Server.State["server_config"]["maxCardNum"])
			|| !ItemGrant.Pay(c.Account, 1, Tables.Constant(amount == 1 ? 1 : 2)))
			return Error(Res.ERR_INCORRECT_DATA);
		var sets = Tables.Row("GachaData", "GachaType", 1)["GachaRate"].AsArray();
		int times = I(p["DrawTimes"]);
		var ids = new List<int>();
		for (int i = 0; i < amount; i++, times++) {
			var rng = new Random(int.Parse((string)p["accountID"]) * 31 + times);
			double roll = rng.NextDouble();
			var set = sets.Last();
			foreach (var s in sets)
				if ((roll -= (double)(times < 9 ? s["FirstTenPercent"] : s["Percent"][times % 10])) < 0) {
					set = s;
					break;
				}
			var pool = c.Server.State["gachaSets"][((int)set["GachaSetID"]).ToString()].AsArray();
			ids.Add(I(p["newbie"]) == 5 ? Constant(33) : (int)pool[rng.Next(pool.Count)]);
		}
		p["DrawTimes"] = (long)times;
		p["FirstDrawCard"] = false;
		var r = Ok(ItemGrant.Give(c.Account, ids.Select(id => (id, 1))).Prepend(PlayerUpdate(c.Account, "StoreCoin", "DrawTimes", "FirstDrawCard")).ToArray());
		r["Cards"] = new JsonArray(ids.Select(id => JsonValue.Create(id)).ToArray());
		return r;
	}

	static int VipLevel(JsonNode player) {
		int charge = I(player["TotalCharge"]);
		return Tables.Get("VIPTabData").AsArray().Where(v => I(v["Cost"]) <= charge).Select(v => I(v["Level"])).Append(0).Max();
	}

	/// <summary>
	/// A shelved ShopInfoData row: refused under its VIP level, at its purchase limit (PurchaseAmount, 0 none) or when the
	/// coin of its MoneyKind is short of its price (DiscountPrice when set); counts the purchase in PurchaseProducts.
	/// </summary>
	static JsonObject BuyStoreItem(Call c) {
		int idx = c.Int("shopInfoIdx");
		var row = Tables.Row("ShopInfoData", "Idx", idx);
		var p = c.Player;
		if (p["PurchaseProducts"] == null)
			p["PurchaseProducts"] = new JsonObject();
		var bought = p["PurchaseProducts"].AsObject();
		int count = I(bought[idx.ToString()]);
		if (row == null || I(row["Shelf"]) != 1 || I(row["VIPLevel"]) > VipLevel(p) || (I(row["PurchaseAmount"]) > 0 && count >= I(row["PurchaseAmount"]))
			|| !ItemGrant.Pay(c.Account, I(row["MoneyKind"]), I(row["DiscountPrice"]) > 0 ? I(row["DiscountPrice"]) : I(row["Price"])))
			return Error(Res.ERR_INCORRECT_DATA);
		bought[idx.ToString()] = (long)count + 1;
		return Ok(ItemGrant.Give(c.Account, new[] { (I(row["ItemIdx"]), I(row["Amount"])) })
			.Prepend(PlayerUpdate(c.Account, ItemGrant.Currency[I(row["MoneyKind"])], "PurchaseProducts")).ToArray());
	}

	/// <summary>The state's top-up "products": productId: {Price, NTCoin, FreeNTCoin}.</summary>
	static JsonObject Info(Call c) {
		var r = Ok();
		r["products"] = c.Server.State["products"].DeepClone();
		return r;
	}

	/// <summary>
	/// A billing receipt: "signedData", the order as JSON ({orderId, productId}), and "signature", base64 of its
	/// HMAC-SHA256 under the state's "billingKey". A bad signature or an unknown product is ERR_INVALID_RECEIPT, an order
	/// credited before ERR_RECEIPT_PAID. Credits NTCoin gems and a bonus (NTCoin again on the first top-up, else
	/// FreeNTCoin), adds Price to TotalCharge, and gives the first top-up gift (items of constants 4 to 6).
	/// </summary>
	static JsonObject VerifyPurchase(Call c) {
		var state = c.Server.State;
		string data = c.Str("signedData");
		var sign = HMACSHA256.HashData(Encoding.UTF8.GetBytes((string)state["billingKey"]), Encoding.UTF8.GetBytes(data));
		if (c.Str("signature") != Convert.ToBase64String(sign))
			return Error(Res.ERR_INVALID_RECEIPT);
		var order = JsonNode.Parse(data);
		var product = state["products"][(string)order["productId"] ?? ""];
		var id = (string)order["orderId"];
		if (product == null || id == null)
			return Error(Res.ERR_INVALID_RECEIPT);
		var paid = state["paidOrders"].AsArray();
		if (paid.Any(o => (string)o == id))
			return Error(Res.ERR_RECEIPT_PAID);
		paid.Add(id);
		var p = c.Player;
		int charge = I(p["TotalCharge"]);
		p["TotalCharge"] = (long)charge + I(product["Price"]);
		var gift = charge > 0 ? new (int, int)[0] : new[] { 4, 5, 6 }.Select(k => (Tables.Constant(k), 1)).Where(g => g.Item1 != 0);
		return Ok(ItemGrant.Give(c.Account, gift.Append((10011101, I(product["NTCoin"]) + (charge == 0 ? I(product["NTCoin"]) : I(product["FreeNTCoin"])))))
			.Append(PlayerUpdate(c.Account, "TotalCharge")).ToArray());
	}
}

}
