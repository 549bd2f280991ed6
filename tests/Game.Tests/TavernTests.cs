/*
 * Checks the tavern's recruiting against the server's account data: buying with gold, restocking
 * with a ticket, and the prompts shown when gold or gems run short. Open loads the tavern and
 * waits for its data, and Recruit and Cards read what a test compares before and after a click.
 */
using UnityEngine;
using Xunit;

public class TavernTests {
	const string Tavern = "UI Root/TavernPanel(Clone)";

	static Play Open() {
		var play = TownTests.Open("Tavern");
		// The 800 price on slot 1 appears only after the tavern data has loaded, so tests start
		// from a filled panel.
		play.Until(() => play.Text(Tavern + "/Chars/1/Price/Label") == "800");
		return play;
	}

	static string Recruit(Play play, int slot) {
		// Gives null when the slot's texture has no image, rather than throwing.
		return play.Player.Get<UITexture>(Tavern + "/Chars/" + slot + "/Sprite").mainTexture?.name;
	}

	static int Cards(Play play) {
		lock (play.Server.State) return play.Server.FindAccount("10000001")["cards"].AsObject().Count;
	}

	[Fact]
	public void RecruitsWithGoldAndRestocksWithATicket() {
		using (var play = Open()) {
			// The card count is taken first so the recruit can be checked as exactly one new card.
			int cards = Cards(play);
			Assert.Equal("Tobin", Recruit(play, 1));
			Assert.Equal("Tavern Ticket: 5", play.Text(Tavern + "/ResetItem"));
			Assert.NotEmpty(play.Text(Tavern + "/Npc/Label"));
			play.Click(Tavern + "/Chars/1/Price");
			play.Until(() => play.Text(Tavern + "/Chars/1/Price/Label") == "Recruited");
			Assert.Equal("Purchase complete.", play.Text(TownTests.Toast));
			Assert.Equal(cards + 1, Cards(play));
			// 14200 is the gold balance the server stores once the 800 price has been paid.
			lock (play.Server.State) Assert.Equal("14200", TownTests.Player(play)["GameCoin"].ToJsonString());
			play.Click(Tavern + "/Tabs/Mage");
			Assert.Equal("Orin", Recruit(play, 1));
			play.Click(Tavern + "/Chars/1/Price");
			// The mage recruit is priced in Pirate Coins, which the account cannot pay.
			Assert.Equal("Not enough Pirate Coins.", play.Text(TownTests.Toast));
			play.Click(Tavern + "/Reset");
			// A restock uses one ticket, so the label drops from 5 to 4 and the first recruit
			// changes.
			play.Until(() => play.Text(Tavern + "/ResetItem") == "Tavern Ticket: 4");
			Assert.Equal("Nerine", Recruit(play, 1));
			Assert.Equal(4, TownTests.Items(play, 10503001));
			Assert.Empty(EngineHost.Errors);
		}
	}

	[Fact]
	public void ShortOfGoldOrGemsOffersToGetMore() {
		using (var play = Open()) {
			int cards = Cards(play);
			play.Click(Tavern + "/Tabs/Thief");
			play.Click(Tavern + "/Chars/1/Price");
			play.Until(() => play.Text(Play.MsgBox + "/Msg") == "Not enough gold. Get more?");
			play.Click(Play.MsgBox + "/Buttons/Cancel");
			play.Click(Tavern + "/Tabs/Warrior");
			play.Click(Tavern + "/Chars/2/Price");
			play.Until(() => play.Text(Play.MsgBox + "/Msg") == "Not enough gems. Go to the top-up page?");
			// Neither failed purchase adds a card.
			Assert.Equal(cards, Cards(play));
		}
	}
}
