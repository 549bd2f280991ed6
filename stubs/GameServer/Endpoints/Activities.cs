// Stand-in for the game server's event endpoints (/activities/...): one per event function (SaleEventTabData.Function)
// of the state's "events", with the tiers of "ActivityDataTabs" (keyed by EventIdx) and the player's progress in the
// PlayerInfo keys the client reads (AccumulationLoginNum, AccumulationLoginReward, ...). "giftCodes" lists the codes.
using System.Linq;
using System.Text.Json.Nodes;
using static StandIn.Reply;
using static StandIn.Tables;

namespace StandIn {

class ActivitiesArea : IArea {
	public void Register(GameServer s) {
		s.On("/activities/getMonthCardBonus", MonthCardBonus);
		s.On("/activities/getAccDaysChargePresents", c => Claim(c, 2, "AccumulationDaysChargeTab", "Days", "days", "AccumulationDays", "AccumulationDaysReward"));
		s.On("/activities/gameCoinExchange", Exchange);
		s.On("/activities/itemExchange", ItemExchange);
		s.On("/activities/getAccChargePresents", c => Claim(c, 5, "AccumulationChargeTab", "Charge", "charge", "AccumulationChargeNum", "AccumulationChargeReward"));
		s.On("/activities/getChargeAmountPresents", ChargeAmount);
		s.On("/activities/getAccConsumePresents", c => Claim(c, 7, "ConsumeTab", "Consume", "consume", "AccumulationConsumeNum", "AccumulationConsumeReward"));
		s.On("/activities/acceptInviteCode", AcceptInviteCode);
		s.On("/activities/getInviteCodePresent", InvitePresent);
		s.On("/activities/getAccDailyLoginPresents", c => Claim(c, 9, "AccumulationLoginTab", "Days", "days", "AccumulationLoginNum", "AccumulationLoginReward"));
		s.On("/activities/eatChickenToday", EatChicken);
		s.On("/activities/getGiftCodePresents", GiftCode);
	}

	/// <summary>An event of the function (and EventIdx, unless -1) runs now; EndTime 0 never ends.</summary>
	static bool Open(Call c, int function, int eventIdx = -1) {
		long now = GameServer.Now;
		return c.Server.State["events"].AsArray().Any(e => I(e["Function"]) == function && (eventIdx == -1 || I(e["EventIdx"]) == eventIdx)
			&& Num(e["StartTime"]) <= now && (Num(e["EndTime"]) == 0 || now < Num(e["EndTime"])));
	}

	static JsonNode Row(Call c, string tab, int eventIdx, string key, int value) {
		return c.Server.State["ActivityDataTabs"][tab]?[eventIdx.ToString()]?.AsArray().FirstOrDefault(r => I(r[key]) == value);
	}

	/// <summary>The player's entry for the event in a dictionary keyed by EventIdx.</summary>
	static JsonNode Get(Call c, string key, int eventIdx) {
		return c.Player[key]?[eventIdx.ToString()];
	}

	static JsonNode Set(Call c, string key, int eventIdx, JsonNode value) {
		return (c.Player[key] ??= new JsonObject()).AsObject()[eventIdx.ToString()] = value;
	}

	static bool Today(Call c, long time) {
		return Tables.Day(c.Server, time) == Tables.Day(c.Server, GameServer.Now);
	}

	static JsonObject Granted(Call c, JsonNode items, params string[] keys) {
		return Ok(ItemGrant.Give(c.Account, ItemGrant.Groups(items)).Prepend(PlayerUpdate(c.Account, keys)).ToArray());
	}

	/// <summary>A tier reached by the player's count (days, charge, consume) and not yet claimed; claimed tiers are listed by their value.</summary>
	static JsonObject Claim(Call c, int function, string tab, string key, string field, string numKey, string gotKey) {
		int eventIdx = c.Int("eventIdx"), value = c.Int(field);
		var row = Row(c, tab, eventIdx, key, value);
		var got = Get(c, gotKey, eventIdx) ?? new JsonArray();
		if (!Open(c, function, eventIdx) || row == null || Num(Get(c, numKey, eventIdx)) < value || got.AsArray().Any(v => Num(v) == value))
			return Error(Res.ERR_INCORRECT_DATA);
		Set(c, gotKey, eventIdx, got).AsArray().Add(value);
		return Granted(c, row["Reward"], gotKey);
	}

