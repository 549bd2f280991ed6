/*
 * Exercises the store tabs: gacha, the item shelf and paid top-ups, along with the screens that a
 * missing coin opens. Each test logs in through OpenStore, acts by taps and drags, then reads the
 * seeded player's coins and items from the server under the State lock through Value and Items.
 * Top-ups run by handing GooglePlayIap.paid a receipt signed with HMAC-SHA256 before a pack is
 * tapped. A receipt signed with another key and an order already in paidOrders both leave the
 * coins and TotalCharge unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using StandIn;
using UnityEngine;
using Xunit;

public class StoreTests {
	const string Store = "UI Root/StoreView(Clone)", Result = "UI Root/GachaResultPanel(Clone)", Toast = "UI Root/CentralMsg(Clone)/Msg/Label";
	const string Shelf = Store + "/Store/Scroll/Grid/", Packs = Store + "/Charge/Scroll/Grid/", Events = "UI Root/ActivitiesView(Clone)/Below/Grid/";

	// Logs in and opens the store once the back title has slid out after the popups (0.5 s).
	static void OpenStore(Play play) {
		play.LoginToMain();
		play.ClosePopups();
		play.Player.Frames(30);
		play.Click(Play.Main + "/Tabs/Store");
		// The egg machine existing marks the store as built.
		play.Until(Store + "/Egg/Machine");
	}

	static JsonNode Player(Play play) {
		return play.Server.FindAccount("10000001")["player"];
	}

	/// <summary>
	/// Parses the node's JSON text, so it takes integer nodes only; a quoted string does not parse.
	/// </summary>
	static int Number(JsonNode n) {
		return int.Parse(n.ToJsonString());
	}

	static int Value(Play play, string key) {
		lock (play.Server.State) return Number(Player(play)[key]);
	}

	/// <summary>
	/// Sums Num over all item entries whose ID matches, so a count compares right however an ID is
	/// spread over entries; buying 5 tickets shows as the sum rising by 5.
	/// </summary>
	static int Items(Play play, int id) {
		lock (play.Server.State)
			return play.Server.FindAccount("10000001")["items"].AsObject().Where(i => Number(i.Value["ID"]) == id).Sum(i => Number(i.Value["Num"]));
	}

	/// <summary>
	/// False while the result panel or its Animator is absent; only layer 0 is checked.
	/// </summary>
	static bool Playing(Play play, string state) {
		var animator = play.Player.Get<Animator>(Result + "/Anim");
		return animator != null && animator.GetCurrentAnimatorStateInfo(0).IsName(state);
	}

	/// <summary>
	/// Waits for that exact message before tapping Ok.
	/// </summary>
	static void Answer(Play play, string message) {
		play.Until(() => play.Text(Play.MsgBox + "/Msg") == message);
		play.Click(Play.MsgBox + "/Buttons/Ok");
	}

	// A receipt as the billing service signs it, with the server's key unless another is given.
	static Dictionary<string, string> Receipt(Play play, string order, string product, string key = null) {
		// The signature covers this exact concatenated string under the key's UTF-8 bytes; the
		// default key is read from State["billingKey"] under the lock.
		string data = "{\"orderId\":\"" + order + "\",\"productId\":\"" + product + "\"}";
		lock (play.Server.State) key = key ?? (string)play.Server.State["billingKey"];
		var sign = HMACSHA256.HashData(Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(data));
		// signature is the Base64 of the 32-byte HMAC over signedData.
		return new Dictionary<string, string> { { "signedData", data }, { "signature", Convert.ToBase64String(sign) } };
	}

	[Fact]
	public void GachaDrawsACardAndShowsIt() {
		using (var play = new Play()) {
			OpenStore(play);
			Assert.NotNull(play.Player.Find(Store + "/Tabs/Egg/Num"));
			// Own 120 gems against 100 per draw: the ten-draw asks to top up and lands on the
			// charge packs.
			play.Click(Store + "/Egg/Machine");
			Assert.Equal("120", play.Text(Store + "/Egg/Sub/Own"));
			Assert.Equal("100", play.Text(Store + "/Egg/Sub/Draw1/Cost"));
			Assert.Equal("A rare character guaranteed within 7 recruits", play.Text(Store + "/Egg/Sub/Info1"));
			Assert.Equal("Next rare chance: 10%", play.Text(Store + "/Egg/Sub/Info2"));
			play.Click(Store + "/Egg/Sub/Draw10");
			Answer(play, "Not enough gems. Go to the top-up page?");
			play.Until(Packs + "02");
			play.Click(Store + "/Tabs/Egg");
			play.Click(Store + "/Egg/Machine");
			// The single draw plays the opening animation; a 300 drag on the cup moves it on to
			// ED_Loop2, which shows the drawn card.
			play.Click(Store + "/Egg/Sub/Draw1");
			play.Until(() => Playing(play, "Lottery_A_OP"));
			Assert.Null(play.Player.Drag(Result + "/Cup", 300, 0));
			play.Until(() => Playing(play, "ED_Loop2"));
			Assert.Equal("Kai", play.Player.Get<UITexture>(Result + "/Anim/Card").mainTexture.name);
			play.Click(Result + "/Touch");
			play.Until("UI Root/GachaResultMsg(Clone)/Scroll/Grid/0");
			Assert.Equal("Kai", play.Player.Get<UITexture>("UI Root/GachaResultMsg(Clone)/Scroll/Grid/0/Icon").mainTexture.name);
			play.Click("UI Root/GachaResultMsg(Clone)/Close");
			play.Until(() => play.Player.Find("UI Root/GachaResultMsg(Clone)") == null);
			// After the result StoreCoin is 120 - 100 = 20, DrawTimes goes 3 to 4, the Egg badge
			// is gone, and the newest card on the server has the drawn ID.
			Assert.Equal("20", play.Text(Play.Main + "/Header/StoreCoin"));
			Assert.Null(play.Player.Find(Store + "/Tabs/Egg/Num"));
			Assert.Equal(20, Value(play, "StoreCoin"));
			Assert.Equal(4, Value(play, "DrawTimes"));
			lock (play.Server.State)
				Assert.Equal(1023014, Number(play.Server.FindAccount("10000001")["cards"].AsObject().Last().Value["ID"]));
			Assert.Empty(EngineHost.Errors);
		}
	}

	[Fact]
	public void GachaRefusesAFullCardBag() {
		using (var play = new Play()) {
			// A bag limit of 1 in server_config, so the draw is refused.
			lock (play.Server.State) play.Server.State["server_config"]["maxCardNum"] = 1;
			OpenStore(play);
			play.Click(Store + "/Egg/Machine");
			play.Click(Store + "/Egg/Sub/Draw1");
			// The toast is read right after the tap; 30 more frames show no result panel, and gems
			// and DrawTimes keep 120 and 3.
			Assert.Equal("Your character bag is full.", play.Text(Toast));
			play.Player.Frames(30);
			Assert.Null(play.Player.Find(Result));
			Assert.Equal(120, Value(play, "StoreCoin"));
			Assert.Equal(3, Value(play, "DrawTimes"));
			Assert.Empty(EngineHost.Errors);
		}
	}

	[Fact]
	public void ShopSellsTheShelf() {
		using (var play = new Play()) {
			OpenStore(play);
			// Counts taken before buying, for deltas.
			int rum = Items(play, 10301007), tickets = Items(play, 10503001);
			play.Click(Store + "/Tabs/Store");
			Assert.Equal(6, play.Player.Get<UIGrid>(Shelf).transform.childCount);
			Assert.Equal("Stamina Rum", play.Text(Shelf + "5/Name"));
			// Slot 4 shows a struck-through 60, a price of 40 and one left.
			Assert.Equal("[s]60[/s]", play.Text(Shelf + "4/Price"));
			Assert.Equal("40", play.Text(Shelf + "4/Discount"));
			Assert.Equal("Left: 1", play.Text(Shelf + "4/Left"));
			// Slot 0 needs a higher VIP level and toasts at once.
			play.Click(Shelf + "0/Buy");
			Assert.Equal("Your VIP level is too low.", play.Text(Toast));
			// Slot 5 costs gold, 15000 to 14500; slot 4 then takes StoreCoin from 120 to 80 and
			// its Buy is disabled at Left: 0.
			play.Click(Shelf + "5/Buy");
			play.Until(() => play.Text(Play.Main + "/Header/GameCoin") == "14500");
			Assert.Equal("Purchase complete.", play.Text(Toast));
			play.Click(Shelf + "4/Buy");
			play.Until(() => play.Text(Shelf + "4/Left") == "Left: 0");
			Assert.Equal(Shelf + "4/Buy is disabled", play.Player.Click(Shelf + "4/Buy"));
			Assert.Equal(80, Value(play, "StoreCoin"));
			Assert.Equal(14500, Value(play, "GameCoin"));
			Assert.Equal(rum + 1, Items(play, 10301007));
			Assert.Equal(tickets + 5, Items(play, 10503001));
			Assert.Empty(EngineHost.Errors);
		}
	}

	[Fact]
	public void ShopSendsEachShortCoinToItsSource() {
		using (var play = new Play()) {
			OpenStore(play);
			play.Click(Store + "/Tabs/Store");
			// Slot 3 is paid in pirate coins: one buy leaves 100, too few for a second.
			play.Click(Shelf + "3/Buy");
			play.Until(() => play.Text(Play.Main + "/Header/PirateCoin") == "100");
			play.Click(Shelf + "3/Buy");
			Assert.Equal("Not enough Pirate Coins.", play.Text(Toast));
			// Slot 1 short of gems leads to the charge packs; slot 2 short of gold leads to the
			// activities view.
			play.Click(Shelf + "1/Buy");
			Answer(play, "Not enough gems. Go to the top-up page?");
			play.Until(Packs + "02");
			play.Click(Store + "/Tabs/Store");
			play.Click(Shelf + "2/Buy");
			Answer(play, "Not enough gold. Get more?");
			string exchange = null;
			// Scans up to 20 activity pages for the one titled Gold Exchange and keeps its path in
			// exchange; until one is found Until keeps polling.
			play.Until(() => (exchange = Enumerable.Range(0, 20).Select(i => Events + i + "/" + i).FirstOrDefault(p => play.Text(p + "/Title") == "Gold Exchange")) != null);
			play.Click(exchange + "/Charge");
			play.Until(Packs + "02");
			// Only the pirate-coin buy went through, so gems and gold keep 120 and 15000.
			Assert.Equal(100, Value(play, "PirateCoin"));
			Assert.Equal(120, Value(play, "StoreCoin"));
			Assert.Equal(15000, Value(play, "GameCoin"));
			Assert.Empty(EngineHost.Errors);
		}
	}

	[Fact]
	public void ChargeCreditsAPaidTopUp() {
		using (var play = new Play()) {
			OpenStore(play);
			int rum = Items(play, 10301007);
			play.Click(Store + "/Tabs/Charge");
			play.Until(Packs + "02");
			Assert.Equal("gem_700", play.Text(Packs + "02/Title"));
			Assert.Equal("First top-up bonus", play.Text(Packs + "02/Info"));
			Assert.Equal("600", play.Text(Packs + "02/Bonus"));
			// The VIP line before a top-up; the VIP panel lists VIP5 at index 4.
			Assert.Equal("Top up    10 more to reach VIP 1", play.Text(Store + "/Charge/VIP/Info"));
			play.Click(Store + "/Charge/VIP/Btn");
			Assert.Equal("VIP5", play.Text(Store + "/Charge/VIPSub/Grid/4/Lv"));
			play.Click(Store + "/Charge/VIPSub/Close");
			// Pack 00 asks to compare with the largest pack; choosing Buy this one with no receipt
			// handed over ends cancelled.
			play.Click(Packs + "00");
			play.Until(() => play.Text(Play.MsgBox + "/Buttons/Ok/Label") == "Buy this one");
			Answer(play, "The largest pack gives 1200 coins, this one 120. Buy this one anyway?");
			Answer(play, "The purchase was cancelled.");
			// The receipt is handed over before the tap, and the purchase that follows completes
			// with it.
			GooglePlayIap.paid(Receipt(play, "GPA.1001", "gem_700"));
			play.Click(Packs + "02");
			Answer(play, "Purchase complete.");
			// Credited: StoreCoin 1320, TotalCharge 300 and one more rum; the 600 first top-up
			// bonus gives way to a plain bonus of 100 and the First badge goes.
			Assert.Equal("1320", play.Text(Play.Main + "/Header/StoreCoin"));
			Assert.Equal("Top up   700 more to reach VIP 5", play.Text(Store + "/Charge/VIP/Info"));
			Assert.Equal("Bonus", play.Text(Packs + "02/Info"));
			Assert.Equal("100", play.Text(Packs + "02/Bonus"));
			Assert.Null(play.Player.Find(Store + "/Tabs/Charge/First"));
			Assert.Equal(1320, Value(play, "StoreCoin"));
			Assert.Equal(300, Value(play, "TotalCharge"));
			Assert.Equal(rum + 1, Items(play, 10301007));
			Assert.Empty(EngineHost.Errors);
		}
	}

	[Fact]
	public void ChargeCreditsNoForgedOrRepeatedReceipt() {
		using (var play = new Play()) {
			// GPA.0001 is in paidOrders before the test starts.
			lock (play.Server.State) play.Server.State["paidOrders"].AsArray().Add("GPA.0001");
			OpenStore(play);
			play.Click(Store + "/Tabs/Charge");
			play.Until(Packs + "02");
			// Signed with another key, so the purchase is refused as not valid.
			GooglePlayIap.paid(Receipt(play, "GPA.1002", "gem_700", "guessed-key"));
			play.Click(Packs + "02");
			Answer(play, "The purchase is not valid.");
			// The repeated order gets a thank-you but no credit: StoreCoin stays 120 and
			// TotalCharge 0.
			GooglePlayIap.paid(Receipt(play, "GPA.0001", "gem_700"));
			play.Click(Packs + "02");
			Answer(play, "Purchase complete. Thank you!");
			Assert.Equal(120, Value(play, "StoreCoin"));
			Assert.Equal(0, Value(play, "TotalCharge"));
			Assert.Empty(EngineHost.Errors);
		}
	}
}
