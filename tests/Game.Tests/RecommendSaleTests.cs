using StandIn;
using UnityEngine;
using Xunit;

public class RecommendSaleTests {
	const string View = "UI Root/ActivitiesView(Clone)", Toast = "UI Root/CentralMsg(Clone)/Msg/Label";

	static string Page(int i) {
		return View + "/Below/Grid/" + i + "/" + i;
	}

	static void Open(Play play, int i) {
		play.Click(View + "/Upper/Grid/" + i);
		play.Until(Page(i));
	}

	[Fact]
	public void BuysAnOfferAndTakesTheDoubledLessonFromTheSpecialMeet() {
		using (var play = new Play()) {
			play.LoginToMain();
			play.ClosePopups();
			Assert.NotNull(play.Player.Find(Play.Main + "/SmallL/Meet/Remind"));
			play.Click(Play.Main + "/SmallL/Meet");
			play.Until(Page(0) + "/Buy");
			Assert.Equal("Training Manual", play.Text(Page(0) + "/Name"));
			Assert.Equal("30", play.Text(Page(0) + "/Price"));
			play.Click(Page(0) + "/Buy");
			play.Until(() => play.Text(Toast) == "Purchase complete.");
			Assert.Equal("Special Character", play.Text(View + "/Upper/Grid/0/Label"));
			Open(play, 0);
			play.Click(Page(0) + "/Buy");
			play.Until(() => play.Text(Toast) == "Not enough Gold.");
			Open(play, 1);
			Assert.Equal("300", play.Text(Page(1) + "/Double/Exp"));
			play.Click(Page(1) + "/Double");
			play.Until(() => play.Text(Play.MsgBox + "/Msg") == "Team EXP:150");
			play.Click(Play.MsgBox + "/Buttons/Ok");
			play.Player.Frames(5);
			System.Console.WriteLine("DUMP\n" + play.Player.Dump() + string.Join("\n", EngineHost.Errors));
			lock (play.Server.State) {
				var account = play.Server.FindAccount("10000001");
				Assert.Single(account["recommendations"].AsArray());
				Assert.Equal(90, (int)account["player"]["StoreCoin"]);
			}
			Assert.Empty(EngineHost.Errors);
		}
	}
}
