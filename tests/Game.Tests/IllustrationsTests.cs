/*
 * Opens the card book through BagTests.Open, switches rank tabs and claims a point reward. Reward
 * rows are named by their point value: 50 was claimed before, 100 can be claimed and 300 stays
 * disabled. After the claim the stored list holds 50 and 100, and the book's Reward remind dot is
 * gone.
 */
using StandIn;
using UnityEngine;
using Xunit;
using static BagTests;

public class IllustrationsTests {
	const string Book = "UI Root/IllustrationsView(Clone)/", Rewards = "UI Root/IllustrationsRewardView(Clone)/List/Grid/";

	[Fact]
	public void ShowsTheCardsOfARankAndClaimsAReachedPointRewardOnce() {
		using (var play = Open("Illustrations", Book + "Reward")) {
			play.Until(() => !string.IsNullOrEmpty(play.Text(Book + "Point")));
			play.Click(Book + "Theme/Tabs/3");
			play.Until(Book + "Content/Grid/1023014");
			// On the same rank tab, 1013001 gets the frame_card_3 sprite while 1023014 gets
			// frame_card_0.
			Assert.Equal("frame_card_3", play.Player.Get<UISprite>(Book + "Content/Grid/1013001/Frame").spriteName);
			Assert.Equal("frame_card_0", play.Player.Get<UISprite>(Book + "Content/Grid/1023014/Frame").spriteName);
			play.Click(Book + "Theme/Tabs/5");
			play.Until(Book + "Content/Grid/1015003/Black");
			Assert.NotNull(play.Player.Find(Book + "Reward/Remind"));

			play.Click(Book + "Reward");
			play.Until(Rewards + "300/Get");
			Assert.Equal("[808080]Claimed[-]", play.Text(Rewards + "50/Get/Label"));
			Assert.Equal(Rewards + "300/Get is disabled", play.Player.Click(Rewards + "300/Get"));
			play.Click(Rewards + "100/Get");
			play.Until(Reward + "/Close");
			Assert.Equal("[808080]Claimed[-]", play.Text(Rewards + "100/Get/Label"));
			play.Click(Reward + "/Close");
			play.Back();
			play.Until(Book + "Reward");
			Assert.Null(play.Player.Find(Book + "Reward/Remind"));
			lock (play.Server.State)
				Assert.Equal("[50,100]", play.Server.FindAccount("10000001")["player"]["CardBookReward"].ToJsonString());
			Assert.Empty(EngineHost.Errors);
		}
	}
}
