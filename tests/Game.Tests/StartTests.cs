/*
 * Drives login end to end against the in-process server. With the seeded account, the main
 * screen's header and home view show that player's values. With the server down, fast login shows
 * the HTTP error, then a login-failed message, and stays on the login screen.
 */
using UnityEngine;
using Xunit;

public class StartTests {
	[Fact]
	public void LogsInToMainWithTheSeededPlayer() {
		using (var play = new Play()) {
			play.LoginToMain();
			Assert.Equal("12", play.Text(Play.Main + "/Header/Lv"));
			Assert.Equal("Rowan", play.Text(Play.Main + "/Header/Name"));
			Assert.Equal("350/3600", play.Text(Play.Main + "/Header/Exp/Label"));
			Assert.Equal("64/64", play.Text(Play.Main + "/Header/SP/Label"));
			Assert.Equal("120", play.Text(Play.Main + "/Header/StoreCoin"));
			Assert.Equal("15000", play.Text(Play.Main + "/Header/GameCoin"));
			Assert.Equal("300", play.Text(Play.Main + "/Header/PirateCoin"));
			Assert.Equal("Hero_M_2", play.Player.Get<UI2DSprite>(Play.Home + "/Roles/1").sprite2D.name);
			Assert.NotEmpty(play.Text(Play.Home + "/Talk/Text"));
			Assert.NotNull(play.Player.Find(Play.Home + "/Ships/1"));
			// After the popups are closed, no message box may remain.
			play.ClosePopups();
			Assert.Null(play.Player.Find(Play.MsgBox));
			Assert.Empty(EngineHost.Errors);
		}
	}

	[Fact]
	public void ServerDownShowsTheMessageAndStaysOnLogin() {
		using (var play = new Play(serverUp: false)) {
			play.FastLogin();
			// The ?. and == true keep a missing label from throwing or counting as a match while
			// polling.
			play.Until(() => play.Text(Play.MsgBox + "/Msg")?.StartsWith("http error") == true);
			play.Click(Play.MsgBox + "/Buttons/Ok");
			Assert.Equal("Login failed.", play.Text(Play.MsgBox + "/Msg"));
			// The second Ok dismisses the login-failed box; the login methods must then still be
			// shown, with no server list opened.
			play.Click(Play.MsgBox + "/Buttons/Ok");
			Assert.Null(play.Player.Find(Play.MsgBox));
			Assert.NotNull(play.Player.Find(Play.Login + "/LoginMethods/Fast"));
			Assert.Null(play.Player.Find(Play.Login + "/ServerView"));
		}
	}
}
