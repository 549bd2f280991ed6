// Stand-in for the game server's recovery purchases with gems (/store/buySP, /store/buyExploreTimes,
// /store/buyPVPTimes, /questList/buyQuestRemainTimes): the price of the day's next purchase is its RecoverData row
// (the last row beyond), the daily limit the constant table's base plus the VIP level's addition.
using System;
using System.Linq;
using System.Text.Json.Nodes;
using static StandIn.Reply;
using static StandIn.Tables;

namespace StandIn {

class RecoverArea : IArea {
	public void Register(GameServer s) {
		s.On("/store/buySP", c => Buy(c, "SP", "EnergyChargeCount", 7, 1, p => p["APRefillTime"] = GameServer.Now, "APRefillTime"));
		s.On("/store/buyExploreTimes", c => Buy(c, "EP", "ExploreChargeCount", 9, 3, p => p["EPRefillTime"] = GameServer.Now, "EPRefillTime"));
		s.On("/store/buyPVPTimes", c => Buy(c, "PVP", "PvpChargeCount", 8, 2, p => {
			bool today = Day(c.Server, Num(p["PVPRemainTimeUpdateTime"])) == Day(c.Server, GameServer.Now);
			p["pvpRemainTimes"] = (today ? I(p["pvpRemainTimes"]) : Constant(30)) + Constant(30);
			p["PVPRemainTimeUpdateTime"] = GameServer.Now;
		}, "pvpRemainTimes", "PVPRemainTimeUpdateTime"));
		s.On("/questList/buyQuestRemainTimes", BuyQuest);
	}

	static int Price(string kind, int nth) {
		var rows = Get("RecoverData").AsObject();
		return (int)(rows[nth.ToString()] ?? rows.OrderBy(r => int.Parse(r.Key)).Last().Value)[kind];
	}

	static JsonObject Buy(Call c, string kind, string count, int baseConst, int vipFunc, Action<JsonNode> restore, params string[] keys) {
		var p = c.Player;
		int bought = I(p[count]);
		var vip = Get("VIPTabData").AsArray().Where(v => Num(v["Cost"]) <= Num(p["TotalCharge"])).OrderBy(v => (int)v["Level"]).LastOrDefault();
		int limit = Constant(baseConst) + (vip == null ? 0 : (int)vip["SubData"][vipFunc - 1]);
		if (bought >= limit || !ItemGrant.Pay(c.Account, 1, Price(kind, bought + 1)))
			return Error(Res.ERR_INCORRECT_DATA);
		p[count] = bought + 1;
		restore(p);
		return Ok(PlayerUpdate(c.Account, keys.Append(count).Append("StoreCoin").ToArray()));
	}

	/// <summary>Gives a played stage its daily tries back; buyTimes counts the day's purchases.</summary>
	static JsonObject BuyQuest(Call c) {
		var q = c.Account["quests"][c.Int("stageIdx").ToString()];
		if (q == null)
			return Error(Res.ERR_INCORRECT_DATA);
		long now = GameServer.Now;
		int bought = Day(c.Server, Num(q["lastBuyTime"])) == Day(c.Server, now) ? I(q["buyTimes"]) : 0;
		if (!ItemGrant.Pay(c.Account, 1, Price("Stage", bought + 1)))
			return Error(Res.ERR_INCORRECT_DATA);
		q["buyTimes"] = bought + 1;
		q["lastBuyTime"] = now;
		q["Times"] = 0;
		q["RefreshTime"] = now;
		return Ok(PlayerUpdate(c.Account, "StoreCoin"), Block(DataType.QUEST_LIST, DataMode.UPDATE, q.DeepClone()));
	}
}

}
