/*
 * Runs the partner bag: it recruits a card from fragments and then sells cards by rank. After each
 * step it checks the card count on screen and the account's cards, items and gold.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static BagTests;

public class CardBagTests {
	[Fact]
	public void CardBagRecruitsFromFragmentsAndSellsTheLowRankCards() {
		using (var play = Open("Partner", Rows + "13/Btn1")) {
			Assert.Equal("8/100", play.Text(Bag + "/Count"));
			Tap(play, Bag + "/Tabs/Material");
			play.Until(Rows + "23/Combine");
			// Red 3/10 is short of the ten needed, so Combine is disabled; green 12/10 combines
			// and leaves 12 − 10 = 2.
			Assert.Equal("[ff0000]3/10[-]", play.Text(Rows + "23/Num"));
			Assert.Equal(Rows + "23/Combine is disabled", play.Player.Click(Rows + "23/Combine"));
			Assert.Equal("[00ff00]12/10[-]", play.Text(Rows + "22/Num"));
			Tap(play, Rows + "22/Combine");
			play.Until(() => play.Text(Reward + "/List/Grid/0/Name") == "[3c96ff]Brawler Kai[-]");
			play.Click(Reward + "/Close");
			// The recruit takes the card count from 8 to 9.
			Assert.Equal("9/100", play.Text(Bag + "/Count"));
			Tap(play, Bag + "/Tabs/Sell");
			play.Until(Rows + "4/Check");
			// SelectRank checks two cards, and selling them pays 700, so gold goes from 15000 to
			// 15700 and cards 13 and 14 leave the account.
			play.Click(Bag + "/Sell/SelectRank");
			Assert.Equal("Selected: 2", play.Text(Bag + "/Sell/Selected"));
			play.Click(Bag + "/Sell/Ok");
			play.Until(() => play.Text(Reward + "/List/Grid/0/Num") == "700");
			Assert.Equal("Gold", play.Text(Reward + "/List/Grid/0/Name"));
			play.Until(() => play.Player.Find(Rows + "13") == null);
			lock (play.Server.State) {
				var cards = TeamTests.Cards(play);
				Assert.Equal("15700", play.Server.FindAccount("10000001")["player"]["GameCoin"].ToJsonString());
				Assert.False(cards.ContainsKey("13") || cards.ContainsKey("14"));
				Assert.Contains(cards, c => (int)c.Value["ID"] == 1023014);
				Assert.Equal(2, (int)Items(play)["22"]["Num"]);
			}
			Assert.Empty(EngineHost.Errors);
		}
	}
}
