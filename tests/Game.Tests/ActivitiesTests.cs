/*
 * Drives the activities tab through the Play harness: claiming reached rewards, buying on the shop
 * pages, and entering gift and invite codes. OpenEvents logs in and opens the tab, and Open
 * switches pages by index. Each test checks labels, disabled buttons and badges, then reads the
 * server account inside the State lock. Each test ends by asserting that EngineHost recorded no
 * errors.
 */
using System.Text.Json.Nodes;
using StandIn;
using UnityEngine;
using Xunit;

public class ActivitiesTests {
	const string View = "UI Root/ActivitiesView(Clone)", Hint = "UI Root/RewardHintUI(Clone)", Toast = "UI Root/CentralMsg(Clone)/Msg/Label";

	/// <summary>
	/// The caller owns the returned Play and disposes it; waiting for page 0's title makes sure the
	/// view is built.
	/// </summary>
	static Play OpenEvents() {
		var play = new Play();
		play.LoginToMain();
		play.ClosePopups();
		play.Click(Play.Main + "/Tabs/Activity");
		play.Until(Page(0) + "/Title");
		return play;
	}

	/// <summary>
	/// Each page sits under a child of the same index: Page(3) is UI
	/// Root/ActivitiesView(Clone)/Below/Grid/3/3.
	/// </summary>
	static string Page(int i) {
		return View + "/Below/Grid/" + i + "/" + i;
	}

	static void Open(Play play, int i) {
		play.Click(View + "/Upper/Grid/" + i);
		play.Until(Page(i));
	}

	static JsonNode Rowan(Play play) {
		return play.Server.FindAccount("10000001");
	}

	[Fact]
	public void ClaimsEveryReachedRewardAndClearsTheBadges() {
		using (var play = OpenEvents()) {
			Assert.NotNull(play.Player.Find(Play.Main + "/Tabs/Activity/Remind"));
			// Each pair names a page and the row of its reward button; the hint from a claim is
			// closed before checking that the button is disabled and that page's badge is gone.
			foreach (var (page, row) in new[] { (9, "3"), (7, "1"), (4, "100"), (3, "30"), (1, "2") }) {
				Open(play, page);
				string btn = Page(page) + "/Scroll/Grid/" + row + "/Btn";
				play.Click(btn);
				play.Until(Hint + "/Close");
				play.Click(Hint + "/Close");
				Assert.Equal(btn + " is disabled", play.Player.Click(btn));
				Assert.Null(play.Player.Find(View + "/Upper/Grid/" + page + "/Remind"));
			}
			Open(play, 3);
			Assert.Equal("Exchanges left: 1/2", play.Text(Page(3) + "/Scroll/Grid/30/NumInfo"));
			Open(play, 9);
			Assert.Equal("[808080]Claimed[-]", play.Text(Page(9) + "/Scroll/Grid/3/Btn/Label"));
			// The tab badge stays while page 8 still has something to take; its Ok clears the last
			// one.
			Assert.NotNull(play.Player.Find(Play.Main + "/Tabs/Activity/Remind"));
			Open(play, 8);
			play.Click(Page(8) + "/Ok");
			play.Until(() => play.Player.Find(Play.Main + "/Tabs/Activity/Remind") == null);
			Assert.Equal(Page(8) + "/Ok is disabled", play.Player.Click(Page(8) + "/Ok"));
			Assert.Equal("18000", play.Text(Play.Main + "/Header/GameCoin"));
			lock (play.Server.State) {
				var account = Rowan(play);
				Assert.Equal(140, (int)account["player"]["StoreCoin"]);
				Assert.Equal(60, (int)account["player"]["BonusAP"]);
				Assert.Equal(7, (int)account["items"]["1"]["Num"]);
				Assert.Equal(15, (int)account["items"]["2"]["Num"]);
				Assert.Equal("[1,3]", account["player"]["AccumulationLoginReward"]["1"].ToJsonString());
			}
			Assert.Empty(EngineHost.Errors);
		}
	}

