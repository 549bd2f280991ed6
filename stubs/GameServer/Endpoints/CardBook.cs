// Stand-in for the game server's card book endpoints (/cardbook, /cardbook/reward): the player's "CardBook"
// (card ID -> 0 met, 1 owned; owned cards count as owned) and "CardBookReward" (the points claimed), with the
// rewards of IllustrationsTabData for the DictionaryPoint sum of the owned cards.
using System.Linq;
using System.Text.Json.Nodes;
using static StandIn.Reply;
using static StandIn.Tables;
using static StandIn.ItemArea;

namespace StandIn {

class CardBookArea : IArea {
	public void Register(GameServer s) {
		s.On("/cardbook", Book);
		s.On("/cardbook/reward", Reward);
	}

	static JsonObject Book(Call c) {
		c.Player["CardBook"] ??= new JsonObject();
		c.Player["CardBookReward"] ??= new JsonArray();
		return Ok(PlayerUpdate(c.Account, "CardBook", "CardBookReward"));
	}

	/// <summary>A point row of the table, not yet claimed and reached; "newItems" holds its ItemIdx × Amount.</summary>
	static JsonObject Reward(Call c) {
		int point = c.Int("point");
		var row = Tables.Row("IllustrationsTabData", "Point", point);
		var got = (c.Player["CardBookReward"] ??= new JsonArray()).AsArray();
		var book = c.Player["CardBook"] as JsonObject ?? new JsonObject();
		var owned = c.Account["cards"].AsObject().Select(p => I(p.Value["ID"])).ToHashSet();
		long points = Tables.Get("CardData").AsArray().Where(d => owned.Contains(I(d["ID"])) || I(book[I(d["ID"]).ToString()]) == 1).Sum(d => Num(d["DictionaryPoint"]));
		if (row == null || got.Any(p => I(p) == point) || points < point)
			return Error(Res.ERR_INCORRECT_DATA);
		got.Add(point);
		var reward = new[] { (I(row["ItemIdx"]), I(row["Amount"])) };
		var r = Ok(ItemGrant.Give(c.Account, reward).Prepend(PlayerUpdate(c.Account, "CardBookReward")).ToArray());
		r["newItems"] = Groups(reward);
		return r;
	}
}

}
