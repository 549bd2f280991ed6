/*
 * Drives the bag screens reached from the team menu, from login to server-side result. Open logs
 * in, optionally after editing the seeded player's JSON, and brings up a screen. The tests then
 * wait on the UI before each tap or assertion, and compare what the rows and popups show with the
 * account's items on the server. Every test ends by asserting that no engine errors were logged.
 */
using System.Linq;
using System.Text.Json.Nodes;
using StandIn;
using UnityEngine;
using Xunit;

public class BagTests {
	/// <summary>
	/// Rows is a prefix to which a row's name is appended, and that name is the item's key in the
	/// account's items object, so Rows + "10/Num" shows the count stored at Items["10"]["Num"].
	/// </summary>
	public const string Bag = "UI Root/BagCommonView(Clone)", Rows = Bag + "/List/Grid/", Reward = "UI Root/RewardHintUI(Clone)", Toast = "UI Root/CentralMsg(Clone)/Msg/Label";

	/// <summary>Logs in (after seed changes the seeded player) and opens a screen of the team menu (button under UI Root/TeamMenu(Clone)) once it has slid in.</summary>
	public static Play Open(string button, string screen, System.Action<JsonNode> seed = null) {
		var play = new Play();
		// The seed edits the account JSON before login so that the client loads the changed
		// player; like the tests' server reads, it runs under the State lock.
		if (seed != null)
			lock (play.Server.State) seed(play.Server.FindAccount("10000001")["player"]);
		play.LoginToMain();
		play.ClosePopups();
		play.Click(Play.Main + "/Tabs/Team");
		play.Player.Frames(30);
		play.Click("UI Root/TeamMenu(Clone)/" + button);
		play.Until(screen);
		// As in Tap, the new screen gets one frame to wire its buttons before the caller clicks
		// anything.
		play.Player.Frames(1);
		return play;
	}

	/// <summary>Waits for a new row or screen, gives it the frame its Start wires its buttons in, and taps it.</summary>
	public static void Tap(Play play, string path) {
		play.Until(path);
		play.Player.Frames(1);
		play.Click(path);
	}

	public static void Toasted(Play play, string msg) {
		// Polls until the toast label shows exactly msg, so a toast with other text keeps it
		// waiting.
		play.Until(() => play.Text(Toast) == msg);
	}

	public static JsonObject Items(Play play) {
		// Reads the seeded account's items object; callers hold the State lock while they read it.
		return play.Server.FindAccount("10000001")["items"].AsObject();
	}

	[Fact]
	public void EquipmentBagListsRefusesALevelUpPastThePlayerAndForgesShards() {
		// Waiting for row 6's Btn1 means the list is built before the first assertion.
		using (var play = Open("Equipment", Rows + "6/Btn1")) {
			Assert.Equal("Equipped by Rowan", play.Text(Rows + "5/State"));
			Assert.Equal("12", play.Text(Rows + "6/Level"));
			// Row 8 has no level-up button at all.
			Assert.Null(play.Player.Find(Rows + "8/Btn1"));
			// Row 6 is at level 12, and this tap is expected to be refused with a toast and no
			// EquipLvUp screen.
			play.Click(Rows + "6/Btn1");
			Toasted(play, "Equipment level cannot exceed your player level.");
			Assert.Null(play.Player.Find("UI Root/EquipLvUp(Clone)"));

			play.Click(Bag + "/Tabs/Material");
			play.Until(Rows + "10/Combine");
			// Green 6/5 is six shards held against five needed, so combining leaves 6 − 5 = 1 in
			// stack 10, as asserted below.
			Assert.Equal("[00ff00]6/5[-]", play.Text(Rows + "10/Num"));
			Tap(play, Rows + "10/Combine");
			play.Until(Reward + "/Close");
			Assert.Equal("[ffffff]Cutlass[-]", play.Text(Reward + "/List/Grid/0/Name"));
			lock (play.Server.State) {
				Assert.Equal(1, (int)Items(play)["10"]["Num"]);
				Assert.Equal(3, Items(play).Count(i => (int)i.Value["ID"] == 10101001));
			}
			play.Click(Reward + "/Close");
			play.Click(Bag + "/Tabs/Sell");
			// Rows 7 and 8 are sold together; afterwards item 7 must be gone from the client's
			// DataStore as well.
			Tap(play, Rows + "7/Check");
			play.Click(Rows + "8/Check");
			play.Click(Bag + "/Sell/Ok");
			play.Until(Reward + "/Close");
			Assert.Equal("[ffffff]Whetstone[-]", play.Text(Reward + "/List/Grid/0/Name"));
			Assert.Equal("20/150", play.Text(Bag + "/Count"));
			Assert.Null(DataStore.player.GetItemInfo(7));
			Assert.Empty(EngineHost.Errors);
		}
	}

