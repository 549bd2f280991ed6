// Stand-in for the game server's gift box endpoints (/achievement/daily, /achievement/level): today's login reward
// and the level rewards, each claimable once, from the content tables DailyLoginRewardTabData and LevelRewardTabData.
using System;
using System.Linq;
using System.Text.Json.Nodes;
using static StandIn.Reply;
using static StandIn.Tables;

namespace StandIn {

class GiftBoxArea : IArea {
	public void Register(GameServer s) {
		s.On("/achievement/daily", Daily);
		s.On("/achievement/level", Level);
	}

	/// <summary>DailyReward {LastGain: day of the year in server time, Day: days claimed}; after the last row the rows start over.</summary>
	static JsonObject Daily(Call c) {
		var reward = c.Player["DailyReward"];
		int today = DateTimeOffset.FromUnixTimeSeconds(GameServer.Now + Num(c.Server.State["time_offset"])).DayOfYear;
		var rows = Tables.Get("DailyLoginRewardTabData").AsArray();
		if (I(reward["LastGain"]) == today || rows.Count == 0)
			return Error(Res.ERR_INCORRECT_DATA);
		int day = I(reward["Day"]) % rows.Count + 1;
		reward["Day"] = day;
		reward["LastGain"] = today;
		var grants = ItemGrant.Give(c.Account, ItemGrant.Groups(rows.First(r => I(r["Days"]) == day)["Item"]));
		return Ok(grants.Prepend(PlayerUpdate(c.Account, "DailyReward")).ToArray());
	}

	/// <summary>LevelReward lists the levels claimed; a level not reached, claimed or not in the table is an error.</summary>
	static JsonObject Level(Call c) {
		int level = c.Int("level");
		var row = Tables.Get("LevelRewardTabData").AsArray().FirstOrDefault(r => I(r["Level"]) == level);
		var got = (c.Player["LevelReward"] ??= new JsonArray()).AsArray();
		if (row == null || level > I(c.Player["Level"]) || got.Any(l => Num(l) == level))
			return Error(Res.ERR_INCORRECT_DATA);
		got.Add(level);
		var grants = ItemGrant.Give(c.Account, ItemGrant.Groups(row["Item"]));
		return Ok(grants.Prepend(PlayerUpdate(c.Account, "LevelReward")).ToArray());
	}
}

}
