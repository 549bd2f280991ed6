/*
 * Drives the arena through the client's screens and checks both the labels shown and the server's
 * account JSON. Open seeds the player node of account 10000001 under the server State lock, logs
 * in, closes the login popups and opens the Contest tab. OpenArena goes on into the PVP panel and
 * waits for a rank row. Texts flattens a grid into one string per row so a whole list can be
 * compared in one assert. Each test ends by asserting EngineHost.Errors is empty, so an engine
 * error logged anywhere along the way fails it.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using StandIn;
using UnityEngine;
using Xunit;

public class PvpTests {
	/// <summary>
	/// Row is the path the tests click for Team and Challenge; with the seeded list it leads to
	/// Coral at rank 19, as the member panel's name and the rank swap after a win show.
	/// </summary>
	const string Contest = "UI Root/ContestPanel(Clone)", Pvp = "UI Root/PvpPanel(Clone)", Tab = Pvp + "/PvpRankTab(Clone)", Rows = Tab + "/Scroll/Grid/",
		Row = Rows + "PvpPlayerRank(Clone)", Member = "UI Root/PvpMemberPanel(Clone)", Card = "UI Root/PvpCardInfo(Clone)", Result = "UI Root/PvpResult",
		Reward = "UI Root/PvpRewardPanel(Clone)";

	/// <summary>
	/// Every caller in this class holds lock (play.Server.State) while it reads or writes the
	/// returned account.
	/// </summary>
	static JsonObject Account(Play play, string id) {
		return play.Server.FindAccount(id);
	}

	/// <summary>The contest page of the seeded player (changed by seed first).</summary>
	static Play Open(Action<JsonNode> seed = null) {
		var play = new Play();
		// The seed edits the server's account before login, so the client loads the changed
		// values; a null seed is skipped by ?.Invoke.
		lock (play.Server.State) seed?.Invoke(Account(play, "10000001")["player"]);
		play.LoginToMain();
		play.ClosePopups();
		play.Click(Play.Main + "/Tabs/Contest");
		// Waiting for the PVP entry means the Contest page is built before the caller goes on from
		// it.
		play.Until(Contest + "/PVP");
		return play;
	}

	static Play OpenArena(Action<JsonNode> seed = null) {
		var play = Open(seed);
		play.Click(Contest + "/PVP");
		// A rank row existing shows the list has arrived, so asserts on the grid can run at once.
		play.Until(Row);
		return play;
	}

	/// <summary>Each row of the grid at path, as the row's texts at the given paths joined by spaces.</summary>
	static string[] Texts(Play play, string grid, params string[] paths) {
		// Each path must resolve under every row and reach an object with a UILabel or else a
		// UISprite. Inactive objects are dropped, so a row joins only what it shows: a report row
		// with Prestige, Rank and Score hidden and a Result sprite gives "Marlin stamp_win".
		var t = play.Player.Find(grid).transform;
		return Enumerable.Range(0, t.childCount).Select(i => string.Join(" ", paths.Select(p => t.GetChild(i).Find(p)).Where(x => x.gameObject.activeSelf)
			.Select(x => x.GetComponent<UILabel>()?.text ?? x.GetComponent<UISprite>().spriteName))).ToArray();
	}

	[Fact]
	public void ContestKeepsTheArenaLockedBelowItsLevel() {
		using (var play = Open(p => p["Level"] = 9)) {
			// At level 9 the tap only shows the unlock toast; ten more frames give a wrongly
			// opened panel time to appear before Pvp is asserted absent.
			play.Click(Contest + "/PVP");
			play.Until(() => play.Text("UI Root/CentralMsg(Clone)/Msg/Label") == "Unlocks at level 10.");
			play.Player.Frames(10);
			Assert.Null(play.Player.Find(Pvp));
			Assert.NotNull(play.Player.Find(Contest + "/PVP"));
			Assert.NotNull(play.Player.Find(Contest + "/Trial"));
			Assert.Empty(EngineHost.Errors);
		}
	}

	/// <summary>
	/// From rank 23 the top ten can't be challenged; with no challenges left the recover dialog buys more; a rank that moved
	/// since the list was shown is refused.
	/// </summary>
	[Fact]
	public void ArenaRanksShowTeamsAndWithoutChallengesOfferToBuyThem() {
		// No challenges left, with the update time at GameServer.Now so the label shows the seeded
		// 0.
		using (var play = OpenArena(p => { p["pvpRemainTimes"] = 0; p["PVPRemainTimeUpdateTime"] = GameServer.Now; })) {
			Assert.Equal("Challenges left today: 0", play.Text(Pvp + "/DailyCount"));
			// The player's own rank 23 is not among the rows; it is read from the Self row
			// instead.
			Assert.Equal(new[] { "1 Skipper 1500", "3 Marlin 800", "19 Coral 150", "21 Standin User 90" }, Texts(play, Rows, "Rank", "Name", "Prestige"));
			// While the player is ranked 23 the top-ten row has no Challenge button.
			Assert.Null(play.Player.Find(Rows + "PvpPlayerRank10(Clone)/Challenge"));
			Assert.Equal("23", play.Text(Tab + "/Self/Rank"));
			// Opens Coral's team: the member panel, then the first member's card with level 9 of
			// 60 and an equipment name in colour markup.
			play.Click(Row + "/Team");
			play.Until(Member + "/Grid/PvpMemberInfo(Clone)");
			Assert.Equal("Coral", play.Text(Member + "/Name"));
			Assert.Equal(new[] { "Coral 9", "Brawler Kai 7" }, Texts(play, Member + "/Grid", "Name", "Lv"));
			play.Click(Member + "/Grid/PvpMemberInfo(Clone)");
			play.Until(() => play.Text(Card + "/Detail/Lv") == "9/60");
			Assert.Equal("[ffffff]Cutlass[-]", play.Text(Card + "/Equips/Equip1/Name"));
			play.Click(Card + "/Close");
			play.Click(Member + "/Close");
			play.Until(() => play.Player.Find(Member) == null);

			// With 0 challenges the button opens the recover dialog, not a battle; its cost of 10
			// takes StoreCoin from the seeded 120 to 110 and sets 5 challenges.
			play.Click(Row + "/Challenge");
			play.Until(() => play.Text("UI Root/RecoverDialogView(Clone)/Cost") == "10");
			play.Click("UI Root/RecoverDialogView(Clone)/Ok");
			play.Until(() => play.Text(Pvp + "/DailyCount") == "Challenges left today: 5");
			lock (play.Server.State) {
				var p = Account(play, "10000001")["player"];
				Assert.Equal(5, (int)p["pvpRemainTimes"]);
				Assert.Equal(110, (int)p["StoreCoin"]);
			}

			// Moves Coral to 18 on the server after the list was drawn, so the next challenge is
			// refused without spending a challenge or creating Battle.
			lock (play.Server.State) Account(play, "10000004")["pvpRank"] = 18;
			play.Click(Row + "/Challenge");
			play.Until(() => play.Text(Play.MsgBox + "/Msg") == "ERR_INCORRECT_DATA");
			play.Click(Play.MsgBox + "/Buttons/Ok");
			lock (play.Server.State) Assert.Equal(5, (int)Account(play, "10000001")["player"]["pvpRemainTimes"]);
			Assert.Null(play.Player.Find("Battle"));
			// Back returns to the Contest page, whose PVP entry carries the Remind badge.
			play.Back();
			play.Until(Contest + "/PVP/Remind");
			Assert.Null(play.Player.Find(Pvp));
			Assert.Empty(EngineHost.Errors);
		}
	}

	/// <summary>A won challenge of a better rank swaps the two ranks; the result is shown and the arena is back.</summary>
	[Fact]
	public void ChallengeFightsTheBattleAndItsResultMovesTheRanks() {
		using (var play = OpenArena()) {
			// A rank 19 target from rank 23; the battle plays out by itself, so the wait for the
			// result's Ok gets the longer limit of 3000.
			play.Click(Row + "/Challenge");
			play.Until(() => play.Player.Find("Battle") != null);
			Assert.True(play.Player.Until(() => play.Player.Find(Result + "/Ok") != null, 3000));
			Assert.Equal("UI_BASE_VICTORY", play.Player.Get<UISprite>(Result + "/Top").spriteName);
			// Result labels in this order: prestige 20, new rank 19, score 10, pirate coins 30.
			Assert.Equal(new[] { "20", "19", "10", "30" }, new[] { "Prestige", "Rank", "Score", "PirateCoin" }.Select(l => play.Text(Result + "/" + l)));
			// On the server the ranks swap, 23 and 19; PirateCoin 330 is 300 plus the 30 shown;
			// GotRankQualifications gains 20 beside 50, as 19 is within the top 20; Coral's newest
			// report records a loss to Rowan.
			lock (play.Server.State) {
				var rowan = Account(play, "10000001");
				var coral = Account(play, "10000004");
				Assert.Equal(19, (int)rowan["pvpRank"]);
				Assert.Equal(23, (int)coral["pvpRank"]);
				Assert.Equal(330, (int)rowan["player"]["PirateCoin"]);
				Assert.Equal("[50,20]", rowan["player"]["GotRankQualifications"].ToJsonString());
				Assert.Equal("Rowan", (string)coral["pvpReports"].AsArray().Last()["targetName"]);
				Assert.False((bool)coral["pvpReports"].AsArray().Last()["win"]);
			}
			play.Click(Result + "/Ok");
			// After Ok the arena shows rank 19, one challenge spent, and the top-ten row now
			// challengeable.
			play.Until(() => play.Text(Tab + "/Self/Rank") == "19");
			Assert.Equal("Challenges left today: 4", play.Text(Pvp + "/DailyCount"));
			Assert.NotNull(play.Player.Find(Rows + "PvpPlayerRank10(Clone)/Challenge"));
			Assert.Equal("330", play.Text(Play.Main + "/Header/PirateCoin"));
			Assert.Empty(EngineHost.Errors);
		}
	}

	[Fact]
	public void ReportsShowNewestFirstAndTheirBadgeGoesOnceSeen() {
		using (var play = OpenArena()) {
			// The Report tab's badge stays on until the reports are opened.
			Assert.NotNull(play.Player.Find(Pvp + "/Tabs/Report/Remind"));
			play.Click(Pvp + "/Tabs/Report");
			const string Reports = Pvp + "/PvpReportTab(Clone)/Grid";
			play.Until(Reports + "/PvpReportInfo(Clone)");
			// Newest first: the Marlin win, then the Coral loss with its prestige and score gains;
			// hidden labels drop out through Texts.
			Assert.Equal(new[] { "Marlin stamp_win", "Coral Prestige +5 Score +2 stamp_lose" }, Texts(play, Reports, "Player", "Prestige", "Rank", "Score", "Result"));
			// Opening the report tab replaces the rank tab.
			Assert.Null(play.Player.Find(Tab));
			Assert.Null(play.Player.Find(Pvp + "/Tabs/Report/Remind"));
			// With the badge gone, Preferences holds the newest report's account and time.
			Assert.Equal("10000003", Preferences.pvpReportAcc);
			Assert.Equal("1735650000", Preferences.pvpReportTime);
			Assert.Empty(EngineHost.Errors);
		}
	}

	/// <summary>Score 25 of today reaches the 10-point reward only; rank 23 once reached the top 50 (seed).</summary>
	[Fact]
	public void RewardsClaimWhatTheDaysScoreAndTheRankReached() {
		// Score 25 dated today, so of the score rewards only the 10-point one is reachable.
		using (var play = OpenArena(p => { p["Score"] = 25; p["scoreUpdateTime"] = GameServer.Now; })) {
			play.Click(Pvp + "/Reward");
			const string Scores = Reward + "/PvpScoreRewardTab(Clone)/Scroll/Grid", Ranks = Reward + "/PvpRankRewardTab(Clone)/Scroll/Grid";
			play.Until(Scores + "/PvpRewardInfo(Clone)");
			Assert.Equal("Current points:25", play.Text(Reward + "/PvpScoreRewardTab(Clone)/Value"));
			Assert.Equal(new[] { "10 points Claim", "30 points Not enough score", "50 points Not enough score" }, Texts(play, Scores, "Name", "Get/Label"));
			play.Click(Scores + "/PvpRewardInfo(Clone)/Get");
			// Claiming the 10-point reward raises GameCoin from 15000 to 15500.
			play.Until(() => play.Text(Scores + "/PvpRewardInfo(Clone)/Get/Label") == "Claimed");
			Assert.Equal("15500", play.Text(Play.Main + "/Header/GameCoin"));

			play.Click(Reward + "/Tabs/Prestige");
			play.Until(Reward + "/PvpPrestigeRewardTab(Clone)");
			// Rank 23 falls in 11-30, so that tier's range is the one in green markup.
			Assert.Equal(new[] { "Champion 1", "Top 10 2-10", "Top 30 [00FF00]11-30[-]", "Challenger 31 and below" },
				Texts(play, Reward + "/PvpPrestigeRewardTab(Clone)/Scroll/Grid", "Name", "Description"));
			play.Click(Reward + "/Tabs/Rank");
			play.Until(Ranks + "/PvpRewardInfo(Clone)");
			// Claiming Top 50, the tier the seed reached, raises StoreCoin from 120 to 130 and
			// clears the Reward badge.
			Assert.Equal(new[] { "Top 50 Claim", "Top 20 Claim", "Top 10 Claim" }, Texts(play, Ranks, "Name", "Get/Label"));
			play.Click(Ranks + "/PvpRewardInfo(Clone)/Get");
			play.Until(() => play.Text(Ranks + "/PvpRewardInfo(Clone)/Get/Label") == "Claimed");
			Assert.Equal("130", play.Text(Play.Main + "/Header/StoreCoin"));
			Assert.Null(play.Player.Find(Pvp + "/Reward/Remind"));
			// The server records both claims: key "10" in PVPGotDailyPresents and 50 in
			// GotRankPresents.
			lock (play.Server.State) {
				var p = Account(play, "10000001")["player"];
				Assert.NotNull(p["PVPGotDailyPresents"]["10"]);
				Assert.Equal("[50]", p["GotRankPresents"].ToJsonString());
			}
			Assert.Empty(EngineHost.Errors);
		}
	}
}
