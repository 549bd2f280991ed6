/*
 * Gives a liked gift to the card in the second upper slot, then checks the toast, the gift list,
 * the friendship label, and the card and bag on the server. Formation and Info are TeamTests
 * members brought in by the static using.
 */
using UnityEngine;
using Xunit;
using static TeamTests;

public class GiftTests {
	const string Gifts = "UI Root/GiftList(Clone)/List/Grid/";

	[Fact]
	public void GiftRaisesFriendshipAndUsesUpTheGift() {
		using (var play = Formation(0)) {
			// Gift stays disabled until a card is selected.
			Assert.Equal(Info + "/Gift is disabled", play.Player.Click(Info + "/Gift"));
			play.Click(Info + "/Upper/Grid/1");
			play.Click(Info + "/Gift");
			play.Until(Gifts + "1/Give");
			Assert.Equal(("Seashell Necklace", "Liked", "1"), (play.Text(Gifts + "0/Name"), play.Text(Gifts + "0/Kind"), play.Text(Gifts + "0/Num")));
			Assert.Equal(("Rum Cake", "Normal", "3"), (play.Text(Gifts + "1/Name"), play.Text(Gifts + "1/Kind"), play.Text(Gifts + "1/Num")));
			BagTests.Tap(play, Gifts + "0/Give");
			BagTests.Toasted(play, "Friendship +20 (now 140).");
			// The necklace row had a count of 1, so giving it removes the row, and item 4 leaves
			// the bag.
			play.Until(() => play.Player.Find(Gifts + "0") == null);
			play.Until(() => play.Player.Get<BoxCollider>(Play.Main + "/BackTitle/Back").enabled);
			play.Click(Play.Main + "/BackTitle/Back");
			play.Until(() => play.Text(Info + "/Friendship/Label") == "140");
			lock (play.Server.State) {
				Assert.Equal(140, (int)Cards(play)["2"]["FriendshipPoint"]);
				Assert.False(BagTests.Items(play).ContainsKey("4"));
			}
			Assert.Empty(EngineHost.Errors);
		}
	}
}
