/*
 * Covers the recommended-sale activity view, opened from the Meet button on Main or shown as a
 * popup after a stage sweep. Each test logs in as the seeded player, acts through taps and checks
 * the view's tabs, pages and toasts. It then checks the account's recommendations, items, cards
 * and coins under the server State lock. Page and Open reach an offer by tab index, so the checks
 * follow the order in which the view lays offers out.
 */
using StandIn;
using UnityEngine;
using Xunit;

public class RecommendSaleTests {
	const string View = "UI Root/ActivitiesView(Clone)", Toast = "UI Root/CentralMsg(Clone)/Msg/Label";

	/// <summary>
	/// Page(1) gives View + "/Below/Grid/1/1", the page body under upper tab 1.
	/// </summary>
	static string Page(int i) {
		return View + "/Below/Grid/" + i + "/" + i;
	}

	/// <summary>
	/// Clicks upper tab i and waits for its page, so the asserts that follow read a built page.
	/// </summary>
	static void Open(Play play, int i) {
		play.Click(View + "/Upper/Grid/" + i);
		play.Until(Page(i));
	}

	[Fact]
	public void BuysAnOfferAndTakesTheDoubledLessonFromTheSpecialMeet() {
		using (var play = new Play()) {
			play.LoginToMain();
			play.ClosePopups();
			// The Meet badge is on while offers are waiting.
			Assert.NotNull(play.Player.Find(Play.Main + "/SmallL/Meet/Remind"));
			play.Click(Play.Main + "/SmallL/Meet");
			play.Until(Page(0) + "/Buy");
			Assert.Equal("Training Manual", play.Text(Page(0) + "/Name"));
			Assert.Equal("30", play.Text(Page(0) + "/Price"));
			// Buying the Training Manual for 30 leaves StoreCoin at 90 from 120, and the next
			// offer moves into tab 0.
			play.Click(Page(0) + "/Buy");
			play.Until(() => play.Text(Toast) == "Purchase complete.");
			Assert.Equal("Special Character", play.Text(View + "/Upper/Grid/0/Label"));
			// The new tab-0 offer needs more gold than the player has, so it only toasts.
			Open(play, 0);
			play.Click(Page(0) + "/Buy");
			play.Until(() => play.Text(Toast) == "Not enough Gold.");
			Open(play, 1);
			Assert.Equal("300", play.Text(Page(1) + "/Double/Exp"));
			// Taking the doubled lesson: the page shows 300 under Double, the message 150 Team
			// EXP, and the level-up list and the server both give card "2" level 9.
			play.Click(Page(1) + "/Double");
			play.Until(() => play.Text(Play.MsgBox + "/Msg") == "Team EXP:150");
			play.Click(Play.MsgBox + "/Buttons/Ok");
			const string LevelUps = Play.Main + "/ActivityPanel/LevelUpCardListUI(Clone)";
			play.Until(LevelUps + "/Ok");
			Assert.Equal("9", play.Text(LevelUps + "/Scroll/Grid/LevelUpCardItem(Clone)/LV/New"));
			play.Click(LevelUps + "/Ok");
			// Only tab 0 is left, matching the single recommendation left on the server.
			play.Until(View + "/Upper/Grid/0");
			Assert.Null(play.Player.Find(View + "/Upper/Grid/1"));
			lock (play.Server.State) {
				var account = play.Server.FindAccount("10000001");
				Assert.Single(account["recommendations"].AsArray());
				Assert.Equal(90, (int)account["player"]["StoreCoin"]);
				Assert.DoesNotContain(account["items"].AsObject(), p => (int)p.Value["ID"] == 10503002);
				Assert.Equal(9, (int)account["cards"]["2"]["Lv"]);
			}
			// Back on Home the Meet badge is gone.
			play.Click(Play.Main + "/Tabs/Home");
			play.Until(Play.Home);
			Assert.Null(play.Player.Find(Play.Main + "/SmallL/Meet/Remind"));
			Assert.Empty(EngineHost.Errors);
		}
	}

