// Stand-in for the game server's tutorial endpoints: the role and the name a new player chooses (/newBie/ChooseRole,
// /newBie/ChooseName), the chapters the client reports (/newBie/finish), and the chapters the player's own actions
// finish (Finished, after any endpoint); the town chapters still to do are the player's ignoreNewbieSteps.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using static StandIn.Reply;
using static StandIn.Tables;

namespace StandIn {

class NewbieArea : IArea {
	/// <summary>Tutorial chapters in the order NewbiePresenter runs them; 99 is the end.</summary>
	static readonly int[] chapters = { 1, 2, 3, 4, 5, 6, 7, 9, 10, 11, 12, 18, 19, 13, 14, 20, 21, 15, 16, 17, 22, 23, 24, 99 };
	/// <summary>The chapters a successful call of the endpoint finishes, when the player is in one of them.</summary>
	static readonly Dictionary<string, int[]> finishedBy = new Dictionary<string, int[]> {
		{ "/mapPlay/exitStage", new[] { 3, 9, 15 } }, { "/drawCard", new[] { 5 } }, { "/card/editTeam", new[] { 6 } },
		{ "/card/consolidate", new[] { 7 } }, { "/card/equipment", new[] { 10 } }, { "/item/consolidate", new[] { 11 } },
		{ "/ship/buy", new[] { 12 } }, { "/ship/take", new[] { 18 } }, { "/ship/refit", new[] { 19 } }, { "/downtown/explore", new[] { 14 } },
		{ "/card/refine", new[] { 16 } }, { "/card/rankUp", new[] { 17 } }, { "/card/sendGift", new[] { 22, 23 } }, { "/mapPlay/enterStage", new[] { 24 } },
	};
	/// <summary>The role cards of the genders 1 (male) and 2 (female).</summary>
	static readonly int[] roles = { 1014003, 1014004 };

	public void Register(GameServer s) {
		s.On("/newBie/finish", Finish);
		s.On("/newBie/ChooseRole", ChooseRole);
		s.On("/newBie/ChooseName", ChooseName);
	}

	/// <summary>The client reports the chapter it finished (the step sent); newbie moves to the next.</summary>
	static JsonObject Finish(Call c) {
		int done = Array.IndexOf(chapters, c.Int("step"));
		if (done < 0)
			return Error(Res.ERR_INCORRECT_DATA);
		c.Player["newbie"] = chapters[Math.Min(done + 1, chapters.Length - 1)];
		return Ok(PlayerUpdate(c.Account, Done(c, chapters[done]).ToArray()));
	}

	/// <summary>A finished town chapter (14, 20, 21) leaves ignoreNewbieSteps, the town chapters still to do.</summary>
	static List<string> Done(Call c, int chapter) {
		var keys = new List<string> { "newbie" };
		var left = c.Player["ignoreNewbieSteps"]?.AsArray();
		var node = left?.FirstOrDefault(s => Num(s) == chapter);
		if (node != null) {
			left.Remove(node);
			keys.Add("ignoreNewbieSteps");
		}
		return keys;
	}

	/// <summary>Chapter 2: the role card of the gender joins the team's first slot.</summary>
	static JsonObject ChooseRole(Call c) {
		int gender = c.Int("gender");
		if (Num(c.Player["newbie"]) != 2 || gender < 1 || gender > roles.Length)
			return Error(Res.ERR_INCORRECT_DATA);
		var blocks = ItemGrant.Give(c.Account, new[] { (roles[gender - 1], 1) });
		c.Player["Gender"] = gender;
		c.Player["Team"][0] = c.Account["cards"].AsObject().Max(p => int.Parse(p.Key));
		c.Player["newbie"] = 3;
		return Ok(blocks.Prepend(PlayerUpdate(c.Account, "Gender", "Team", "newbie")).ToArray());
	}

	/// <summary>Chapter 4: a name no other player has and without a forbidden word.</summary>
	static JsonObject ChooseName(Call c) {
		var name = c.Str("name").Trim();
		var forbidden = Get("ForbiddenText").AsArray().Select(w => (string)w);
		if (Num(c.Player["newbie"]) != 4 || name == "" || forbidden.Any(w => name.Contains(w, StringComparison.OrdinalIgnoreCase))
				|| c.Server.Accounts.Any(a => string.Equals((string)a["player"]["Name"], name, StringComparison.OrdinalIgnoreCase)))
			return Error(Res.ERR_INCORRECT_DATA);
		c.Player["Name"] = name;
		c.Player["newbie"] = 5;
		return Ok(PlayerUpdate(c.Account, "Name", "newbie"));
	}

	/// <summary>After a successful call: when it finishes the player's chapter, newbie moves to the next one and the
	/// reply tells the client.</summary>
	public static void Finished(string path, Call c, JsonObject reply) {
		if (c.Account == null || Num(reply["res"]) != 0 || !finishedBy.TryGetValue(path, out var done) || !done.Contains(I(c.Player["newbie"])))
			return;
		int chapter = I(c.Player["newbie"]);
		var keys = Done(c, chapter);
		if (chapter == 3) {
			JoinTeam(c);
			keys.Add("Team");
		}
		c.Player["newbie"] = chapters[Array.IndexOf(chapters, chapter) + 1];
		(reply["data"] ??= new JsonArray()).AsArray().Add(PlayerUpdate(c.Account, keys.ToArray()));
	}

	/// <summary>Chapter 3: the partners won in the first battle that fought in its slots 1 and 2 (constants 33, 34) keep
	/// those places in the team.</summary>
	static void JoinTeam(Call c) {
		var team = c.Player["Team"].AsArray();
		for (int slot = 1; slot <= 2; slot++) {
			var card = c.Account["cards"].AsObject().FirstOrDefault(p => Num(p.Value["ID"]) == Constant(32 + slot) && !team.Any(s => Num(s) == int.Parse(p.Key)));
			if (card.Value != null && Num(team[slot]) == 0)
				team[slot] = int.Parse(card.Key);
		}
	}
}

}