	/// <summary>The month card's daily gems (constants 22 and 23), once a day; reason 1 no card, 2 expired, 3 already taken.</summary>
	static JsonObject MonthCardBonus(Call c) {
		int kind = c.Int("kind");
		if (kind != 1 && kind != 2)
			return Error(Res.ERR_INVALID_REQUEST);
		long expire = Num(c.Player[kind == 1 ? "SmallMonthCardInfo" : "HugeMonthCardInfo"]?["expireTime"]);
		var taken = "MonthCardBonusTime" + kind;
		int reason = expire == 0 ? 1 : expire < GameServer.Now ? 2 : Today(c, Num(c.Account[taken])) ? 3 : 0;
		if (reason != 0)
			return Refused(reason);
		c.Account[taken] = GameServer.Now;
		return Ok(ItemGrant.Give(c.Account, new[] { (10011101, Tables.Constant(kind == 1 ? 22 : 23)) }));
	}

	/// <summary>Gems for gold: the n-th exchange of the day costs RecoverData[n].Exchange (the last row beyond) and gives
	/// GameCoinExchangeTab.Values[level - 1]; at most constant 11 plus the VIP level's 11th function a day.</summary>
	static JsonObject Exchange(Call c) {
		var p = c.Player;
		int done = Today(c, Num(p["ActivityDailyChargeLastUpdateTime"])) ? I(p["ActivityDailyChargeNum"]) : 0;
		var vip = Tables.Get("VIPTabData").AsArray().Where(v => I(v["Cost"]) <= I(p["TotalCharge"])).OrderBy(v => I(v["Level"])).LastOrDefault();
		var prices = Tables.Get("RecoverData").AsObject();
		var price = prices[(done + 1).ToString()] ?? prices.Last().Value;
		var gains = c.Server.State["ActivityDataTabs"]["GameCoinExchangeTab"]["Values"].AsArray();
		int level = I(p["Level"]);
		if (!Open(c, 3) || done >= Tables.Constant(11) + I(vip?["SubData"][10]) || level > gains.Count || !ItemGrant.Pay(c.Account, 1, I(price["Exchange"])))
			return Error(Res.ERR_INCORRECT_DATA);
		p["ActivityDailyChargeNum"] = done + 1;
		p["ActivityDailyChargeLastUpdateTime"] = GameServer.Now;
		ItemGrant.Give(c.Account, new[] { (10011001, I(gains[level - 1])) });
		return Ok(PlayerUpdate(c.Account, "StoreCoin", "GameCoin", "ActivityDailyChargeNum", "ActivityDailyChargeLastUpdateTime"));
	}

	/// <summary>Buys a limited sale's SaleItem for Price of CoinType (0 to 2 coins, else an item id), Quota times (a day when Reset is 1).</summary>
	static JsonObject ItemExchange(Call c) {
		int eventIdx = c.Int("eventIdx"), num = c.Int("itemIdx");
		var row = Row(c, "LimitedSaleTab", eventIdx, "Num", num);
		if (!Open(c, 4, eventIdx) || row == null)
			return Error(Res.ERR_INCORRECT_DATA);
		var info = Get(c, "LimitedSaleExchangeNum", eventIdx)?[num.ToString()];
		int times = info == null || I(row["Reset"]) == 1 && !Today(c, Num(info["updateTime"])) ? 0 : I(info["times"]);
		int coin = I(row["CoinType"]), price = I(row["Price"]);
		if (times >= I(row["Quota"]) || !(coin <= 2 ? ItemGrant.Pay(c.Account, coin, price) : ItemGrant.Take(c.Account, coin, price)))
			return Error(Res.ERR_INCORRECT_DATA);
		(Get(c, "LimitedSaleExchangeNum", eventIdx) ?? Set(c, "LimitedSaleExchangeNum", eventIdx, new JsonObject()))[num.ToString()] =
			new JsonObject { ["times"] = times + 1, ["updateTime"] = GameServer.Now };
		var r = Granted(c, row["SaleItem"], coin <= 2 ? new[] { "LimitedSaleExchangeNum", ItemGrant.Currency[coin] } : new[] { "LimitedSaleExchangeNum" });
		if (coin > 2)
			r["data"].AsArray().Add(Replace(c.Account, DataType.ITEM_LIST));
		return r;
	}