	[Fact]
	public void ASweptStageOpensTheNextOfferAsAPopup() {
		using (var play = new Play()) {
			// TotalCharge 60 on the seeded player before login.
			lock (play.Server.State)
				play.Server.FindAccount("10000001")["player"]["TotalCharge"] = 60;
			play.LoginToMain();
			play.ClosePopups();
			play.Click(Play.Home + "/Quest");
			const string Q = "UI Root/QuestPanel(Clone)/UIRoot", Detail = "UI Root/QuestStageDetailPanel(Clone)";
			// Each target may not be tappable yet, so the tap is retried until Player.Click
			// returns null, its result for a tap that went through, and then one frame runs.
			foreach (var path in new[] { Q + "/Tags/Scroll/Grid/StageTag1001", Q + "/Stages/Scroll/Grid/Quest1001001", Detail + "/Sweep" }) {
				play.Until(() => play.Player.Click(path) == null);
				play.Player.Frames(1);
			}
			const string Popup = Play.Main + "/ActivityPanel/ActivitiesRecommendSaleItem(Clone)";
			play.Until(Popup + "/Buy");
			Assert.Equal("Stamina Rum", play.Text(Popup + "/Name"));
			Assert.Equal("300", play.Text(Popup + "/Price"));
			play.Click(Popup + "/Buy");
			play.Until(() => play.Text(Toast) == "Purchase complete.");
			// Buying closes the popup; the account then holds three recommendations and item entry
			// "3" has Num 3.
			Assert.Null(play.Player.Find(Popup));
			Assert.Equal("14800", play.Text(Play.Main + "/Header/GameCoin"));
			lock (play.Server.State) {
				var account = play.Server.FindAccount("10000001");
				Assert.Equal(3, account["recommendations"].AsArray().Count);
				Assert.Equal(3, (int)account["items"]["3"]["Num"]);
			}
			Assert.Empty(EngineHost.Errors);
		}
	}

	[Fact]
	public void AnOfferThatHasEndedDropsOnlyItsOwnPage() {
		using (var play = new Play()) {
			// Sets an EndTime on the first recommendation; the test expects that offer alone to
			// leave the view.
			lock (play.Server.State)
				play.Server.FindAccount("10000001")["recommendations"][0]["Data"]["EndTime"] = 1735689600;
			play.LoginToMain();
			play.ClosePopups();
			play.Click(Play.Main + "/SmallL/Meet");
			// Waits for exactly two tabs: tab 1 present and tab 2 absent.
			play.Until(() => play.Player.Find(View + "/Upper/Grid/1") != null && play.Player.Find(View + "/Upper/Grid/2") == null);
			Assert.Equal("Special Character", play.Text(View + "/Upper/Grid/0/Label"));
			Assert.Equal("Training Offer", play.Text(View + "/Upper/Grid/1/Label"));
			Assert.Null(play.Player.Find(View + "/NoSpecialMeet"));
			Open(play, 0);
			Assert.Equal("Brawler Kai", play.Text(Page(0) + "/Name"));
			Open(play, 1);
			play.Click(Page(1) + "/Buy");
			play.Until(() => play.Text(Play.MsgBox + "/Msg") == "Team EXP:150");
			play.Click(Play.MsgBox + "/Buttons/Ok");
			// Buying tab 1 drops only that tab; tab 0 remains, NoSpecialMeet does not appear, and
			// the server keeps two offers, the second of Type 2.
			play.Until(() => play.Player.Find(View + "/Upper/Grid/1") == null);
			Assert.Equal("Special Character", play.Text(View + "/Upper/Grid/0/Label"));
			Assert.Null(play.Player.Find(View + "/NoSpecialMeet"));
			lock (play.Server.State) {
				var offers = play.Server.FindAccount("10000001")["recommendations"].AsArray();
				Assert.Equal(2, offers.Count);
				Assert.Equal(2, (int)offers[1]["Type"]);
			}
			Assert.Empty(EngineHost.Errors);
		}
	}
}
