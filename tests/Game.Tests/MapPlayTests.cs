/*
 * Drives whole map stages through the UI. Each test starts a Play with an optionally seeded server
 * state and goes through login, the quest list and battle preparation onto the map. It then taps,
 * drags and fights, and checks labels on screen and values in the server's JSON state afterwards.
 * EnterStage, Tap, Walk and Fight hold the frame-stepping waits that slide-ins, battles and
 * loading transitions need, and Server copies a value out of the state. Each test ends by
 * asserting that nothing was logged as an error since boot.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class MapPlayTests {
	/// <summary>
	/// Scene paths of the quest list, the battle preparation, the map's drag surface and its
	/// dialogue box.
	/// </summary>
	const string Q = "UI Root/QuestPanel(Clone)", Prepare = "UI Root/BattlePrepareUI(Clone)", Touch = "UI Root/Touch", Talk = "UI Root/Talk";
	/// <summary>
	/// The result board appears after a lost battle as well as at stage clear, which is how Fight
	/// tells a loss.
	/// </summary>
	const string Board = "UI Root/RankingBoard(Clone)/Board";

	/// <summary>Taps the object once it is there and has started (NGUI hooks up its listeners in Start).</summary>
	static void Tap(Play play, string path) {
		play.Until(path);
		play.Player.Frames(1);
		// Click returns null only when the tap was taken, so this keeps clicking while the object
		// is present but not yet taking touches. The frame after it lets the handler's effects
		// show.
		play.Until(() => play.Player.Click(path) == null);
		play.Player.Frames(1);
	}

	/// <summary>Logs in (after seed changes the server's state) and enters the story stage through the quest list and the
	/// battle preparation, hiring the ally of that row of the list when given; returns on the map. The play statics start as
	/// in a fresh app (an earlier test may have left a stage or a PvP battle unfinished).</summary>
	static Play EnterStage(int stage, Action<JsonObject> seed = null, int ally = -1) {
		var play = new Play();
		// These statics live outside the Play, so they are cleared before login for the login to
		// start from empty play data.
		PlayDataMgr.Instance.ClearDatas();
		PvpBattleDataProvider.IsInPvP = false;
		if (seed != null)
			lock (play.Server.State) seed(play.Server.State);
		play.LoginToMain();
		play.ClosePopups();
		play.Click(Play.Home + "/Quest");
		// Tag rows are named StageTag plus the tag id and stage rows Quest plus the stage id.
		Tap(play, Q + "/UIRoot/Tags/Scroll/Grid/StageTag1001");
		Tap(play, Q + "/UIRoot/Stages/Scroll/Grid/Quest" + stage);
		Tap(play, "UI Root/QuestStageDetailPanel(Clone)/Go");
		// ally is a row index of the hire list, which is also the row's child name under Grid; the
		// default of -1 leaves out the hire step.
		if (ally >= 0) {
			Tap(play, Prepare + "/Hire");
			Tap(play, "UI Root/MercenaryUI(Clone)/Scroll/Grid/" + ally + "/Hire");
		}
		Tap(play, Prepare + "/Go");
		// The map counts as ready once the party's first role exists and the loading circle has
		// gone.
		play.Until(() => play.Player.Find("Field/Roles/Role0") != null && play.Player.Find("LoadingTransition/Panel/Circle") == null);
		return play;
	}

	static void Walk(Play play, float dx, float dy) {
		// Drag returns null when the drag was taken; 15 frames then pass so the move can play out
		// before the next check.
		Assert.Null(play.Player.Drag(Touch, dx, dy));
		play.Player.Frames(15);
	}

	/// <summary>
	/// The party's position as the game's static map data holds it.
	/// </summary>
	static Vector2 At { get { return MapPlayCommonDefine.StaticDatas.playerPosition; } }

	/// <summary>Fights the battle of the block on auto; true when it was won and the party is back on the map.</summary>
	static bool Fight(Play play) {
		// Waits for the player's turn with Attack enabled, then hands the battle to the AI
		// command.
		play.Until(() => play.Player.Find("Battle/States/PlayerChoose") != null && play.Player.Get<UIButton>("UI Root/BattleUI/Commands/Attack").isEnabled);
		play.Click("UI Root/BattleUI/Commands/AI");
		// Allows up to 6000 frames for the auto battle. If the board shows instead of the End
		// state, the battle was lost.
		play.Player.Until(() => play.Player.Find("Battle/States/End") != null || play.Player.Find(Board) != null, 6000);
		if (play.Player.Find(Board) != null)
			return false;
		// Tapping the battle screen returns to the map, so this taps until the tap is taken and
		// Role0 is back.
		play.Until(() => play.Player.Click("UI Root/BattleUI/Screen") != null && play.Player.Find("Field/Roles/Role0") != null);
		play.Until(() => play.Player.Find("LoadingTransition/Panel/Circle") == null);
		return true;
	}

	static JsonNode Server(Play play, string path) {
		// A numeric part indexes only when the node is an array (accounts/0 is the first account).
		// The ?. turns a missing key into null rather than an exception, which the tests use to
		// check that playing is gone.
		lock (play.Server.State)
			return path.Split('/').Aggregate((JsonNode)play.Server.State, (n, k) => int.TryParse(k, out int i) && n is JsonArray a ? a[i] : n?[k])?.DeepClone();
	}

	[Fact]
	public void WalkingTheHarborMeetsItsPeopleChestsAndPiratesAndClearsTheStage() {
		// Seeds experience for the first card and the player, and a record of this stage at rank 0
		// and state 1. The end of the test expects level 13 for both, rank 3 and state 2.
		using (var play = EnterStage(1001003, s => {
			s["accounts"][0]["cards"]["1"]["ExpValue"] = 6900;
			s["accounts"][0]["player"]["Exp"] = 3590;
			s["accounts"][0]["quests"]["1001003"] = new JsonObject { ["ID"] = 1001003, ["rank"] = 0, ["state"] = 1, ["Times"] = 1 };
		}, ally: 2)) {
			Tap(play, "Field/Events/Npc1");
			Assert.Equal("Ahoy! Pirates took the lighthouse. Take this for the road.", play.Text(Talk + "/Label"));
			Tap(play, Talk);
			Assert.Equal("Got Kelp Tea x1", play.Text(Talk + "/Label"));
			// Two more taps close the talk, and the NPC is gone from the field afterwards.
			Tap(play, Talk);
			Tap(play, Talk);
			Assert.Null(play.Player.Find(Talk));
			Assert.Null(play.Player.Find("Field/Events/Npc1"));
			Walk(play, 0, -80);
			Assert.Equal(new Vector2(0, 0), At);
			// Walking right starts a story; its text is awaited before two taps close it.
			Walk(play, 80, 0);
			const string Story = "UI Root/StoryPanel(Clone)";
			play.Until(() => play.Player.Find(Story) != null && play.Player.Dump(Story).Contains("half-buried"));
			Tap(play, Story);
			Tap(play, Story);
			play.Until(() => play.Player.Find(Story) == null);
			Tap(play, "Field/Events/Treasure1_0");
			Assert.Equal("Got Sea Biscuit x1", play.Text(Talk + "/Label"));
			// The next step right opens the gate with a message that has no icon. Touches stay off
			// until the message is closed, hence the wait on Touch's collider.
			Walk(play, 80, 0);
			Assert.Equal("The harbor gate creaks open to the north.", play.Text(Talk + "/Label"));
			Assert.Null(play.Player.Get<UITexture>(Talk + "/Icon").mainTexture);
			Tap(play, Talk);
			play.Until(() => play.Player.Get<BoxCollider>(Touch).enabled);
			// North past the gate, the rain effect shows before the block's battle.
			Walk(play, 0, 80);
			play.Until("UI Root/WeatherRoot(Clone)/Effect/Rain");
			Assert.True(Fight(play));
			Assert.Equal("70", play.Text("UI Root/MapPlayUI/Money"));
			// This treasure opens the treasure panel rather than the talk box.
			Tap(play, "Field/Events/Treasure2_1");
			play.Until(() => play.Text("UI Root/OpenTreasurePanel(Clone)/NameBg/Label") == "Kai's Bandana X 1");
			Tap(play, "UI Root/OpenTreasurePanel(Clone)/Close");
			Walk(play, 0, 80);
			Assert.True(Fight(play));
			Assert.Equal("1", play.Text("UI Root/MapPlayUI/Partner"));
			// The last step right clears the stage. The board shows victory, then a level-up to
			// 13, then the money total, then the cards' level changes.
			Walk(play, 80, 0);
			play.Until(() => play.Player.Get<UISprite>(Board + "/Top")?.spriteName == "UI_BASE_VICTORY");
			Assert.NotNull(play.Player.Find(Board + "/Partners/1"));
			play.Until(() => play.Text("UI Root/RankingBoard(Clone)/LevelUp(Clone)/NewLv") == "13");
			Tap(play, "UI Root/RankingBoard(Clone)/LevelUp(Clone)/Ok");
			play.Until(() => play.Player.Find(Board + "/Ok") != null && play.Text(Board + "/Money") == "250");
			Tap(play, Board + "/Ok");
			const string Cards = "UI Root/RankingBoard(Clone)/LevelUpCardListUI(Clone)";
			play.Until(Cards + "/Scroll/Grid/LevelUpCardItem(Clone)");
			// Each card row becomes a pair of its old and new level labels, and one pair must go
			// from 12 to 13.
			Assert.Contains(("12", "13"), play.Player.Get<UIGrid>(Cards + "/Scroll/Grid").GetChildList()
				.Select(t => (t.Find("LV/Old").GetComponent<UILabel>().text, t.Find("LV/New").GetComponent<UILabel>().text)));
			Tap(play, Cards + "/Ok");
			// The owner of the ally hired from row 2 is offered as a friend, and the invitation is
			// checked in account 3's list below.
			Assert.Equal("Coral", play.Text("UI Root/RankingBoard(Clone)/FriendInviteUI(Clone)/Name"));
			Tap(play, "UI Root/RankingBoard(Clone)/FriendInviteUI(Clone)/Invite");
			play.Until(() => play.Text(Play.MsgBox + "/Msg") == "Invitation sent.");
			Tap(play, Play.MsgBox + "/Buttons/Ok");
			play.Until(Q);
			Assert.Equal("15250", play.Text(Play.Main + "/Header/GameCoin"));
			Assert.Equal("13", play.Text(Play.Main + "/Header/Lv"));
			// Server side: the stage's new rank and state, no ongoing play record, exactly one
			// card of the new ID, and the item and card totals.
			Assert.Equal(3, (int)Server(play, "accounts/0/quests/1001003/rank"));
			Assert.Equal(2, (int)Server(play, "accounts/0/quests/1001003/state"));
			Assert.Null(Server(play, "accounts/0/playing"));
			Assert.Single(Server(play, "accounts/0/cards").AsObject(), c => (int)c.Value["ID"] == 1023014);
			Assert.Equal(13, (int)Server(play, "accounts/0/items/22/Num"));
			Assert.Equal(13, (int)Server(play, "accounts/0/cards/1/Lv"));
			Assert.Contains("10000001", Server(play, "accounts/3/invitations").AsArray().Select(id => (string)id));
			Assert.Empty(EngineHost.Errors);
		}
	}

	[Fact]
	public void AnNpcTappedOnTheWayToTheGateStaysWhenTheGateOpens() {
		using (var play = EnterStage(1001003)) {
			// The second drag gets no frames, so the NPC is tapped while the party is still on its
			// way and the gate message still follows.
			Walk(play, 80, 0);
			Assert.Null(play.Player.Drag(Touch, 80, 0));
			Tap(play, "Field/Events/Npc1");
			play.Until(() => play.Text(Talk + "/Label") == "The harbor gate creaks open to the north.");
			Tap(play, Talk);
			play.Until(() => play.Player.Get<BoxCollider>(Touch).enabled);
			play.Player.Frames(1);
			// Once touches are back, the NPC stays on the field and block (2, 0) reads trigger
			// event 0.
			Assert.NotNull(play.Player.Find("Field/Events/Npc1"));
			Assert.Equal(0, MapPlayCommonDefine.StaticDatas.oMapData.oMapBlocks[2, 0].TriggerEventID);
			Assert.Empty(EngineHost.Errors);
		}
	}

	[Fact]
	public void ALostBattleRevivesForGemsUntilTheyRunShortThenGivesUp() {
		using (var play = EnterStage(1001003, s => {
			// A one-card team at level 1 with no equipment, and 15 gems. The fight is lost, one
			// revive at 10 gems leaves 5, and the next price of 20 is more than that.
			s["accounts"][0]["player"]["Team"] = new JsonArray(1, 0, 0, 0, 0, 0);
			s["accounts"][0]["cards"]["1"]["Lv"] = 1;
			s["accounts"][0]["cards"]["1"].AsObject().Remove("Equipment");
			s["accounts"][0]["player"]["StoreCoin"] = 15;
		})) {
			// Two steps right reach the gate message, which the Talk tap closes.
			Walk(play, 80, 0);
			Walk(play, 80, 0);
			Tap(play, Talk);
			play.Until(() => play.Player.Get<BoxCollider>(Touch).enabled);
			Walk(play, 0, 80);
			Assert.False(Fight(play));
			play.Until(() => play.Text(Board + "/Reborn/Gems") == "10");
			Tap(play, Board + "/Revive");
			play.Until(() => play.Text(Play.MsgBox + "/Msg") == "Spend 10 Gems to revive?");
			Assert.Equal(5, (int)Server(play, "accounts/0/player/StoreCoin"));
			Tap(play, Play.MsgBox + "/Buttons/Ok");
			// After the revive the board comes back with the next price, up to 6000 frames later.
			Assert.True(play.Player.Until(() => play.Text(Board + "/Reborn/Gems") == "20", 6000));
			Tap(play, Board + "/Revive");
			play.Until(() => play.Text(Play.MsgBox + "/Msg") == "Not enough money.");
			Tap(play, Play.MsgBox + "/Buttons/Cancel");
			Tap(play, Board + "/GiveUp");
			Tap(play, Play.MsgBox + "/Buttons/Ok");
			play.Until(Q);
			// The one paid revive is counted, and giving up removes the play record.
			Assert.Equal(1L, (long)Server(play, "accounts/0/player/BuyRebornTimes"));
			Assert.Null(Server(play, "accounts/0/playing"));
			Assert.Empty(EngineHost.Errors);
		}
	}

	[Fact]
	public void TheMenuGivesUpTheStage() {
		using (var play = EnterStage(1001001)) {
			Tap(play, "UI Root/MapPlayUI/Commands/Item");
			// After tapping item 10301001 in the item list, 10301002 is still listed.
			Tap(play, "UI Root/MapPlayUI/ItemUI/Root/Scroll/Grid/10301001");
			Assert.NotNull(play.Player.Find("UI Root/MapPlayUI/ItemUI/Root/Scroll/Grid/10301002"));
			Tap(play, "UI Root/MapPlayUI/Menu/Button");
			// The play menu shows the stage name; Exit and OK end the stage and return to the
			// quest list.
			Assert.Equal("Pier Brawl", play.Text("UI Root/MapPlayUI/PlayMenuUI(Clone)/Stage"));
			Tap(play, "UI Root/MapPlayUI/PlayMenuUI(Clone)/Exit");
			Tap(play, Play.MsgBox + "/Buttons/Ok");
			play.Until(Q);
			Assert.Null(Server(play, "accounts/0/playing"));
			Assert.Empty(EngineHost.Errors);
		}
	}
}
