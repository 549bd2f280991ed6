// Stand-in for the game server's tutorial endpoint (/newBie/finish).
using System;
using System.Text.Json.Nodes;
using static StandIn.Reply;

namespace StandIn {

class NewbieArea : IArea {
	/// <summary>Tutorial chapters in the order NewbiePresenter runs them; 99 is the end.</summary>
	static readonly int[] chapters = { 1, 2, 3, 4, 5, 6, 7, 9, 10, 11, 12, 18, 19, 13, 14, 20, 21, 15, 16, 17, 22, 23, 24, 99 };

	public void Register(GameServer s) {
		s.On("/newBie/finish", Finish);
	}

	/// <summary>The client reports step 1 both for the opening (chapter 1) and at the end of chapter 13, so the
	/// finished chapter is the later of the step sent and the player's current one; newbie moves to the next.</summary>
	static JsonObject Finish(Call c) {
		int step = Array.IndexOf(chapters, c.Int("step"));
		if (step < 0)
			return Error(Res.ERR_INCORRECT_DATA);
		int done = Math.Max(step, Array.IndexOf(chapters, (int)c.Player["newbie"]));
		c.Player["newbie"] = chapters[Math.Min(done + 1, chapters.Length - 1)];
		return Ok(PlayerUpdate(c.Account, "newbie"));
	}
}

}
