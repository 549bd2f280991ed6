// Stand-in for the game server's recommended-sale endpoints (/recommendation, /recommendation/require, /recommendation/buy,
// /recommendation/getExp). An account's open offers are its "recommendations" ({Type, Data} as the client reads them: 1 an
// item, 2 a partner, 3 a lesson of team exp); after a stage the next offer of the state's "recommendationPool" opens, in turn.
using System.Linq;
using System.Text.Json.Nodes;
using static StandIn.Reply;
using static StandIn.Tables;

namespace StandIn {

class RecommendationArea : IArea {
	public void Register(GameServer s) {
		s.On("/recommendation", List);
		s.On("/recommendation/require", Require);
		s.On("/recommendation/buy", Buy);
		s.On("/recommendation/getExp", GetExp);
	}

	static JsonArray Offers(Call c) {
		return (c.Account["recommendations"] ??= new JsonArray()).AsArray();
	}

	/// <summary>The account's open sales; none when it has no such key.</summary>
	static JsonObject List(Call c) {
		var r = Ok();
		r["list"] = Offers(c).DeepClone();
		return r;
	}

	/// <summary>Opens the pool's next offer for its Seconds (an item or partner sale ends, a lesson finishes, then); the reply is the offer.</summary>
	static JsonObject Require(Call c) {
		var pool = c.Server.State["recommendationPool"]?.AsArray();
		if (pool == null || pool.Count == 0)
			return Ok();
		int turn = I(c.Account["recommendTurn"]);
		c.Account["recommendTurn"] = turn + 1;
		var next = pool[turn % pool.Count];
		var data = next["Data"].DeepClone();
		data[I(next["Type"]) == 3 ? "FinishTime" : "EndTime"] = GameServer.Now + Num(next["Seconds"]);
		var offer = new JsonObject { ["Type"] = next["Type"].DeepClone(), ["Data"] = data };
		Offers(c).Add(offer);
		var r = Ok();
		r["Type"] = offer["Type"].DeepClone();
		r["Data"] = data.DeepClone();
		return r;
	}

	/// <summary>The offer at idx of the list, if it is a sale still running and the player has the price in its Currency.</summary>
	static JsonObject Buy(Call c) {
		var offer = Offers(c).ElementAtOrDefault(c.Int("idx"));
		int type = I(offer?["Type"]);
		var data = offer?["Data"];
		if (type != 1 && type != 2 || Num(data["EndTime"]) <= GameServer.Now || !ItemGrant.Pay(c.Account, I(data["Currency"]), I(data["Price"])))
			return Error(Res.ERR_INCORRECT_DATA);
		Offers(c).Remove(offer);
		return Ok(ItemGrant.Give(c.Account, new[] { (I(data[type == 1 ? "Item" : "Card"]), 1) })
			.Prepend(PlayerUpdate(c.Account, ItemGrant.Currency[I(data["Currency"])])).ToArray());
	}

	/// <summary>A finished lesson's Exp (doubled for ItemAmountNeeded Training Manuals) to each team card, levelling by CardExpData.</summary>
	static JsonObject GetExp(Call c) {
		var offer = Offers(c).ElementAtOrDefault(c.Int("idx"));
		var data = offer?["Data"];
		bool twice = c.Body["double"] is JsonValue v && v.TryGetValue(out bool b) && b;
		if (I(offer?["Type"]) != 3 || Num(data["FinishTime"]) > GameServer.Now || twice && !ItemGrant.Take(c.Account, 10503002, I(data["ItemAmountNeeded"])))
			return Error(Res.ERR_INCORRECT_DATA);
		Offers(c).Remove(offer);
		int exp = I(data["Exp"]) * (twice ? 2 : 1);
		var levelUps = new JsonArray();
		foreach (var serial in c.Player["Team"].AsArray().Select(n => I(n)).Where(s => s != 0)) {
			var card = c.Account["cards"][serial.ToString()];
			var info = Row("CardData", "ID", Num(card["ID"]));
			var steps = Row("CardExpData", "Type", Num(info["ExpModel"]))?["ExpToNextLevel"]?.AsArray();
			int lv = I(card["Lv"]), old = lv, limit = I(info["LevelLimit"]), left = I(card["ExpValue"]) + exp, need;
			for (; lv < limit && steps != null && lv <= steps.Count && left >= (need = I(steps[lv - 1])); lv++)
				left -= need;
			card["Lv"] = lv;
			card["ExpValue"] = lv >= limit ? 0 : left;
			if (lv > old)
				levelUps.Add(new JsonObject { ["CardSerial"] = serial, ["oldLV"] = old, ["newLV"] = lv });
		}
		var r = Ok(Replace(c.Account, DataType.CARD_LIST), Replace(c.Account, DataType.ITEM_LIST));
		r["levelUpCards"] = levelUps;
		return r;
	}
}

}
