/*
 * Covers the quest list and what leads into a stage. Each test logs in with an optionally seeded
 * server state, opens the quest list or another entry, and taps through tags, stage rows, the
 * stage detail and battle preparation. It checks labels on screen and values in the server's JSON
 * state. Tap retries a click until the object takes touches, and Server copies a value out of the
 * state under its lock. Every test ends by asserting that no error was logged.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using StandIn;
using UnityEngine;
using Xunit;

public class QuestTests {
	/// <summary>
	/// Tag rows are named StageTag plus the tag id, and stage rows Quest plus the stage id.
	/// </summary>
	const string Q = "UI Root/QuestPanel(Clone)", Tags = Q + "/UIRoot/Tags/Scroll/Grid", Stages = Q + "/UIRoot/Stages/Scroll/Grid";
	/// <summary>
	/// Toast is the central message label that shows level requirements.
	/// </summary>
	const string Detail = "UI Root/QuestStageDetailPanel(Clone)", Prepare = "UI Root/BattlePrepareUI(Clone)", Toast = "UI Root/CentralMsg(Clone)/Msg/Label";

	/// <summary>Logs in (after seed changes the server's state) and taps entry: by default the quest button of Home.</summary>
	static Play OpenQuests(Action<JsonObject> seed = null, string entry = Play.Home + "/Quest") {
		var play = new Play();
		if (seed != null)
			lock (play.Server.State) seed(play.Server.State);
		play.LoginToMain();
		play.ClosePopups();
		play.Click(entry);
		return play;
	}

	/// <summary>Taps the object as soon as it is there and takes touches (its slide-in over).</summary>
	static void Tap(Play play, string path) {
		// There is no wait for the path first: a click on a missing object fails like an
		// untouchable one, and the loop simply goes on.
		play.Until(() => play.Player.Click(path) == null);
		play.Player.Frames(1);
	}

	/// <summary>Opens the detail of a stage of the first story tag.</summary>
	static void OpenStage(Play play, int stage) {
		Tap(play, Tags + "/StageTag1001");
		Tap(play, Stages + "/Quest" + stage);
		// The Go button shows the detail panel is up.
		play.Until(Detail + "/Go");
	}

	/// <summary>A copy of a value of the server's state by path ("accounts/0/..." is the seeded player, "accounts/3/..." Coral).</summary>
	static JsonNode Server(Play play, string path) {
		// With no ?., a missing key anywhere before the end throws. A missing last key gives null,
		// and DeepClone on that null throws too.
		lock (play.Server.State)
			return path.Split('/').Aggregate((JsonNode)play.Server.State, (n, k) => int.TryParse(k, out int i) && n is JsonArray a ? a[i] : n[k]).DeepClone();
	}

	[Fact]
	public void QuestListShowsStoryTagsTheirStagesAndTheSpecialAndEventPages() {
		using (var play = OpenQuests()) {
			// The New badge on tag 1002 signals that the list has loaded.
			play.Until(Tags + "/StageTag1002/New");
			Assert.Equal("icon_stageclean_on", play.Player.Get<UISprite>(Tags + "/StageTag1001/Clear").spriteName);
			Assert.Null(play.Player.Find(Tags + "/StageTag1001/New"));
			Assert.Equal("Lv 10+", play.Text(Tags + "/StageTag1002/Level"));
			Tap(play, Tags + "/StageTag1001");
			play.Until(Stages + "/Quest1001005");
			Assert.Equal("Tries left: 3", play.Text(Stages + "/Quest1001005/Count"));
			Assert.Equal("AP 12", play.Text(Stages + "/Quest1001005/AP"));
			// The Special page refills the same grids, so the Tags and Stages paths now hold tag
			// 2001 and its stages.
			Tap(play, Q + "/Pages/Special");
			Tap(play, Tags + "/StageTag2001");
			play.Until(Stages + "/Quest2001002");
			Assert.Equal("Trial of Wits", play.Text(Stages + "/Quest2001002/Name"));
			const string Events = Q + "/ActivityStagePanel/Scroll/Grid";
			// Event tags sit in their own grid. Tag 3002 is below its level and only shows a
			// toast, while 3001 opens its stages.
			Tap(play, Q + "/Pages/Activity");
			Tap(play, Events + "/StageTag3002");
			play.Until(() => play.Text(Toast) == "Requires level 30.");
			Assert.Equal("Open on Sun Mon Tue Wed Thu Fri Sat ", play.Text(Events + "/StageTag3002/Time"));
			Tap(play, Events + "/StageTag3001");
			play.Until(Events + "/Quest3001002");
			Assert.Empty(EngineHost.Errors);
		}
	}

	[Fact]
	public void ATagAboveThePlayersLevelKeepsTheTagListAndBackClosesIt() {
		// Level 5 is under tag 1002's floor of 10, so the tap only shows a toast and the tag list
		// stays; Back then closes the panel.
		using (var play = OpenQuests(s => s["accounts"][0]["player"]["Level"] = 5)) {
			Tap(play, Tags + "/StageTag1002");
			play.Until(() => play.Text(Toast) == "Requires level 10.");
			play.Back();
			play.Until(() => play.Player.Find(Q) == null);
			Assert.Empty(EngineHost.Errors);
		}
	}

	[Fact]
	public void MysteryQuestsListOnlyTheIslandsStillOpen() {
		// Seeds two islands opened one and thirteen hours before the server's now, and enters
		// through the Town tab. Only the first is still listed.
		using (var play = OpenQuests(s => s["accounts"][0]["player"]["Explore"]["Stage"] = new JsonObject {
			["4001001"] = GameServer.Now - 3600, ["4001002"] = GameServer.Now - 13 * 3600 }, Play.Main + "/Tabs/Town")) {
			Tap(play, "UI Root/ExplorePanel(Clone)/Myst");
			play.Until(() => play.Text(Stages + "/Quest4001001/Count") == "Time left: 10 hours");
			Assert.Null(play.Player.Find(Stages + "/Quest4001002"));
			Tap(play, Stages + "/Quest4001001");
			play.Until(Detail + "/Go");
			Assert.Equal("Whispering Isle", play.Text(Detail + "/Name"));
			// The mystery stage's detail has no sweep button.
			Assert.Null(play.Player.Find(Detail + "/Sweep"));
			Assert.Empty(EngineHost.Errors);
		}
	}

	[Fact]
	public void ClearRewardIsMailedOnceAndThePerfectOneWaitsForRankThree() {
		using (var play = OpenQuests()) {
			Tap(play, Tags + "/StageTag1001");
			// The perfect reward's Get stays disabled, while the clear reward can be claimed once.
			Tap(play, Q + "/UIRoot/RewardBtns/Perfect");
			const string Perfect = "UI Root/PerfectClearRewardPanel(Clone)", Clear = "UI Root/ClearRewardPanel(Clone)";
			play.Until(Perfect + "/Grid/ClearRewardItem(Clone)");
			Assert.False(play.Player.Get<UIButton>(Perfect + "/Get").isEnabled);
			Tap(play, Perfect + "/Close");
			Tap(play, Q + "/UIRoot/RewardBtns/Clear");
			play.Until(Clear + "/Grid/ClearRewardItem(Clone)");
			Assert.Equal(new[] { "Tavern Ticket", "Ship Parts" }, play.Player.Get<UIGrid>(Clear + "/Grid").GetChildList().Select(t => t.Find("Name").GetComponent<UILabel>().text));
			Tap(play, Clear + "/Get");
			play.Until("UI Root/MailBoxView(Clone)/Scroll/Grid");
			// Claiming records tag 1001 on the server and mails the rewards.
			Assert.Equal("[1001]", Server(play, "accounts/0/player/GotQuestClearClearPresents").ToJsonString());
			Assert.Equal(2, Server(play, "accounts/0/mails").AsArray().Count(m => (string)m["Title"] == "Harbor Waters"));
			Tap(play, Play.Main + "/BackTitle/Back");
			// Back from the mail box, the clear reward's Get turns disabled.
			play.Until(() => !play.Player.Get<UIButton>(Clear + "/Get").isEnabled);
			Assert.Null(play.Player.Find("UI Root/MailBoxView(Clone)"));
			Assert.Empty(EngineHost.Errors);
		}
	}

	[Fact]
	public void SweepTakesATryAndTheSPAndShowsTheRewards() {
		// With TotalCharge seeded at 60, Sweep is disabled on 1001002 and enabled on 1001001.
		using (var play = OpenQuests(s => s["accounts"][0]["player"]["TotalCharge"] = 60)) {
			OpenStage(play, 1001002);
			Assert.False(play.Player.Get<UIButton>(Detail + "/Sweep").isEnabled);
			Tap(play, Detail + "/Close");
			Tap(play, Stages + "/Quest1001001");
			Tap(play, Detail + "/Sweep");
			const string Sweep = "UI Root/SweepRewardPanel(Clone)";
			play.Until(Sweep + "/Rewards/SweepRewardItem(Clone)");
			// One sweep adds 100 coin (15000 to 15100) and raises the server's Times to 1, leaving
			// 4 tries.
			Assert.Equal("20", play.Text(Sweep + "/Exp"));
			Assert.Equal("100", play.Text(Sweep + "/Coin"));
			Assert.Equal("1", play.Text(Sweep + "/Rewards/SweepRewardItem(Clone)/Amount"));
			Assert.Equal("Tries left: 4", play.Text(Detail + "/Count"));
			Assert.Equal("15100", play.Text(Play.Main + "/Header/GameCoin"));
			Assert.Equal("58/64", play.Text(Play.Main + "/Header/SP/Label"));
			Assert.Equal("1", Server(play, "accounts/0/quests/1001001/Times").ToJsonString());
			// Sweeping again from the reward panel adds another 100 coin (15200) and raises Times
			// to 2.
			Tap(play, Sweep + "/Sweep");
			play.Until(() => play.Text(Play.Main + "/Header/GameCoin") == "15200");
			Assert.Equal("2", Server(play, "accounts/0/quests/1001001/Times").ToJsonString());
			Assert.Empty(EngineHost.Errors);
		}
	}

	[Fact]
	public void AStageNeedsTriesLeftAndRoomInTheCardBag() {
		using (var play = OpenQuests(s => {
			// The first test shows 3 tries for 1001005, so seeding Times 3 leaves 0. The bag limit
			// is set to 5 cards.
			s["accounts"][0]["quests"]["1001005"]["RefreshTime"] = GameServer.Now;
			s["accounts"][0]["quests"]["1001005"]["Times"] = 3;
			s["server_config"]["maxCardNum"] = 5;
		})) {
			Tap(play, Tags + "/StageTag1001");
			Tap(play, Stages + "/Quest1001005");
			// With no tries left, the recover dialog opens instead of the detail.
			play.Until("UI Root/RecoverDialogView(Clone)");
			Assert.Equal("Tries left: 0", play.Text(Stages + "/Quest1001005/Count"));
			Assert.Null(play.Player.Find(Detail));
			Tap(play, "UI Root/RecoverDialogView(Clone)/Cancel");
			Tap(play, Stages + "/Quest1001004");
			// With the 5-card limit, Go stops at a bag-full message and battle preparation never
			// opens.
			Tap(play, Detail + "/Go");
			play.Until(() => play.Text(Play.MsgBox + "/Msg")?.StartsWith("Your bag is full") == true);
			Assert.Null(play.Player.Find(Prepare));
			Assert.Empty(EngineHost.Errors);
		}
	}

	[Fact]
	public void BattlePreparationHiresAnAllyAndEntersTheStage() {
		// The team's three non-zero entries fill the party grid with 3 rows.
		using (var play = OpenQuests(s => s["accounts"][0]["player"]["Team"] = new JsonArray(2, 1, 3, 0, 0, 0))) {
			OpenStage(play, 1001001);
			Tap(play, Detail + "/Go");
			play.Until(() => play.Text(Prepare + "/Leader/Skill") == "Captain's Call");
			Assert.Equal(3, play.Player.Get<UIGrid>(Prepare + "/Party/Scroll/Grid").GetChildList().Count);
			Assert.Equal("Sea Biscuit", play.Text(Prepare + "/Item/Name"));
			Assert.Equal("", play.Text(Prepare + "/Mercenary/Skill"));
			Tap(play, Prepare + "/Hire");
			const string Allies = "UI Root/MercenaryUI(Clone)/Scroll/Grid";
			play.Until(Allies + "/3");
			// Row names are indexes, so after sorting by level the same paths read the names in
			// the new order.
			Assert.Equal(new[] { "Standin User", "Marlin", "Coral", "Skipper" }, Enumerable.Range(0, 4).Select(i => play.Text(Allies + "/" + i + "/Name")));
			Tap(play, "UI Root/MercenaryUI(Clone)/Sort");
			Tap(play, "UI Root/MercenaryUI(Clone)/SortOptionUI(Clone)/Level");
			Assert.Equal("Level", play.Text("UI Root/MercenaryUI(Clone)/Sort/Label"));
			Assert.Equal(new[] { "Skipper", "Marlin", "Coral", "Standin User" }, Enumerable.Range(0, 4).Select(i => play.Text(Allies + "/" + i + "/Name")));
			// Hiring row 2 fills the mercenary skill and grows the party grid to 4.
			Tap(play, Allies + "/2/Hire");
			play.Until(() => play.Text(Prepare + "/Mercenary/Skill") == "Captain's Call");
			Assert.Equal(4, play.Player.Get<UIGrid>(Prepare + "/Party/Scroll/Grid").GetChildList().Count);
			Tap(play, Prepare + "/ItemBtn");
			const string Items = "UI Root/BattleItemUI(Clone)/Grid";
			play.Until(Items + "/10301002");
			Assert.Equal("3/3", play.Text(Items + "/10301001/Num"));
			Assert.Equal("1/2", play.Text(Items + "/10301002/Num"));
			Tap(play, Play.Main + "/BackTitle/Back");
			Tap(play, Prepare + "/Go");
			Assert.Empty(EngineHost.Errors);
			// Once the map has started, the static mercenary list is empty. The server records the
			// play with the hired ally's id, one try, and one hire on account 3.
			play.Until(() => MapPlayCommonDefine.StaticDatas.mercenaryDatas.Count == 0);
			Assert.Equal("{\"stage\":1001001,\"mercenary\":\"10000004\"}", Server(play, "accounts/0/playing").ToJsonString());
			Assert.Equal("1", Server(play, "accounts/0/quests/1001001/Times").ToJsonString());
			Assert.Equal("1", Server(play, "accounts/3/player/BeMercenaryCount").ToJsonString());
		}
	}
}
