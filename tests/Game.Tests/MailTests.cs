/*
 * Tests the mailbox: claiming or deleting single mails, claiming the rest at once, and the renewal
 * reminder that a monthly card mail can raise. Rowan returns the default account's JSON object,
 * and callers lock the server state before using it. Rows are found by mail id. Each single claim
 * waits until that row is gone and another row is still there, so the grid has been rebuilt before
 * it is read.
 */
using System.Linq;
using System.Text.Json.Nodes;
using StandIn;
using UnityEngine;
using Xunit;

public class MailTests {
	const string Box = "UI Root/MailBoxView(Clone)", Rows = Box + "/Scroll/Grid/";

	static JsonObject Rowan(Play play) {
		return play.Server.FindAccount("10000001");
	}

	[Fact]
	public void ClaimsDeletesAndClaimsAllTheMails() {
		using (var play = new Play()) {
			play.LoginToMain();
			play.ClosePopups();
			Assert.NotNull(play.Player.Find(Play.Main + "/SmallR/Mail/Remind"));
			play.Click(Play.Main + "/SmallR/Mail");
			play.Until(Rows + "m1001");
			Assert.Equal(4, play.Player.Find(Box + "/Scroll/Grid").transform.childCount);
			Assert.Equal("Welcome gift", play.Text(Rows + "m1001/Title"));
			Assert.Equal("Tavern Ticket x3", play.Text(Rows + "m1001/ItemName"));
			Assert.Equal("2025/01/01", play.Text(Rows + "m1001/Date"));
			// Mail m1003's button reads Delete, so clicking it removes the row.
			Assert.Equal("Delete", play.Text(Rows + "m1003/Claim/Label"));

			play.Click(Rows + "m1004/Claim");
			play.Until(() => play.Player.Find(Rows + "m1004") == null && play.Player.Find(Rows + "m1003") != null);
			// The first claim raises StoreCoin from 120 to 150 and, with the account's default
			// card expiry, raises no renewal reminder.
			Assert.Equal("150", play.Text(Play.Main + "/Header/StoreCoin"));
			Assert.Null(play.Player.Find("UI Root/MonthCardRemindBuyUI(Clone)"));
			play.Click(Rows + "m1003/Claim");
			play.Until(() => play.Player.Find(Rows + "m1003") == null && play.Player.Find(Rows + "m1001") != null);
			play.Click(Box + "/ClaimAll");
			play.Until(() => play.Player.Find(Box + "/Scroll/Grid")?.transform.childCount == 0);
			lock (play.Server.State) {
				var account = Rowan(play);
				Assert.Empty(account["mails"].AsArray());
				Assert.Equal(8, (int)account["items"]["1"]["Num"]);
				Assert.Equal(2, (int)account["items"]["4"]["Num"]);
				Assert.Equal(150, (int)account["player"]["StoreCoin"]);
			}

			play.Back();
			play.Until(Play.Home);
			Assert.Null(play.Player.Find(Play.Main + "/SmallR/Mail/Remind"));
			play.Click(Play.Main + "/SmallR/Mail");
			play.Until(Box + "/ClaimAll");
			// With no mails left, Player.Click reports the button as disabled.
			Assert.Equal(Box + "/ClaimAll is disabled", play.Player.Click(Box + "/ClaimAll"));
			Assert.Empty(EngineHost.Errors);
		}
	}

	[Fact]
	public void ClaimingAMonthCardMailNearItsEndRemindsToRenew() {
		using (var play = new Play()) {
			lock (play.Server.State)
				Rowan(play)["player"]["SmallMonthCardInfo"]["expireTime"] = GameServer.Now + 2 * 86400;
			play.LoginToMain();
			play.ClosePopups();
			play.Click(Play.Main + "/SmallR/Mail");
			play.Until(Rows + "m1004");
			play.Click(Rows + "m1004/Claim");
			const string Ui = "UI Root/MonthCardRemindBuyUI(Clone)";
			play.Until(Ui + "/Simple/Msg");
			play.Player.Frames(1);
			Assert.Equal("Your monthly card ends in 2 days.", play.Text(Ui + "/Simple/Msg"));
			Assert.Equal("Go", play.Text(Ui + "/Simple/Buy/Label"));
			play.Click(Ui + "/Simple/Detail");
			Assert.Equal("The small monthly card gives gems every day for 30 days.", play.Text(Ui + "/Detail/Info"));
			// Detail replaces the simple view rather than opening over it.
			Assert.Null(play.Player.Find(Ui + "/Simple"));
			play.Click(Ui + "/Detail/Close");
			play.Click(Ui + "/Simple/Close");
			Assert.Null(play.Player.Find(Ui));
			Assert.Empty(EngineHost.Errors);
		}
	}
}
