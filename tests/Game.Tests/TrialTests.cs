/*
 * Tests of the trial tower panels for the seeded player. Open goes from the main screen through
 * the Contest tab to the trial panel and waits for its rank text; OpenSelect goes on to the floor
 * selection. Server-side values are read through the account record while holding the server state
 * lock. The buff shop test builds its presenter directly on an in-memory view and repository,
 * without the UI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class TrialTests {
	const string Main = "UI Root/TrialMainPanel(Clone)", Chest = "UI Root/TrialRewardPanel(Clone)", Select = "UI Root/TrialSelectPanel(Clone)",
		Buffs = "UI Root/TrialBuffPanel(Clone)", Rank = "UI Root/TrialRankPanel(Clone)", Rows = Rank + "/Scroll/Grid", Toast = "UI Root/CentralMsg(Clone)/Msg/Label";

	/// <summary>The trial tower's main panel of the seeded player, from the contest page.</summary>
	static Play Open() {
		var play = new Play();
		play.LoginToMain();
		play.ClosePopups();
		play.Click(Play.Main + "/Tabs/Contest");
		play.Until("UI Root/ContestPanel(Clone)/Trial");
		play.Click("UI Root/ContestPanel(Clone)/Trial");
		// An empty or missing NowRank label means the panel's data has not arrived yet, so tests
		// start reading only after it has text.
		play.Until(() => play.Text(Main + "/NowRank")?.Length > 0);
		return play;
	}

	static Play OpenSelect() {
		var play = Open();
		play.Click(Main + "/Start");
		play.Until(Select + "/Floor");
		return play;
	}

	static JsonNode Rowan(Play play) {
		return play.Server.FindAccount("10000001");
	}

	static int ItemNum(Play play, int id) {
		// Takes the first entry with the ID and throws if none exists; callers hold the server
		// state lock around it.
		return (int)Rowan(play)["items"].AsObject().Select(p => p.Value).First(i => (int)i["ID"] == id)["Num"];
	}

	/// <summary>The texts of each row of a grid, the children's labels joined by spaces.</summary>
	static string[] Texts(Play play, string grid, params string[] labels) {
		var t = play.Player.Find(grid).transform;
		// Each row becomes its labels' texts joined by spaces, e.g. Name and Floor giving "Marlin
		// Floor 7"; a row missing a named child throws.
		return Enumerable.Range(0, t.childCount).Select(i => string.Join(" ", labels.Select(l => t.GetChild(i).Find(l).GetComponent<UILabel>().text))).ToArray();
	}

	[Fact]
	public void TheTrialShowsTheDaysStandingAndTheBonusChestGivesItsItem() {
		using (var play = Open()) {
			Assert.Equal(new[] { "Challenges left today: 1", "Best floor today: 3", "Current rank: 2", "Daily Trial: Class C" },
				new[] { "Count", "Floor", "NowRank", "Level" }.Select(l => play.Text(Main + "/" + l)));
			Assert.Equal("Floor 3 Reward", play.Text(Chest + "/Title"));
			play.Click(Chest + "/Boxes/2");
			play.Until(Chest + "/Ok");
			Assert.Equal("Got Tavern Ticket x2", play.Text(Chest + "/Got"));
			// Once box 2 is opened, box 1's collider is disabled, so it can no longer be clicked.
			Assert.False(play.Player.Get<BoxCollider>(Chest + "/Boxes/1").enabled);
			lock (play.Server.State) {
				Assert.Equal(7, ItemNum(play, 10503001));
				// The server clears the pending extra-reward item to 0 once the chest has been
				// opened.
				Assert.Equal(0, (int)Rowan(play)["player"]["InfiniteBattleExtraReward"]["item"]);
			}
			BagTests.Tap(play, Chest + "/Ok");
			play.Until(() => play.Player.Find(Chest) == null);
			play.Click(Main + "/Rule");
			play.Until("UI Root/TrialRulePanel(Clone)/Close");
			Assert.StartsWith("Each day brings a set number of tries.", play.Text("UI Root/TrialRulePanel(Clone)/Text"));
			play.Click("UI Root/TrialRulePanel(Clone)/Close");
			play.Until(() => play.Player.Find("UI Root/TrialRulePanel(Clone)") == null);
			Assert.Empty(EngineHost.Errors);
		}
	}

	/// <summary>An easy floor is won (its crystals and item, the next floor offered); a hard one is lost, which takes the day's last try.</summary>
	[Fact]
	public void AWonFloorPaysAndOffersTheNextAndALostOneEndsTheDaysTries() {
		using (var play = OpenSelect()) {
			// The stage rows are the easy, normal and hard floors in that order: crystal reward,
			// item amount, item name.
			Assert.Equal(new[] { "10 1 Sea Biscuit", "20 2 Kelp Tea", "30 1 Stamina Rum" }, Texts(play, Select + "/Stages", "Crystal", "Amount", "Item"));
			Assert.Equal("Floor 4", play.Text(Select + "/Floor"));
			play.Click(Select + "/Stages/Easy/Start");
			Assert.True(play.Player.Until(() => play.Player.Find("UI Root/TrialVictory/Ok") != null, 3000));
			Assert.Equal(("10", "1"), (play.Text("UI Root/TrialVictory/Crystal"), play.Text("UI Root/TrialVictory/Item/Amount")));
			lock (play.Server.State) {
				// Winning floor 4 sets the top floor to 4 and the crystals to 35: the 25 held
				// before plus the easy floor's 10.
				Assert.Equal((4, 35), ((int)Rowan(play)["player"]["InfiniteBattleTopFloor"], (int)Rowan(play)["player"]["Crystal"]));
				Assert.Equal(6, ItemNum(play, 10301001));
			}
			play.Click("UI Root/TrialVictory/Ok");
			play.Until(() => play.Text(Select + "/Floor") == "Floor 5");
			// The label wraps the count in a color tag, [40c0ff] to [-], so the expected string
			// includes the markup.
			Assert.Equal("Crystals: [40c0ff]35[-]", play.Text(Select + "/Crystal"));

			play.Click(Select + "/Stages/Hard/Start");
			Assert.True(play.Player.Until(() => play.Player.Find("UI Root/TrialEnd/Ok") != null, 3000));
			Assert.Equal(new[] { "Best floor today: 4", "Current rank: 2", "Tries left today: 0" }, new[] { "Floor", "Rank", "Tries" }.Select(l => play.Text("UI Root/TrialEnd/" + l)));
			// The loss uses up the last remaining try, leaving 0 on the server.
			lock (play.Server.State) Assert.Equal(0, (int)Rowan(play)["player"]["InfiniteBattleRemainContines"]);
			play.Click("UI Root/TrialEnd/Ok");
			play.Until(() => play.Text(Main + "/Count") == "Challenges left today: 0");
			Assert.Null(play.Player.Find(Select));
			// With no tries left, Start only shows a toast and does not open the selection panel.
			play.Click(Main + "/Start");
			play.Until(() => play.Text(Toast) == "No challenges left today.");
			Assert.Null(play.Player.Find(Select));
			Assert.Empty(EngineHost.Errors);
		}
	}

	[Fact]
	public void ABuffTooDearForTheDaysCrystalsIsRefusedAndAnotherIsBought() {
		using (var play = OpenSelect()) {
			play.Click(Select + "/AddBuff");
			play.Until(Buffs + "/Grid/TrialBuffObject(Clone)");
			// Fair Wind costs 30, more than the 25 crystals held, while Sea Vigor at 10 is
			// affordable and leaves 15.
			Assert.Equal(new[] { "Sea Vigor +5% 10", "Iron Arm +5% 10", "Sharp Wits +5% 15", "Fair Wind +10% 30" }, Texts(play, Buffs + "/Grid", "Name", "Rate", "Cost"));
			Assert.Equal("Crystals: [40c0ff]25[-]", play.Text(Buffs + "/Crystal"));
			// The row marked #4 is Fair Wind, the one the crystals cannot pay for.
			play.Click(Buffs + "/Grid/TrialBuffObject(Clone)#4/Bg");
			play.Until(() => play.Text(Toast) == "Not enough crystals.");
			play.Click(Buffs + "/Grid/TrialBuffObject(Clone)/Bg");
			play.Until(() => play.Text(Toast) == "Purchase complete.");
			Assert.Equal(("+5%", "Crystals: [40c0ff]15[-]"), (play.Text(Buffs + "/HP"), play.Text(Buffs + "/Crystal")));
			Assert.Equal("HP +5%", play.Text(Select + "/HP"));
			lock (play.Server.State) {
				Assert.Equal(15, (int)Rowan(play)["player"]["Crystal"]);
				// The bought HP buff is stored as the number 5, read here as a double.
				Assert.Equal(5, (double)Rowan(play)["player"]["InfiniteBattleBuffEffect"]["HP"]);
			}
			play.Click(Buffs + "/Close");
			play.Until(() => play.Player.Find(Buffs) == null);
			Assert.Empty(EngineHost.Errors);
		}
	}

	/// <summary>
	/// An in-memory view: Select raises OnSelectBuff as a click would, and it relies on the
	/// presenter having subscribed. Messages are recorded in order, and the other members do
	/// nothing.
	/// </summary>
	class BuffView : ITrialBuffView {
		public List<string> Messages = new List<string>();
		public event Action<int> OnSelectBuff;
		public void Select(int id) { OnSelectBuff(id); }
		public void SetCrystalCount(int count) {}
		public void ShowMessage(string s) { Messages.Add(s); }
		public void Close() {}
		public void AddDatas(Dictionary<int, TrialBuffData> datas) {}
	}

	/// <summary>
	/// Holds 20 crystals and knows only buff 1, which costs 30; any other ID returns null.
	/// </summary>
	class BuffRepository : ITrialBuffRepository {
		public int GetPlayerCrystal() { return 20; }
		public TrialBuffData GetBuffData(int id) { return id == 1 ? new TrialBuffData { ID = 1, Cost = 30 } : null; }
		public Dictionary<int, TrialBuffData> GetBuffDatas() { return new Dictionary<int, TrialBuffData>(); }
		public void AddBuff(int id) {}
	}

	/// <summary>An unknown buff and one dearer than the crystals are refused before any request (no server is reached).</summary>
	[Fact]
	public void TheBuffShopRefusesAnUnknownBuffAndOneItCantPayWithoutAsking() {
		using (new Play(false)) {
			var view = new BuffView();
			// Only the presenter's hookup to the view's event matters here, so the instance is not
			// kept.
			new TrialBuffPresenter(view, new BuffRepository());
			view.Select(7);
			view.Select(1);
			// Unknown ID 7 and buff 1 (30 against 20 crystals) both get the same refusal message.
			Assert.Equal(new[] { "Not enough crystals.", "Not enough crystals." }, view.Messages);
		}
	}

	[Fact]
	public void TheRankingListsEachClassTodayAndYesterdayAndShowsAMembersTeam() {
		using (var play = Open()) {
			play.Click(Main + "/Rank");
			play.Until(Rows + "/TrialRankObject(Clone)");
			// One frame passes so the grid's rows are in place before their labels are read.
			play.Player.Frames(1);
			string[] labels = { "Rank", "Name", "Floor", "Reward", "Days" };
			Assert.Equal(new[] { "No. 1 Skipper Floor 12 60 5-day streak", "No. 2 Standin User Floor 6 5000 1-day streak" }, Texts(play, Rows, labels));
			// Tab C matches the player's class shown on the main panel, Class C, which is why
			// Rowan appears in it.
			play.Click(Rank + "/Tabs/C");
			play.Player.Frames(1);
			Assert.Equal(new[] { "No. 1 Marlin Floor 9 40 3-day streak", "No. 2 Rowan Floor 3 3000 2-day streak", "No. 3 Coral Floor 2 30 2-day streak" }, Texts(play, Rows, labels));
			// The third row's reward is shown with the pirate coin sprite.
			Assert.Equal("PIRATE_COIN", play.Player.Get<UISprite>(Rows + "/TrialRankObject(Clone)#3/Coin").spriteName);
			// The selected class tab's label turns cyan.
			Assert.Equal(Color.cyan, play.Player.Get<UILabel>(Rank + "/Tabs/C/Label").color);
			play.Click(Rows + "/TrialRankObject(Clone)/View");
			play.Until("UI Root/PvpMemberPanel(Clone)/Grid/PvpMemberInfo(Clone)");
			Assert.Equal("Marlin", play.Text("UI Root/PvpMemberPanel(Clone)/Name"));
			play.Click("UI Root/PvpMemberPanel(Clone)/Close");

			// The first click switches to yesterday's ranking, after which the button offers
			// "Today's Ranking"; the test then waits for three rows.
			play.Click(Rank + "/LastDay");
			play.Until(() => play.Text(Rank + "/LastDay/Label") == "Today's Ranking");
			play.Until(() => play.Player.Find(Rows).transform.childCount == 3);
			play.Player.Frames(1);
			Assert.Equal(new[] { "Marlin Floor 7", "Coral Floor 5", "Rowan Floor 4" }, Texts(play, Rows, "Name", "Floor"));
			Assert.Empty(EngineHost.Errors);
		}
	}
}
