/*
 * Tests the side menu. Open is public and returns a logged-in Play with the menu shown and the
 * shared BackTitle title reading Menu. From the menu the tests reach the news, the login screen,
 * the settings and the credits; each of these views sets its own title, and Back restores Menu. In
 * the settings test a second Back closes the menu and Home is shown.
 */
using StandIn;
using UnityEngine;
using Xunit;

public class MenuTests {
	public const string Menu = "UI Root/MenuUI(Clone)", Title = Play.Main + "/BackTitle/Title";
	const string Setting = "UI Root/SettingView(Clone)", Thanks = "UI Root/ThankListView(Clone)";

	/// <summary>Logs in, closes the login popups and opens the menu from its side button.</summary>
	public static Play Open() {
		var play = new Play();
		play.LoginToMain();
		play.ClosePopups();
		play.Click(Play.Main + "/SmallR/Message");
		play.Until(() => play.Player.Find(Menu) != null && play.Text(Title) == "Menu");
		return play;
	}

	[Fact]
	public void MenuOpensTheNewsAndReturnsToLogin() {
		using (var play = Open()) {
			// The menu replaces the home page.
			Assert.Null(play.Player.Find(Play.Home));
			play.Click(Menu + "/Announcement");
			play.Until(() => play.Text("UI Root/AnnouncementView(Clone)/List/Scroll/Grid/0/Info") == "Welcome aboard" && play.Text(Title) == "News");
			play.Back();
			play.Until(() => play.Player.Find("UI Root/AnnouncementView(Clone)") == null && play.Text(Title) == "Menu");
			play.Click(Menu + "/ReturnToLogin");
			play.Until(Play.Login + "/LoginMethods/Fast");
			Assert.Empty(EngineHost.Errors);
		}
	}

	[Fact]
	public void SettingsKeepVolumesAndNotificationToggles() {
		using (var play = Open()) {
			play.Click(Menu + "/Setting");
			play.Until(() => play.Text(Title) == "Settings");
			Assert.True(play.Player.Get<UIToggle>(Setting + "/AP").value);
			// Drag returns null on success. Dragging the music slider 75 to the left sets the
			// music volume to 0.25.
			Assert.Null(play.Player.Drag(Setting + "/Music", -75, 0));
			play.Click(Setting + "/AP");
			// The values are checked on the static settings right away, then again on the reopened
			// view to show they were kept.
			Assert.Equal(0.25f, MainBootstrap.bgmVolume);
			Assert.False(Preferences.isNotificationApOn);
			Assert.True(Preferences.isNotificationEpOn);
			play.Back();
			play.Until(() => play.Player.Find(Setting) == null && play.Text(Title) == "Menu");
			play.Click(Menu + "/Setting");
			play.Until(Setting + "/AP");
			Assert.Equal(0.25f, play.Player.Get<UISlider>(Setting + "/Music").value);
			Assert.False(play.Player.Get<UIToggle>(Setting + "/AP").value);
			play.Back();
			play.Back();
			play.Until(() => play.Player.Find(Menu) == null && play.Player.Find(Play.Home) != null);
			Assert.Empty(EngineHost.Errors);
		}
	}

	/// <summary>The text scrolls up by itself and starts over after the panel's and its own height (600 + 400).</summary>
	[Fact]
	public void CreditsScrollTheThankList() {
		using (var play = Open()) {
			play.Click(Menu + "/ThankList");
			play.Until(() => play.Text(Title) == "Credits");
			Assert.StartsWith("Thank you for playing!", play.Text(Thanks + "/Scroll/Text"));
			var panel = play.Player.Get<UIPanel>(Thanks + "/Scroll");
			float y = panel.clipOffset.y;
			play.Player.Frames(10);
			// Ten frames move the clip offset by 20, which is 2 per frame.
			Assert.Equal(y - 20, panel.clipOffset.y);
			play.Player.Frames(500);
			// Another 500 frames at that rate would add 1000, or 1020 in all, which is past the
			// 600 + 400 span. Staying within -1000 to 0 therefore shows that the scroll started
			// over.
			Assert.InRange(panel.clipOffset.y, -1000f, 0f);
			play.Back();
			play.Until(() => play.Player.Find(Thanks) == null && play.Text(Title) == "Menu");
			Assert.Empty(EngineHost.Errors);
		}
	}
}