	[Fact]
	public void PropsBagUsesARumOpensNoChestWithoutItsKeyAndSellsPartOfAStack() {
		using (var play = Open("Bag", Rows + "3/Use")) {
			// Row 14 is the chest, and with no Iron Key it only toasts; row 3's rum then changes
			// the header SP and drops its own count to 1.
			play.Click(Rows + "14/Use");
			Toasted(play, "You need Iron Key.");
			play.Click(Rows + "3/Use");
			play.Until(() => play.Text(Play.Main + "/Header/SP/Label") == "94/64" && play.Text(Rows + "3/Num") == "1");

			play.Click(Bag + "/Tabs/Sell");
			Tap(play, Rows + "2/Check");
			// Checking a stackable row opens SelectAmount; the test expects Input to return null
			// when it accepts the typed 4.
			Assert.Null(play.Player.Input(Bag + "/Sell/SelectAmount(Clone)/Amount", "4"));
			play.Click(Bag + "/Sell/SelectAmount(Clone)/Ok");
			// Four from stack 2 for 40 gold is 10 each: the header goes from 15000 to 15040 and
			// the stack from 10 to the 6 asserted below.
			Assert.Equal("Sale total: 40 gold", play.Text(Bag + "/Sell/Price"));
			play.Click(Bag + "/Sell/Ok");
			play.Until(() => play.Text(Play.Main + "/Header/GameCoin") == "15040");
			lock (play.Server.State) {
				Assert.Equal(6, (int)Items(play)["2"]["Num"]);
				Assert.Equal(1, (int)Items(play)["14"]["Num"]);
				// The rum's use is also expected on the server, as AP RecoverTimes of 2.
				Assert.Equal(2, (int)play.Server.FindAccount("10000001")["player"]["RecoverTimes"]["AP"]["Times"]);
			}
			Assert.Empty(EngineHost.Errors);
		}
	}

	[Fact]
	public void RewardHintShowsThePropsFragmentsEquipmentAndCardsOfAPouch() {
		using (var play = Open("Bag", Rows + "13/Use")) {
			play.Click(Rows + "13/Use");
			// Waiting for grid entry 3 ensures that all four rewards are built before any is read.
			play.Until(Reward + "/List/Grid/3");
			// Props and fragments show a count, while equipment and cards show an empty Num; the
			// card's name is the only one with the blue colour code.
			string[] names = { "Stamina Rum", "[ffffff]Cutlass Shard[-]", "[ffffff]Leather Vest[-]", "[3c96ff]Deckhand Tobin[-]" }, nums = { "2", "1", "", "" };
			for (int i = 0; i < 4; i++) {
				Assert.Equal(names[i], play.Text(Reward + "/List/Grid/" + i + "/Name"));
				Assert.Equal(nums[i], play.Text(Reward + "/List/Grid/" + i + "/Num"));
			}
			Assert.Equal("frame_card_3", play.Player.Get<UISprite>(Reward + "/List/Grid/3/Frame").spriteName);
			play.Click(Reward + "/Close");
			Assert.Null(play.Player.Find(Reward));
			lock (play.Server.State) {
				Assert.Equal(2, Items(play).Count(i => (int)i.Value["ID"] == 10102001));
				Assert.Equal(2, play.Server.FindAccount("10000001")["cards"].AsObject().Count(c => (int)c.Value["ID"] == 1013001));
			}
			Assert.Empty(EngineHost.Errors);
		}
	}

	[Fact]
	public void ItemHintShowsAnEquipmentAndLinksOnlyToReachableStages() {
		// Sources are named by their index in the hint's Source grid.
		const string Hint = "UI Root/ItemHintView(Clone)", Sources = Hint + "/Source/Grid/";
		using (var play = Open("Equipment", Rows + "5/Icon")) {
			play.Click(Rows + "5/Icon");
			play.Until(() => play.Text(Hint + "/Name") == "[ffffff]Cutlass[-]");
			Assert.Equal("Equipment Details", play.Text(Hint + "/Title"));
			Assert.Equal("9/20", play.Text(Hint + "/Equip/LimitLv"));
			Assert.Equal("A sailor's curved blade.", play.Text(Hint + "/Text/Label"));
			play.Click(Hint + "/Tabs/Friendship");
			Assert.Equal("Strength grows with a trusted blade.", play.Text(Hint + "/Text/Label"));
			play.Click(Hint + "/Tabs/Collect");
			// A red colour code marks a stage the player can't reach, and its Go button is
			// disabled; Player.Click then reports "<path> is disabled" instead of pressing it.
			Assert.Equal("Reef Passage Coral Maze", play.Text(Sources + "1/Name"));
			Assert.Equal("[ff0000]Kraken Night Kraken's Lair[-]", play.Text(Sources + "2/Name"));
			Assert.Equal(Sources + "2/Go is disabled", play.Player.Click(Sources + "2/Go"));
			// Go on a reachable source opens that stage's detail panel and closes the hint.
			play.Click(Sources + "0/Go");
			play.Until(() => play.Text("UI Root/QuestStageDetailPanel(Clone)/Name") == "Smugglers' Cove");
			Assert.Null(play.Player.Find(Hint));
			Assert.Empty(EngineHost.Errors);
		}
	}

	[Fact]
	public void ItemHintLocksTheStoryStagesPastTheNextOne() {
		const string Hint = "UI Root/ItemHintView(Clone)", Sources = Hint + "/Source/Grid/";
		// With LastClearTagIdx and LastClearTagNum zeroed, source 1 (reachable in the test above)
		// is locked, and so is source 0.
		using (var play = Open("Equipment", Rows + "5/Icon", p => { p["LastClearTagIdx"] = 0; p["LastClearTagNum"] = 0; })) {
			play.Click(Rows + "5/Icon");
			play.Until(() => play.Text(Hint + "/Name") == "[ffffff]Cutlass[-]");
			play.Click(Hint + "/Tabs/Collect");
			play.Until(Sources + "0/Go");
			Assert.Equal("[ff0000]Harbor Waters Smugglers' Cove[-]", play.Text(Sources + "0/Name"));
			Assert.Equal(Sources + "0/Go is disabled", play.Player.Click(Sources + "0/Go"));
			Assert.Equal(Sources + "1/Go is disabled", play.Player.Click(Sources + "1/Go"));
			Assert.Empty(EngineHost.Errors);
		}
	}
}
