/*
 * Plays the tutorial chapters end to end, once as a new player and once as a player further along.
 * After the steps it taps the controls the tutorial points at and checks the dialog text and the
 * newbie chapter stored on the server. Small helpers wait for a control and tap it, walk the map
 * by dragging the touch area, tap through story panels and fight battles on auto. Harbor chains
 * these helpers through a stage, and BackHome and Gift begin the chapters that start when Home is
 * shown again. Each test clears local data and edits the server's accounts under the state lock
 * before logging in.
 */
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class NewbieTests {
	const string N = "UI Root/NewbieTeachingView(Clone)", Dialog = N + "/Dialog/Label", S = "UI Root/StoryPanel(Clone)", Role = "UI Root/CreateRoleView(Clone)";
	const string Board = "UI Root/RankingBoard(Clone)/Board";

	static JsonNode Player(Play play, string id = null) {
		// With no id it reads the last account, which in the first test is the one the login
		// created. It deep-clones the player object so the copy can be read after the lock is
		// released.
		lock (play.Server.State) return (id == null ? play.Server.Accounts.Last() : play.Server.FindAccount(id))["player"].DeepClone();
	}

	/// <summary>Taps through the story on screen until it closes.</summary>
	static void Story(Play play) {
		play.Until(S);
		play.Until(() => {
			// Taps only while the story text is non-empty, and stops once the panel is gone.
			if (play.Text(S + "/Text") != "") play.Player.Click(S);
			return play.Player.Find(S) == null;
		});
	}

	/// <summary>Taps the object once it is there and has started.</summary>
	static void Tap(Play play, string path) {
		play.Until(path);
		play.Player.Frames(1);
		// Click returns a message rather than null while a tap is refused, so the tap is retried
		// until it succeeds. The next frame lets it take effect.
		play.Until(() => play.Player.Click(path) == null);
		play.Player.Frames(1);
	}

	static void Walk(Play play, float dx, float dy) {
		// Waits until the touch area's collider is enabled, because the drag is asserted to
		// succeed; then 15 frames let the role move.
		play.Until(() => play.Player.Get<BoxCollider>("UI Root/Touch").enabled);
		Assert.Null(play.Player.Drag("UI Root/Touch", dx, dy));
		play.Player.Frames(15);
	}

	/// <summary>Sails the harbor map: the story, the finds when the stage has some, the gate, both fights, the way out.</summary>
	static void Harbor(Play play, string find) {
		play.Until(() => play.Player.Find("Field/Roles/Role0") != null && play.Player.Find("LoadingTransition/Panel/Circle") == null);
		Walk(play, 80, 0);
		Story(play);
		// Stages without finds pass null, which skips both treasure steps.
		if (find != null) {
			Tap(play, "Field/Events/Treasure1_0");
			Assert.Equal("Got " + find + " x1", play.Text("UI Root/Talk/Label"));
		}
		Walk(play, 80, 0);
		Tap(play, "UI Root/Talk");
		Walk(play, 0, 80);
		Fight(play);
		if (find != null) {
			Tap(play, "Field/Events/Treasure2_1");
			Tap(play, "UI Root/OpenTreasurePanel(Clone)/Close");
		}
		Walk(play, 0, 80);
		Fight(play);
		Walk(play, 80, 0);
	}

	/// <summary>Fights the block's battle on auto (the setting may still be on from the last one) until the map is back.</summary>
	static void Fight(Play play) {
		Assert.True(play.Player.Until(() => {
			// Auto is switched on only when the battle waits for a command and Attack is enabled.
			// The loop ends once the battle reaches its End state, and the assert fails if that
			// does not happen within the 6000 limit.
			if (play.Player.Find("Battle/States/PlayerChoose") != null && play.Player.Get<UIButton>("UI Root/BattleUI/Commands/Attack").isEnabled)
				play.Player.Click("UI Root/BattleUI/Commands/AI");
			return play.Player.Find("Battle/States/End") != null;
		}, 6000));
		// Taps the result screen until it takes the tap and the map UI is back, then waits for the
		// loading circle to go.
		play.Until(() => play.Player.Click("UI Root/BattleUI/Screen") != null && play.Player.Find("UI Root/MapPlayUI") != null);
		play.Until(() => play.Player.Find("LoadingTransition/Panel/Circle") == null);
	}

	/// <summary>Taps the tutorial's copy of the control its finger points at.</summary>
	static void Finger(Play play, string name) {
		play.Until(N + "/Finger/" + name + "(Clone)");
		play.Click(N + "/Finger/" + name + "(Clone)");
	}

	/// <summary>A chapter that starts on the next screen shown: the player leaves Home for the team menu and comes back.</summary>
	static void BackHome(Play play, string start) {
		play.Until(Play.Home);
		play.Click(Play.Main + "/Tabs/Team");
		play.Until("UI Root/TeamMenu(Clone)/Team");
		play.Click(Play.Main + "/Tabs/Home");
		play.Until(() => play.Text(Dialog) == start);
		play.Click(N);
	}

	/// <summary>The partner bag's first card (Tobin in the gift chapters) gets the chapter's gift.</summary>
	static void Gift(Play play, string start) {
		BackHome(play, start);
		Finger(play, "Team");
		Finger(play, "Partner");
		// Btn3 belongs to the first card in the partner bag. After the details dialog, Give hands
		// over the gift.
		Finger(play, "Btn3");
		play.Until(() => play.Text(Dialog) == "Go to the character details.");
		play.Click(N);
		Finger(play, "Give");
	}

	/// <summary>
	/// A new device gets a new account (newbie 1): the opening, the role (the female one), the story and the guided first
	/// battle with the tutorial crew (whose two partners won join the team), the story and the name (an empty one and one
	/// another player has are refused), the guided first recruit (the same card whatever the new account's id, here
	/// 10000008), the team (the list's fourth card takes the fourth place), the level up (the rare material asks first),
	/// the first stage (with a find and a hired ally), equipping the find and enhancing it; each chapter is finished on
	/// the server. Ships and town wait for stage 1001-5 (the next test).
	/// </summary>
	[Fact]
	public void ANewPlayerGoesFromTheOpeningThroughTheFirstStageToEnhancingEquipment() {
		using (var play = new Play()) {
			// Clears the client's stored data, so the login is that of a new device.
			PlayDataMgr.Instance.ClearDatas();
			// With a different token on the default account, this device's fast login no longer
			// reaches that account, and a new account is made.
			lock (play.Server.State) play.Server.FindAccount("10000001")["token"] = "another device";
			lock (play.Server.State) play.Server.FindAccount("10000005")["player"]["accountID"] = "10000007";
			play.FastLogin();
			play.Until(Play.Login + "/ServerView/Now");
			play.Click(Play.Login);
			play.Until(() => play.Text(Role + "/Scroll/Grid/1/Name") == "Rowena");
			// The new account is at chapter 2 while it chooses a role.
			Assert.Equal(2, (int)Player(play)["newbie"]);
			// Two frames pass before Right picks the second role, stored below as Gender 2.
			play.Player.Frames(2);
			play.Click(Role + "/Right");
			play.Click(Role + "/Ok");
			Story(play);
			Assert.Equal(3, (int)Player(play)["newbie"]);
			Assert.Equal(2, (int)Player(play)["Gender"]);
			play.Until(() => play.Player.Find("Field/Roles/Role0") != null && play.Player.Find("LoadingTransition/Panel/Circle") == null);
			// This first step on the map leads into the guided battle.
			Assert.Null(play.Player.Drag("UI Root/Touch", 80, 0));

			play.Until(() => play.Text(Dialog) == "See the five icons beside you? Those are your skill buttons.");
			play.Click(N);
			Assert.Equal("Tap this button on the right.", play.Text(Dialog));
			// Six roles in the guided battle are level 90.
			Assert.Equal(6, Object.FindObjectOfType<BattleController>().playerRoleDatas.Count(r => r != null && r.m_CardInfo.Lv == 90));
			play.Until(() => play.Player.Get<UIButton>("UI Root/BattleUI/Commands/AI").isEnabled);
			play.Click("UI Root/BattleUI/Commands/AI");
			// Taps the result screen until it takes the tap and the map's first role is back.
			play.Until(() => play.Player.Click("UI Root/BattleUI/Screen") != null && play.Player.Find("Field/Roles/Role0") != null);
			play.Until(() => play.Player.Find("LoadingTransition/Panel/Circle") == null);
			Walk(play, 80, 0);
			// The ranking board shows 90 money for the guided battle.
			play.Until(() => play.Player.Find(Board + "/Ok") != null && play.Text(Board + "/Money") == "90");
			play.Click(Board + "/Ok");
			Story(play);
			Assert.Equal(4, (int)Player(play)["newbie"]);

			Assert.Equal("What should we call you, captain?", play.Text(Dialog));
			play.Click(N + "/TakeName/Ok");
			// An empty name is refused with a toast.
			Assert.Equal("Please enter a name.", play.Text("UI Root/CentralMsg(Clone)/Msg/Label"));
			play.Player.Input(N + "/TakeName/Input", "rowan");
			play.Click(N + "/TakeName/Ok");
			play.Player.Frames(10);
			// The name rowan is also refused: the dialog stays the same and the stored name is
			// still empty.
			Assert.Equal("What should we call you, captain?", play.Text(Dialog));
			Assert.Equal("", (string)Player(play)["Name"]);
			play.Player.Input(N + "/TakeName/Input", "　Marina ");
			// The input trims the leading full-width space and the trailing space, which leaves
			// Marina.
			Assert.Equal("Marina", play.Player.Get<UIInput>(N + "/TakeName/Input").value);
			play.Click(N + "/TakeName/Ok");
			play.Until(() => play.Text(Dialog) == "Let us recruit a new companion!");
			Assert.Equal("Marina", play.Text(Play.Main + "/Header/Name"));
			Assert.Equal(5, (int)Player(play)["newbie"]);

			play.Click(N);
			Assert.Equal("Tap Shop.", play.Text(Dialog));
			Finger(play, "Store");
			Finger(play, "Machine");
			Finger(play, "Draw1");
			const string Result = "UI Root/GachaResultPanel(Clone)";
			// Waits until the result animator plays Lottery_A_OP before dragging the cup. The ?.
			// keeps the wait going while the animator is not there yet.
			play.Until(() => play.Player.Get<Animator>(Result + "/Anim")?.GetCurrentAnimatorStateInfo(0).IsName("Lottery_A_OP") == true);
			Assert.Null(play.Player.Drag(Result + "/Cup", 300, 0));
			// Taps the result until the result message appears.
			play.Until(() => play.Player.Click(Result + "/Touch") != null && play.Player.Find("UI Root/GachaResultMsg(Clone)") != null);
			Assert.Equal("A new companion! Head back home.", play.Text(Dialog));
			Finger(play, "Close");
			play.Until(() => play.Text(Dialog) == "New companions can be recruited any time in the shop.");
			play.Click(N);
			Assert.Equal("Now let us set up your team.", play.Text(Dialog));
			play.Until(Play.Home);
			Assert.Equal(6, (int)Player(play)["newbie"]);
			// The draw used up all store coins, and the account now holds 5 cards.
			Assert.Equal(0, (int)Player(play)["StoreCoin"]);
			lock (play.Server.State) Assert.Equal(5, play.Server.Accounts.Last()["cards"].AsObject().Count);

			play.Player.Frames(3);
			play.Click(N);
			Finger(play, "Team");
			// The finger points at Team twice and then at 3 twice in a row. Each Finger call waits
			// for the copy shown for that step.
			Finger(play, "Team");
			Finger(play, "3");
			Finger(play, "3");
			Finger(play, "Btn");
			play.Until(() => play.Text(Dialog) == "Pick a character from the list to swap into the team.");
			play.Click(N);
			Assert.Equal("Characters grow stronger in the training room.", play.Text(Dialog));
			play.Click(N);
			Finger(play, "LvUp");
			Finger(play, "Materials");
			Finger(play, "Check");
			play.Until(() => play.Text(Play.Main + "/BackTitle/Title") == "Select Materials");
			Finger(play, "Ok");
			Finger(play, "LevelUp");
			// Rare material is selected, so the game asks first, and Ok goes on with the level up.
			Assert.Equal("Rare characters are selected as material. Level up anyway?", play.Text(Play.MsgBox + "/Msg"));
			play.Click(Play.MsgBox + "/Buttons/Ok");
			play.Until(() => play.Text(Dialog) == "Chained materials give extra EXP. Use them well!");
			play.Click(N);
			// The stored team is compared as JSON text, so both the order and the trailing zeros
			// matter.
			lock (play.Server.State) Assert.Equal("[1,3,4,2,0,0]", play.Server.Accounts.Last()["player"]["Team"].ToJsonString());
			Assert.Equal(9, (int)Player(play)["newbie"]);
			play.Click("UI Root/CardLvUpAniView(Clone)/Ok");
			// Closing the level up view leads into a story before the quest fingers appear.
			Story(play);
			Finger(play, "Quest");
			Finger(play, "StageTag1001");
			Finger(play, "Quest1001001");
			Finger(play, "Go");
			Finger(play, "Hire");
			Finger(play, "Hire");
			Finger(play, "Go");
			// The first stage has a find, a Cutlass, at its first treasure.
			Harbor(play, "Cutlass");
			play.Until(() => play.Text("UI Root/RankingBoard(Clone)/LevelUp(Clone)/NewLv") == "2");
			Tap(play, "UI Root/RankingBoard(Clone)/LevelUp(Clone)/Ok");
			// The player reaches level 2, and the board shows 250 money for this stage.
			play.Until(() => play.Player.Find(Board + "/Ok") != null && play.Text(Board + "/Money") == "250");
			play.Click(Board + "/Ok");
			Tap(play, "UI Root/RankingBoard(Clone)/LevelUpCardListUI(Clone)/Ok");
			play.Until(() => play.Text(Dialog) == "You found equipment! It makes characters stronger.");
			Assert.Equal(10, (int)Player(play)["newbie"]);
			// Stage 1001-1 is the last one cleared, as read from the client's own player data.
			Assert.Equal((1001, 1), (DataStore.player.LastClearTagIdx, DataStore.player.LastClearTagNum));
			play.Click(N);
			Finger(play, "Team");
			Finger(play, "Team");
			Finger(play, "Equip1");
			Finger(play, "Btn1");
			// Btn3 on the list's second row is clicked directly, with no finger.
			play.Click("UI Root/EquipList(Clone)/List/Grid/1/Btn3");
			play.Until(() => play.Text(Dialog) == "Great, your character is now better equipped!");
			Assert.Equal(11, (int)Player(play)["newbie"]);
			play.Click(N);
			Assert.Equal("Equipment can be enhanced too.", play.Text(Dialog));
			play.Click(N);
			Finger(play, "Equip1");
			Finger(play, "ListBg");
			// SelfEquipment/Btn1 is also clicked with no finger.
			play.Click("UI Root/EquipList(Clone)/SelfEquipment/Btn1");
			Finger(play, "LvUp");
			play.Until(() => play.Text(Dialog) == "Enhancing spends gold and raises the equipment level.");
			play.Click(N);
			Assert.Equal("Equipment level cannot go beyond your player level.", play.Text(Dialog));
			play.Click(N);
			// Chapter 12 is where the second test starts.
			Assert.Equal(12, (int)Player(play)["newbie"]);
			Assert.Empty(EngineHost.Errors);
		}
	}

	/// <summary>
	/// A player who has cleared stage 1001-5 at chapter 12 (only the dinghy, the town chapters still to do, the captain
	/// one refine short of +8 with a spirit jar spare, Tobin near full friendship): buying, boarding and refitting a ship,
	/// the crew posts, exploring until a find leads to the tavern, the smithy, the next stage, refining and breaking
	/// through the captain, two gifts to Tobin, the second opening his friendship stage, entered at the end (newbie 99).
	/// </summary>
	[Fact]
	public void APlayerPastTheFirstStagesGoesThroughShipsTownRefiningAndGiftsToTheEnd() {
		using (var play = new Play()) {
			PlayDataMgr.Instance.ClearDatas();
			lock (play.Server.State) {
				var rowan = play.Server.FindAccount("10000001");
				// Card 1's RankValue of 7 is the one refine short of +8, card 20 is the spare for
				// it, and card 4's 970 is the friendship close to full.
				rowan["player"]["newbie"] = 12;
				rowan["player"]["ActiveShip"] = 0;
				rowan["ships"].AsObject().Remove("1");
				rowan["player"]["ignoreNewbieSteps"] = new JsonArray(14, 20, 21);
				rowan["cards"]["1"]["RankValue"] = 7;
				rowan["cards"]["20"] = new JsonObject { ["Serial"] = 20, ["ID"] = 1094001, ["Lv"] = 1, ["ExpValue"] = 0, ["RankValue"] = 0, ["FriendshipPoint"] = 0 };
				rowan["player"]["GameCoin"] = 40000;
				rowan["cards"]["4"]["FriendshipPoint"] = 970;
				// An empty SpecialStage list makes the opened friendship stage its first entry,
				// which is read at the end.
				rowan["player"]["SpecialStage"] = new JsonArray();
			}
			play.LoginToMain();
			play.Until(() => play.Text(Dialog) == "Time to get a ship of your own.");
			play.Click(N);
			Assert.Equal("Let us head to the ship.", play.Text(Dialog));
			play.Click(N);
			Finger(play, "Team");
			Finger(play, "Boat");
			Finger(play, "Buy");
			Finger(play, "Board");
			Finger(play, "Update");
			// Waits for both the dialog and the ship's experience bar at 50 of 100 after the
			// refit.
			play.Until(() => play.Text(Dialog) == "A stronger ship supports the whole crew." && play.Text("UI Root/ShipUI(Clone)/Mine/Exp/Label") == "50/100");
			play.Click(N);
			Story(play);
			play.Until(() => play.Text(Dialog) == "Crew members can take posts on the ship.");
			// Reads the default account by id, because the last account in the list need not be
			// that one.
			Assert.Equal(13, (int)Player(play, "10000001")["newbie"]);
			play.Click(N);
			Finger(play, "Team");
			Finger(play, "Finish");
			play.Until(() => play.Text(Dialog) == "Each post adds a bonus to your team.");
			play.Click(N);
			Assert.Equal("The captain's post matters most.", play.Text(Dialog));
			play.Click(N);
			// Waits until the message box's Ok reads Go now, then taps it to go to town.
			play.Until(() => play.Text(Play.MsgBox + "/Buttons/Ok/Label") == "Go now");
			Tap(play, Play.MsgBox + "/Buttons/Ok");
			play.Until(() => play.Text(Dialog) == "Welcome to the town. Here you can explore.");
			Assert.Equal(14, (int)Player(play, "10000001")["newbie"]);
			play.Click(N);
			Finger(play, "Explore");
			Finger(play, "ExploreBtn");
			Tap(play, "UI Root/ExploreResultPanel(Clone)/Ok");
			// Waits for the mask to go before the second explore can be tapped.
			play.Until(() => play.Player.Find("UI Root/ExploreSeaPanel(Clone)/Mask") == null);
			play.Click("UI Root/ExploreSeaPanel(Clone)/ExploreBtn");
			Finger(play, "Ok");
			play.Until(() => play.Text(Dialog) == "In the tavern you can hire explorers.");
			// The explore leads to the tavern chapter, stored as 20.
			Assert.Equal(20, (int)Player(play, "10000001")["newbie"]);
			play.Click(N);
			Finger(play, "Tavern");
			play.Until(() => play.Text(Dialog) == "Every explorer has a class.");
			play.Click(N);
			Assert.Equal("Different classes are good at different explorations.", play.Text(Dialog));
			play.Click(N);
			Assert.Equal("Hire explorers with the right class.", play.Text(Dialog));
			play.Click(N);
			play.Until(() => play.Text(Dialog) == "Next, the smithy.");
			play.Click(N);
			Assert.Equal("The smithy sells new equipment.", play.Text(Dialog));
			play.Click(N);
			Finger(play, "Vendor");
			play.Until(() => play.Text(Dialog) == "The stock changes over time.");
			play.Click(N);
			Assert.Equal("Come back often for new equipment!", play.Text(Dialog));
			play.Click(N);
			play.Until(Play.Home);
			// Back on Home, the stored chapter is 15.
			Assert.Equal(15, (int)Player(play, "10000001")["newbie"]);
			Finger(play, "Quest");
			Finger(play, "StageTag1002");
			Finger(play, "Quest1002001");
			Finger(play, "Go");
			Finger(play, "Hire");
			Finger(play, "Hire");
			Finger(play, "Go");
			// This stage has no finds, so Harbor skips the treasures.
			Harbor(play, null);
			// Any non-empty money text means the board has been filled in.
			play.Until(() => play.Player.Find(Board + "/Ok") != null && play.Text(Board + "/Money") != "");
			play.Click(Board + "/Ok");
			play.Until(() => play.Text(Dialog) == "Characters can also be refined.");
			Assert.Equal(16, (int)Player(play, "10000001")["newbie"]);
			play.Click(N);
			Finger(play, "Team");
			Finger(play, "Team");
			play.Until(() => play.Text(Dialog) == "Refining raises a character's stats.");
			play.Click(N);
			Finger(play, "Break");
			play.Until(() => play.Text(Dialog) == "Refining in progress...");
			play.Click(N);
			Finger(play, "Refine");
			play.Until(() => play.Text(Dialog) == "This character can be refined up to +8.");
			play.Click(N);
			Finger(play, "Ok");
			play.Until(() => play.Text(Dialog) == "Keep refining your characters!");
			play.Click(N);
			Assert.Equal(17, (int)Player(play, "10000001")["newbie"]);
			// The break-through chapter begins on returning to Home.
			BackHome(play, "Your character is ready to break through.");
			Finger(play, "Team");
			Finger(play, "Team");
			play.Until(() => play.Text(Dialog) == "Breaking through raises the character's rank.");
			play.Click(N);
			Finger(play, "Break");
			play.Until(() => play.Text(Dialog) == "Breaking through...");
			play.Click(N);
			// RefineSp is tapped twice, once before and once after the new rank dialog.
			Finger(play, "RefineSp");
			play.Until(() => play.Text(Dialog) == "Your character reached a new rank!");
			play.Click(N);
			Finger(play, "RefineSp");
			Finger(play, "Ok");
			play.Until(() => play.Text(Dialog) == "Keep your characters growing!");
			play.Click(N);
			// Chapter 22 starts the gifts.
			Assert.Equal(22, (int)Player(play, "10000001")["newbie"]);
			Gift(play, "Gifts raise friendship with your characters.");
			play.Until(() => play.Text(Dialog) == "Return to the ship.");
			play.Click(N);
			Assert.Equal("High friendship opens friendship stages.", play.Text(Dialog));
			play.Click(N);
			Assert.Equal(23, (int)Player(play, "10000001")["newbie"]);
			Gift(play, "Let us give another gift.");
			play.Until(() => play.Text(Dialog) == "Keep giving gifts to grow closer!");
			// The second gift adds 20 and brings the friendship to 1000. The toast is read while
			// the dialog is shown.
			Assert.Equal("Friendship +20 (now 1000).", play.Text("UI Root/CentralMsg(Clone)/Msg/Label"));
			// A message box follows, and its Ok leads to the friendship stage dialog.
			Tap(play, Play.MsgBox + "/Buttons/Ok");
			play.Until(() => play.Text(Dialog) == "A friendship stage has opened. Let us take a look!");
			play.Click(N);
			Finger(play, "Go");
			Finger(play, "Hire");
			Finger(play, "Hire");
			Finger(play, "Go");
			// The stage's map menu appearing shows that the friendship stage was entered.
			play.Until("UI Root/MapPlayUI/Menu/Button");
			Assert.Equal(99, (int)Player(play, "10000001")["newbie"]);
			// The stored special stage list now has stage 2001 as its first entry.
			lock (play.Server.State) Assert.Equal(2001, (int)play.Server.FindAccount("10000001")["player"]["SpecialStage"][0]["stage"]);
			Assert.Empty(EngineHost.Errors);
		}
	}
}
