/*
 * Claims gift box rewards through the client and checks coins, button states, remind dots and the
 * reward progress the server stores. The login tab lists today's reward first, and only that row
 * can be claimed. The level tab's rows are checked by index against the stored list of claimed
 * levels.
 */
using StandIn;
using UnityEngine;
using Xunit;

public class GiftBoxTests {
	const string Box = "UI Root/GiftBoxView(Clone)", Rows = Box + "/Scroll/Grid/", Hint = "UI Root/RewardHintUI(Clone)", ItemHint = "UI Root/ItemHintView(Clone)";

	[Fact]
	public void ClaimsTodaysLoginRewardAndAReachedLevelRewardOnce() {
		using (var play = new Play()) {
			play.LoginToMain();
			play.ClosePopups();
			Assert.NotNull(play.Player.Find(Play.Main + "/SmallR/Present/Remind"));
			play.Click(Play.Main + "/SmallR/Present");
			play.Until(Rows + "2/Btn");
			Assert.Equal("Today", play.Text(Rows + "0/Title"));
			Assert.Equal("Tomorrow", play.Text(Rows + "1/Title"));
			Assert.Equal("Gold", play.Text(Rows + "0/ICON_1/Name"));
			Assert.Null(play.Player.Find(Rows + "0/ICON_2"));
			BagTests.Tap(play, Rows + "0/ICON_1");
			play.Until(() => play.Text(ItemHint + "/Name") == "[ffffff]Gold[-]");
			play.Click(ItemHint + "/Close");
			play.Until(() => play.Player.Find(ItemHint) == null);
			// Player.Click returns a message instead of null when the button is disabled, so
			// tomorrow's reward cannot be claimed early.
			Assert.Equal(Rows + "1/Btn is disabled", play.Player.Click(Rows + "1/Btn"));
			play.Click(Rows + "0/Btn");
			play.Until(Hint + "/Close");
			// Gold goes from the account's 15000 to 15500 with today's reward.
			Assert.Equal("15500", play.Text(Play.Main + "/Header/GameCoin"));
			Assert.Equal("[808080]Claimed[-]", play.Text(Rows + "0/Btn/Label"));
			Assert.Null(play.Player.Find(Box + "/Tabs/Login/Remind"));
			play.Click(Hint + "/Close");

			play.Click(Box + "/Tabs/Level");
			play.Until(() => play.Text(Rows + "0/Title") == "Level 5 Reward" && play.Player.Find(Rows + "2/Btn") != null);
			// Row 0, the level 5 reward, was claimed earlier. The stored list [5,10] after this
			// claim shows that row 1 is the level 10 reward, and row 2 stays disabled.
			Assert.Equal(Rows + "0/Btn is disabled", play.Player.Click(Rows + "0/Btn"));
			Assert.Equal(Rows + "2/Btn is disabled", play.Player.Click(Rows + "2/Btn"));
			play.Click(Rows + "1/Btn");
			play.Until(Hint + "/Close");
			Assert.Equal("140", play.Text(Play.Main + "/Header/StoreCoin"));
			Assert.Null(play.Player.Find(Box + "/Tabs/Level/Remind"));
			lock (play.Server.State) {
				var player = play.Server.FindAccount("10000001")["player"];
				Assert.Equal(1, (int)player["DailyReward"]["Day"]);
				Assert.Equal("[5,10]", player["LevelReward"].ToJsonString());
			}
			play.Click(Hint + "/Close");
			play.Back();
			play.Until(Play.Home);
			Assert.Null(play.Player.Find(Play.Main + "/SmallR/Present/Remind"));
			Assert.Empty(EngineHost.Errors);
		}
	}
}