	/// <summary>A top-up bonus tier: each qualifying top-up adds a remainTimes; gotTimes at most the tier's Quota.</summary>
	static JsonObject ChargeAmount(Call c) {
		int eventIdx = c.Int("eventIdx"), charge = c.Int("charge");
		var row = Row(c, "ChargeAmountTab", eventIdx, "Charge", charge);
		var info = Get(c, "ChargeAmount", eventIdx)?[charge.ToString()];
		if (!Open(c, 6, eventIdx) || row == null || info == null || I(info["remainTimes"]) <= 0 || I(info["gotTimes"]) >= I(row["Quota"]))
			return Error(Res.ERR_INCORRECT_DATA);
		info["remainTimes"] = I(info["remainTimes"]) - 1;
		info["gotTimes"] = I(info["gotTimes"]) + 1;
		return Granted(c, row["Reward"], "ChargeAmount");
	}

	/// <summary>An invite code is the inviter's account ID; each player enters one, not their own.</summary>
	static JsonObject AcceptInviteCode(Call c) {
		var inviter = c.Server.FindAccount(c.Str("inviteCode"));
		if (!Open(c, 8) || (bool?)c.Player["EnterInviteCode"] == true || inviter == null || inviter == c.Account)
			return Error(Res.ERR_INCORRECT_DATA);
		c.Player["EnterInviteCode"] = true;
		inviter["player"]["InviteCodeNum"] = I(inviter["player"]["InviteCodeNum"]) + 1;
		return Ok(PlayerUpdate(c.Account, "EnterInviteCode"));
	}

	/// <summary>Condition 1 rewards having entered a code, condition 2 having Value players enter one's own; once each.</summary>
	static JsonObject InvitePresent(Call c) {
		int idx = c.Int("idx");
		var row = c.Server.State["ActivityDataTabs"]["InviteDataTab"]?[idx.ToString()];
		var got = (c.Player["inviteCodeReward"] ??= new JsonArray()).AsArray();
		bool reached = row != null && (I(row["Condition"]) == 1 ? (bool?)c.Player["EnterInviteCode"] == true
			: I(row["Condition"]) == 2 && I(c.Player["InviteCodeNum"]) >= I(row["Value"]));
		if (!Open(c, 8) || !reached || got.Any(v => Num(v) == idx))
			return Error(Res.ERR_INCORRECT_DATA);
		got.Add(idx);
		return Granted(c, new JsonArray(new JsonObject { ["ID"] = row["RewardItemID"].DeepClone(), ["Num"] = row["RewardItemAmount"].DeepClone() }), "inviteCodeReward");
	}

	/// <summary>Once a server day, constant 49 stamina on top of the current (BonusAP).</summary>
	static JsonObject EatChicken(Call c) {
		if (!Open(c, 10) || Today(c, Num(c.Player["LastGotChickenTime"])))
			return Error(Res.ERR_INCORRECT_DATA);
		c.Player["LastGotChickenTime"] = GameServer.Now;
		c.Player["BonusAP"] = I(c.Player["BonusAP"]) + Tables.Constant(49);
		return Ok(PlayerUpdate(c.Account, "LastGotChickenTime", "BonusAP"));
	}

	/// <summary>A code's Items, once per account; reason -1 already used, -2 no such code, -3 expired, -4 not open yet.</summary>
	static JsonObject GiftCode(Call c) {
		var code = c.Str("giftCode");
		var gift = c.Server.State["giftCodes"]?.AsArray().FirstOrDefault(g => (string)g["Code"] == code);
		var used = (c.Account["usedGiftCodes"] ??= new JsonArray()).AsArray();
		long now = GameServer.Now;
		int reason = gift == null ? -2 : now < Num(gift["StartTime"]) ? -4 : now >= Num(gift["EndTime"]) ? -3 : used.Any(u => (string)u == code) ? -1 : 0;
		if (!Open(c, 11))
			reason = -4;
		if (reason != 0)
			return Refused(reason);
		used.Add(code);
		var r = Ok(ItemGrant.Give(c.Account, ItemGrant.Groups(gift["Items"])));
		r["GotItems"] = gift["Items"].DeepClone();
		return r;
	}

	static JsonObject Refused(int reason) {
		var r = Error(Res.ERR_REQUEST_FAILED);
		r["reason"] = reason;
		return r;
	}
}

}
