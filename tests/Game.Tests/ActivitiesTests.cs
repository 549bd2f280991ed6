using System.Text.Json.Nodes;
using StandIn;
using UnityEngine;
using Xunit;

public class ActivitiesTests {
	const string View = "UI Root/ActivitiesView(Clone)", Hint = "UI Root/RewardHintUI(Clone)", Toast = "UI Root/CentralMsg(Clone)/Msg/Label";

	static Play OpenEvents() {
		var play = new Play();
		play.LoginToMain();
		play.ClosePopups();
		play.Click(Play.Main + "/Tabs/Activity");
		play.Until(Page(0) + "/Title");
		return play;
	}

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
			foreach (var (page, row) in new[] { (9, "3"), (7, "1"), (4, "100"), (3, "30"), (1, "2") }) {
				Open(play, page);
				string btn = Page(page) + "/Scroll/Grid/" + row + "/Btn";
				play.Click(btn);
				play.Until(Hint + "/Close");
				play.Click(Hint + "/Close");
				Assert.Equal(btn + " is disabled", play.Player.Click(btn));
				Assert.Null(play.Player.Find(View + "/Upper/Grid/" + page + "/Remind"));
			}
			Assert.Equal("Exchanges left: 1/2", play.Text(Page(3) + "/Scroll/Grid/30/NumInfo"));
			Open(play, 9);
			Assert.Equal("[808080]Claimed[-]", play.Text(Page(9) + "/Scroll/Grid/3/Btn/Label"));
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
}
