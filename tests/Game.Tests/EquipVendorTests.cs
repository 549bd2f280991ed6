/*
 * Buys from the town's equipment vendor and restocks it. The vendor's goods are identified by icon
 * texture, with prices and gold checked on screen and on the server.
 */
using UnityEngine;
using Xunit;

public class EquipVendorTests {
	const string Smith = "UI Root/EquipVendorPanel(Clone)/Items/";

	static string Goods(Play play, int slot) {
		return play.Player.Get<UITexture>(Smith + slot + "/Icon")?.mainTexture?.name;
	}

	[Fact]
	public void BuysWithGoldAndRestocksWithATicket() {
		using (var play = TownTests.Open("Vendor")) {
			play.Until(() => Goods(play, 1) == "E_Cutlass");
			Assert.Equal("600", play.Text(Smith + "1/Price/Label"));
			int cutlasses = TownTests.Items(play, 10101001);
			Assert.Equal("T_COIN", play.Player.Get<UISprite>(Smith + "1/Price/Currency").spriteName);
			// Buying the 600 cutlass leaves 15000 − 600 = 14400 and adds one item with ID
			// 10101001.
			play.Click(Smith + "1/Price");
			play.Until(() => play.Text(Smith + "1/Price/Label") == "Sold");
			Assert.Equal("Purchase complete.", play.Text(TownTests.Toast));
			Assert.Equal(cutlasses + 1, TownTests.Items(play, 10101001));
			lock (play.Server.State) Assert.Equal("14400", TownTests.Player(play)["GameCoin"].ToJsonString());
			play.Click(Smith + "2/Price");
			// Slot 2 is priced in Pirate Coins, which the player lacks.
			Assert.Equal("Not enough Pirate Coins.", play.Text(TownTests.Toast));
			// Reset spends a Tavern Ticket, leaving 4, and restocks slot 1 with a vest at 400.
			play.Click("UI Root/EquipVendorPanel(Clone)/Reset");
			play.Until(() => play.Text("UI Root/EquipVendorPanel(Clone)/ResetItem") == "Tavern Ticket: 4");
			Assert.Equal("E_Vest", Goods(play, 1));
			Assert.Equal("400", play.Text(Smith + "1/Price/Label"));
			Assert.Empty(EngineHost.Errors);
		}
	}
}
