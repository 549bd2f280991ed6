/*
 * Drives the account transfer and binding screens through the Play harness, then checks the
 * accounts held by its server. Each test clicks and types by scene path and waits with Until for
 * an object or label before asserting. Server accounts are read only inside a lock on
 * play.Server.State, and each test ends by asserting that EngineHost recorded no errors.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using StandIn;
using UnityEngine;
using Xunit;

public class AccountTests {
	const string Inherit = Play.Login + "/Inherit", Setting = "UI Root/InheritSettingView(Clone)", Binding = "UI Root/AccountBindingView(Clone)";

	/// <summary>
	/// Picks the account whose player accountID matches; First throws when none does, which fails
	/// the test. Call it inside the State lock.
	/// </summary>
	static JsonNode Account(Play play, string id) {
		return play.Server.Accounts.First(a => (string)a["player"]["accountID"] == id);
	}

	/// <summary>On a new device: a wrong password is refused, the right one shows the account, and the transfer gives it this device's fast login.</summary>
	[Fact]
	public void TransferMovesAnAccountOntoThisDevice() {
		using (var play = new Play()) {
			play.Until(Inherit + "/InheritBtn");
			play.Click(Inherit + "/InheritBtn");
			// TR1000000 has nine characters, one short of ten, so the length toast shows as soon
			// as it is typed.
			play.Player.Input(Inherit + "/Input/Code", "TR1000000");
			Assert.Equal("The transfer code must be 10 characters long.", play.Text(MainTests.Toast));
			play.Player.Input(Inherit + "/Input/Password", "harbor");
			// With the short code, Ok stays disabled after a frame, and Player.Click reports that
			// instead of pressing it.
			play.Player.Frames(1);
			Assert.EndsWith("disabled", play.Player.Click(Inherit + "/Input/Ok"));
			play.Player.Input(Inherit + "/Input/Code", "TR10000003");
			play.Player.Frames(1);
			play.Click(Inherit + "/Input/Ok");
			// The code now has ten characters, but harbor is the wrong password for it.
			play.Until(() => play.Text(MainTests.Toast) == "The transfer code or password is wrong.");
			play.Player.Input(Inherit + "/Input/Password", "harbor77");
			play.Click(Inherit + "/Input/Ok");
			play.Until(() => play.Text(Inherit + "/Account/Label") == "Marlin LV-20");
			play.Click(Inherit + "/Account/Ok");
			play.Click(Play.MsgBox + "/Buttons/Ok");
			play.Until(() => play.Text(MainTests.Toast) == "Your account has been transferred.");
			// The transfer gives account 10000003 this device's token, empties the token of
			// account 10000001 and removes the transfer entry of 10000003.
			lock (play.Server.State) {
				Assert.Equal(Login.deviceToken, (string)Account(play, "10000003")["token"]);
				Assert.Equal("", (string)Account(play, "10000001")["token"]);
				Assert.Null(Account(play, "10000003")["transfer"]);
			}
			play.FastLogin();
			play.Until(Play.Login + "/ServerView/Now");
			Assert.Equal("Tap to continue", play.Text(Play.Login + "/ServerView/Tap"));
			play.Click(Play.Login);
			play.Until(() => play.Text(Play.Main + "/Header/Name") == "Marlin");
			Assert.Empty(EngineHost.Errors);
		}
	}

	/// <summary>A short password and a mismatched confirmation are refused on the spot; a good one sets the transfer for a week.</summary>
	[Fact]
	public void TransferSettingSetsAPasswordByTheRules() {
		using (var play = MenuTests.Open()) {
			play.Click(MenuTests.Menu + "/Inherit");
			// The shown code is TR followed by the account id, as TR10000003 was in the transfer
			// test.
			play.Until(() => play.Text(Setting + "/Code") == "TR10000001");
			Assert.Equal("", play.Text(Setting + "/Msg"));
			play.Player.Input(Setting + "/Password", "sea12");
			Assert.Equal("The password must be 6 to 12 characters long.", play.Text(MainTests.Toast));
			play.Player.Input(Setting + "/Password", "sea123");
			play.Player.Input(Setting + "/Confirm", "sea124");
			Assert.Equal("The passwords do not match.", play.Text(MainTests.Toast));
			play.Player.Input(Setting + "/Confirm", "sea123");
			play.Click(Setting + "/Ok");
			play.Until(() => play.Text(Setting + "/Msg").StartsWith("Transfer set up. Valid until "));
			Assert.EndsWith("disabled", play.Player.Click(Setting + "/Ok"));
			lock (play.Server.State) {
				var transfer = Account(play, "10000001")["transfer"];
				Assert.Equal("sea123", (string)transfer["password"]);
				// The deadline must fall 604740 to 604800 seconds after GameServer.Now: one week,
				// less up to a minute that may pass before this check.
				Assert.InRange((long)transfer["deadline"] - GameServer.Now, 7 * 86400 - 60, 7 * 86400);
			}
			play.Click(Setting + "/Copy");
			Assert.Equal("TR10000001", AlmeRexUtil.clipboard);
			Assert.Empty(EngineHost.Errors);
		}
	}

	/// <summary>The stand-in's default Facebook user already logs in another account; a new one is bound, and the menu then offers no transfer.</summary>
	[Fact]
	public void BindingLinksTheFastLoginAccountToFacebook() {
		using (var play = new Play()) {
			play.LoginToMain();
			play.Click(Play.MsgBox + "/Buttons/Ok");
			play.Until(Binding + "/Facebook");
			play.Click(Binding + "/Facebook");
			play.Until(() => play.Text(Play.MsgBox + "/Msg") == "Login failed.");
			play.Click(Play.MsgBox + "/Buttons/Ok");
			// The variable is set for the whole process, so the finally clears it even if the wait
			// throws, and later tests get the default user.
			Environment.SetEnvironmentVariable("FB_STANDIN_USER", "standin-bind");
			try {
				play.Click(Binding + "/Facebook");
				play.Until(() => play.Player.Find(Binding) == null);
			} finally {
				Environment.SetEnvironmentVariable("FB_STANDIN_USER", null);
			}
			Assert.Equal(1, Preferences.loginType);
			lock (play.Server.State) {
				var account = Account(play, "10000001");
				Assert.Equal(Login.hashAccountId("standin-bind"), (string)account["token"]);
				Assert.Equal(1, (int)account["loginType"]);
			}
			play.Back();
			play.Until(() => play.Player.Find("UI Root/AnnouncementView(Clone)") == null);
			play.Click(Play.Main + "/SmallR/Message");
			play.Until(MenuTests.Menu + "/Inherit");
			Assert.EndsWith("disabled", play.Player.Click(MenuTests.Menu + "/Inherit"));
			Assert.Empty(EngineHost.Errors);
		}
	}
}
