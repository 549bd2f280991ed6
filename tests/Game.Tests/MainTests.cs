/*
 * Checks the main screen after login: tab switching and the background each page sets, the locked
 * town tab, the player info panel, the announcement list and the login notification. Toast is the
 * path of the central message label. Some tests skip ClosePopups and dismiss the login popups
 * themselves, with Cancel on the message box and then Ok or Confirm on the notice, to reach the
 * panels those popups open.
 */
using StandIn;
using UnityEngine;
using Xunit;

public class MainTests {
	const string Main = Play.Main, Notice = "UI Root/LoginNotificationUI(Clone)", News = "UI Root/AnnouncementView(Clone)", Info = "UI Root/PlayerInfoView(Clone)";
	public const string Toast = "UI Root/CentralMsg(Clone)/Msg/Label";

	static string Background(Play play) {
		// Names the texture of the main background, which changes with the page shown.
		return play.Player.Get<UITexture>(Main + "/Background").mainTexture.name;
	}

	[Fact]
	public void TabsSwitchPagesAndBackReturnsHome() {
		using (var play = new Play()) {
			play.LoginToMain();
			play.ClosePopups();
			Assert.NotNull(play.Player.Find(Main + "/SmallR/Mail/Remind"));
			play.Click(Main + "/Tabs/Team");
			play.Until("UI Root/TeamMenu(Clone)");
			Assert.Equal("UI_bg_player", Background(play));
			Assert.NotNull(play.Player.Find(Main + "/Tabs/Team/Outline"));
			Assert.Null(play.Player.Find(Main + "/Tabs/Home/Outline"));
			// Home is removed while another tab's page is shown, and Back brings it back.
			Assert.Null(play.Player.Find(Play.Home));
			play.Back();
			play.Until(Play.Home);
			Assert.Null(play.Player.Find("UI Root/TeamMenu(Clone)"));
			Assert.Equal("BG_for_UI", Background(play));
			Assert.NotNull(play.Player.Find(Main + "/Tabs/Home/Outline"));
			Assert.Empty(EngineHost.Errors);
		}
	}

	[Fact]
	public void TownStaysLockedBeforeStage1001_5() {
		using (var play = new Play()) {
			lock (play.Server.State)
				play.Server.FindAccount("10000001")["player"]["LastClearTagNum"] = 4;
			play.LoginToMain();
			play.ClosePopups();
			play.Click(Main + "/Tabs/Town");
			Assert.Equal("The ship is not available yet.", play.Text(Toast));
			Assert.Equal("BG_for_UI", Background(play));
			Assert.NotNull(play.Player.Find(Play.Home));
		}
	}

	/// <summary>Two SP points and 50 s of the next are still to recover; a second tap opens no second panel.</summary>
	[Fact]
	public void PlayerInfoShowsLevelCoinsAndTheSpCountdown() {
		using (var play = new Play()) {
			lock (play.Server.State)
				play.Server.FindAccount("10000001")["player"]["APRefillTime"] = GameServer.Now + 650;
			play.LoginToMain();
			play.ClosePopups();
			play.Click(Main + "/Header/PlayerInfo");
			play.Click(Main + "/Header/PlayerInfo");
			Assert.Equal("Rowan", play.Text(Info + "/Name"));
			Assert.Equal("12", play.Text(Info + "/Lv"));
			Assert.Equal("14430/17680", play.Text(Info + "/Exp"));
			Assert.Equal("300", play.Text(Info + "/PirateCoin"));
			Assert.Equal("15000", play.Text(Info + "/GameCoin"));
			Assert.Equal("120", play.Text(Info + "/StoreCoin"));
			// The countdown starts at 0:50 and may fall into the 40s while the test runs, so the
			// pattern accepts anything from 0:40 to 0:50.
			Assert.Matches(@"^SP 61/64 Recovers in 0:(4\d|50)$", play.Text(Info + "/SP"));
			Assert.Equal("Explore 6/6 ", play.Text(Info + "/ExploreAP"));
			Assert.Single(play.Player.Find("UI Root").GetComponentsInChildren<PlayerInfoView>());
			play.Click(Info + "/Exit");
			Assert.Null(play.Player.Find(Info));
			Assert.Empty(EngineHost.Errors);
		}
	}

	[Fact]
	public void AnnouncementsListCurrentAndPastNewsWithDetails() {
		using (var play = new Play()) {
			play.LoginToMain();
			// Dismissing the message box shows the login notice, and its Ok opens the
			// announcements.
			play.Click(Play.MsgBox + "/Buttons/Cancel");
			play.Click(Notice + "/Ok");
			play.Until(News + "/List/Scroll/Grid/1");
			Assert.Equal("Welcome aboard", play.Text(News + "/List/Scroll/Grid/0/Info"));
			Assert.Equal("Event", play.Text(News + "/List/Scroll/Grid/1/Kind/Label"));
			// Btn switches the list to past news. Its label then offers Latest to switch back, and
			// the first past row is of the Maintenance kind.
			play.Click(News + "/Btn");
			play.Until(() => play.Text(News + "/List/Scroll/Grid/1/Info") == "Version 1.1");
			Assert.Equal("Latest", play.Text(News + "/Btn/Label"));
			Assert.Equal("Maintenance", play.Text(News + "/List/Scroll/Grid/0/Kind/Label"));
			play.Player.Frames(1);
			play.Click(News + "/List/Scroll/Grid/1");
			// Opening a row hides the list and shows the row's detail. The banner texture arrives
			// later, hence the wait.
			Assert.Null(play.Player.Find(News + "/List"));
			Assert.Equal("New stages and partners.", play.Text(News + "/Detail/Scroll/Info"));
			play.Until(() => play.Player.Get<UITexture>(News + "/Detail/Banner").mainTexture?.name == "Announce_Update");
			play.Back();
			// The first Back returns to the past list. The second closes the view, and Home is
			// shown again.
			play.Until(() => play.Text(News + "/List/Scroll/Grid/0/Info") == "Maintenance finished");
			play.Back();
			play.Until(() => play.Player.Find(News) == null);
			Assert.NotNull(play.Player.Find(Play.Home));
			Assert.Empty(EngineHost.Errors);
		}
	}

	[Fact]
	public void LoginNotificationCountsInvitationsAndMercenaryEarnings() {
		using (var play = new Play()) {
			play.LoginToMain();
			play.Click(Play.MsgBox + "/Buttons/Cancel");
			Assert.Equal("You have 2 new friend invitations.\n\nYou were hired as a mercenary 2 times and earned 40 Pirate Coins.\n", play.Text(Notice + "/Msg"));
			// Confirm, unlike Ok, opens the invitation page with the first inviter and a count of
			// 2.
			play.Click(Notice + "/Confirm");
			play.Until(() => play.Text("UI Root/BeInvitedPage(Clone)/Name") == "Coral");
			Assert.Equal("2", play.Text("UI Root/BeInvitedPage(Clone)/Count"));
			Assert.Null(play.Player.Find(Notice));
			Assert.Empty(EngineHost.Errors);
		}
	}
}
