// Stand-in for the game server's ship endpoints (/ship/requestUpdateItem, /ship/buy, /ship/take, /ship/refit) and the
// crew posts of the team (/card/editTeamJob).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using static StandIn.Reply;
using static StandIn.Tables;

namespace StandIn {

class ShipArea : IArea {
	public void Register(GameServer s) {
		s.On("/ship/requestUpdateItem", RequestUpdateItem);
		s.On("/ship/buy", Buy);
		s.On("/ship/take", Take);
		s.On("/ship/refit", Refit);
		s.On("/card/editTeamJob", EditTeamJob);
	}

	/// <summary>The ship parts a refit takes, handed out each server day.</summary>
	const int Parts = 10503003, DailyParts = 3, RefitExp = 50, MaxLevel = 10;

	static JsonObject Ship(Call c, int index) {
		return c.Account["ships"][index.ToString()] as JsonObject;
	}

	/// <summary>Once a server day: DailyParts ship parts; asking again that day gives nothing.</summary>
	static JsonObject RequestUpdateItem(Call c) {
		long now = GameServer.Now;
		if (Day(c.Server, now) == Day(c.Server, Num(c.Player["LastGotShipItemTime"])))
			return Ok();
		c.Player["LastGotShipItemTime"] = now;
		return Ok(ItemGrant.Give(c.Account, new[] { (Parts, DailyParts) }).Prepend(PlayerUpdate(c.Account, "LastGotShipItemTime")).ToArray());
	}

	/// <summary>
	/// A ship of the table not owned yet, when all its unlock conditions hold (level, gold, pirate coins, an item held,
	/// a stage cleared): the coins are paid and one of the item taken; the new ship is "Ship".
	/// </summary>
	static JsonObject Buy(Call c) {
		int index = c.Int("ship");
		var data = Row("ShipData", "ID", index);
		if (data == null || Ship(c, index) != null)
			return Error(Res.ERR_INCORRECT_DATA);
		var conditions = (data["unlockConditions"]?.AsArray() ?? new JsonArray()).Select(u => (I(u["ConditionID"]), I(u["ConditionVal"]))).ToList();
		var p = c.Player;
		foreach (var (id, val) in conditions) {
			bool pass = id == 1 ? Num(p["Level"]) >= val : id == 2 ? Num(p["GameCoin"]) >= val : id == 3 ? Num(p["PirateCoin"]) >= val
				: id == 4 ? c.Account["items"].AsObject().Any(i => Num(i.Value["ID"]) == val)
				: id == 5 && Num(c.Account["quests"][val.ToString()]?["state"]) == 2;
			if (!pass)
				return Error(Res.ERR_INCORRECT_DATA);
		}
		var blocks = new List<JsonObject>();
		foreach (var (id, val) in conditions) {
			if (id == 2 || id == 3) {
				ItemGrant.Pay(c.Account, id == 2 ? 0 : 2, val);
				blocks.Add(PlayerUpdate(c.Account, id == 2 ? "GameCoin" : "PirateCoin"));
			} else if (id == 4) {
				ItemGrant.Take(c.Account, val, 1);
				blocks.Add(Replace(c.Account, DataType.ITEM_LIST));
			}
		}
		var ship = new JsonObject { ["Index"] = index, ["Level"] = 1, ["Exp"] = 0 };
		c.Account["ships"][index.ToString()] = ship;
		blocks.Add(Block(DataType.SHIP_LIST, DataMode.APPEND, new JsonArray(ship.DeepClone())));
		var r = Ok(blocks.ToArray());
		r["Ship"] = ship.DeepClone();
		return r;
	}

	static JsonObject Take(Call c) {
		int index = c.Int("ship");
		if (Ship(c, index) == null)
			return Error(Res.ERR_INCORRECT_DATA);
		c.Player["ActiveShip"] = index;
		return Ok(PlayerUpdate(c.Account, "ActiveShip"));
	}

	/// <summary>
	/// Takes one ship part from an owned ship below MaxLevel and adds RefitExp times the result ("UpdateResult"): every
	/// tenth refit of the account is a super success (x3), every fifth else a big one (x2). The level is one more than the
	/// count of the ship's ShipExpData thresholds the exp has reached, at most MaxLevel.
	/// </summary>
	static JsonObject Refit(Call c) {
		var ship = Ship(c, c.Int("ship"));
		if (ship == null || Num(ship["Level"]) >= MaxLevel || !ItemGrant.Take(c.Account, Parts, 1))
			return Error(Res.ERR_INCORRECT_DATA);
		int n = I(c.Account["refits"]) + 1, result = n % 10 == 0 ? 3 : n % 5 == 0 ? 2 : 1;
		c.Account["refits"] = n;
		int exp = I(ship["Exp"]) + RefitExp * result;
		var thresholds = Row("ShipExpData", "GroupId", Num(Row("ShipData", "ID", Num(ship["Index"]))["ExpId"]))["Exp"].AsArray();
		ship["Exp"] = exp;
		ship["Level"] = Math.Min(MaxLevel, thresholds.Count(t => exp >= Num(t)) + 1);
		var r = Ok(Replace(c.Account, DataType.ITEM_LIST), Block(DataType.SHIP_LIST, DataMode.UPDATE, new JsonArray(ship.DeepClone())));
		r["UpdateResult"] = result;
		return r;
	}

	/// <summary>The team's cards moved between the six posts: the same cards, the first post (the leader's) not empty.</summary>
	static JsonObject EditTeamJob(Call c) {
		var team = c.Body["team"] as JsonArray ?? throw new BadRequest("team");
		var old = c.Player["Team"].AsArray();
		var posts = team.Select(Num).ToList();
		if (posts.Count != old.Count || posts[0] == 0 || !posts.Where(s => s != 0).OrderBy(s => s).SequenceEqual(old.Select(Num).Where(s => s != 0).OrderBy(s => s)))
			return Error(Res.ERR_INCORRECT_DATA);
		c.Player["Team"] = new JsonArray(posts.Select(s => (JsonNode)(int)s).ToArray());
		return Ok(PlayerUpdate(c.Account, "Team"));
	}
}

}