	[Fact]
	public void ShopPagesSpendWhatThePlayerHasAndRefuseWhatTheyLack() {
		using (var play = OpenEvents()) {
			Open(play, 6);
			// One exchange on page 6 leaves 4 of 5 daily exchanges and shows the next cost as 20.
			play.Click(Page(6) + "/Exchange");
			play.Until(() => play.Text(Page(6) + "/Daily") == "Exchanges today: 4/5");
			Assert.Equal("Exchange complete.", play.Text(Toast));
			Assert.Equal("20", play.Text(Page(6) + "/Cost"));
			Assert.Equal("17100", play.Text(Play.Main + "/Header/GameCoin"));
			Assert.Equal("110", play.Text(Play.Main + "/Header/StoreCoin"));

			Open(play, 5);
			string rows = Page(5) + "/Scroll/Grid/";
			// A price in red markup is one the player cannot pay, and its button is disabled.
			Assert.Equal("[ff0000]500[-]", play.Text(rows + "3/Price/Num"));
			Assert.Equal(rows + "3/Btn is disabled", play.Player.Click(rows + "3/Btn"));
			play.Click(rows + "2/Btn");
			play.Until(Hint + "/Close");
			Assert.Equal("Exchanges left: [ff0000]0[-]", play.Text(rows + "2/NumInfo"));
			Assert.Equal(rows + "2/Btn is disabled", play.Player.Click(rows + "2/Btn"));
			play.Click(Hint + "/Close");

			Open(play, 10);
			Assert.Equal("Purchased", play.Text(Page(10) + "/Small/Buy/Cost"));
			Assert.Equal(Page(10) + "/Small/Buy is disabled", play.Player.Click(Page(10) + "/Small/Buy"));
			// The large pack's purchase is cancelled, so the server holds no HugeMonthCardInfo
			// afterwards.
			play.Click(Page(10) + "/Large/Buy");
			Assert.Equal("The purchase was cancelled.", play.Text(Play.MsgBox + "/Msg"));
			lock (play.Server.State) {
				var account = Rowan(play);
				Assert.Equal(5, (int)account["items"]["2"]["Num"]);
				Assert.Equal(3, (int)account["items"]["3"]["Num"]);
				Assert.Equal(1, (int)account["player"]["LimitedSaleExchangeNum"]["4"]["2"]["times"]);
				Assert.Null(account["player"]["HugeMonthCardInfo"]);
			}
			Assert.Empty(EngineHost.Errors);
		}
	}

	[Fact]
	public void GiftAndInviteCodesAnswerEachCase() {
		using (var play = OpenEvents()) {
			// SAIL2025 is entered twice: the first use succeeds and the second is refused.
			foreach (var (code, answer) in new[] { ("NOPE", "This code is not valid."), ("OLDTIDE", "This code has expired."),
					("SAIL2025", "Gift code used."), ("SAIL2025", "You already used this code.") }) {
				Assert.Null(play.Player.Input(Page(0) + "/Code", code));
				play.Until(() => play.Text(Toast) == answer);
			}
			Assert.NotNull(play.Player.Find(Hint));
			Assert.Equal("130", play.Text(Play.Main + "/Header/StoreCoin"));

			Open(play, 1);
			string entry = Page(1) + "/Scroll/Grid/1/Btn";
			Assert.Equal("Enter code", play.Text(entry + "/Label"));
			play.Click(entry);
			// Entering 10000001, the account Rowan reads, leaves the entry panel open after ten
			// frames, so that code is not taken.
			Assert.Null(play.Player.Input(Page(1) + "/Enter/Input", "10000001"));
			play.Click(Page(1) + "/Enter/Ok");
			play.Player.Frames(10);
			Assert.NotNull(play.Player.Find(Page(1) + "/Enter"));
			// Another account's id is accepted, and the server counts one invite for 10000002.
			Assert.Null(play.Player.Input(Page(1) + "/Enter/Input", "10000002"));
			play.Click(Page(1) + "/Enter/Ok");
			play.Until(() => play.Player.Find(Page(1) + "/Enter") == null);
			Assert.Equal("Code accepted.", play.Text(Toast));
			Assert.Equal("Claim", play.Text(entry + "/Label"));
			play.Click(entry);
			play.Until(() => play.Text(entry + "/Label") == "[808080]Claimed[-]");
			lock (play.Server.State) {
				Assert.Equal(1, (int)play.Server.FindAccount("10000002")["player"]["InviteCodeNum"]);
				Assert.Equal("[1]", Rowan(play)["player"]["inviteCodeReward"].ToJsonString());
			}
			Assert.Empty(EngineHost.Errors);
		}
	}
}
