/*
 * Runs one exploration sequence at sea after seeding TotalCharge. Each kind of outcome panel is
 * checked in turn, along with the gold, items, level and exploration points it leaves.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ExploreTests {
	const string Sea = "UI Root/ExploreSeaPanel(Clone)", Item = "UI Root/ExploreItemPanel(Clone)/Bg", Island = "UI Root/ExploreQuestPanel(Clone)/Bg";
	const string Result = "UI Root/ExploreResultPanel(Clone)", LevelUp = "UI Root/LevelUp(Clone)";
	const string Detail = "UI Root/QuestStageDetailPanel(Clone)";

	static void Explore(Play play) {
		// The sea takes input once its Ap label shows and the Mask is gone.
		play.Until(() => play.Player.Find(Sea + "/Ap") != null && play.Player.Find(Sea + "/Mask") == null);
		play.Click(Sea + "/ExploreBtn");
	}

	[Fact]
	public void EachExplorationShowsWhatItFoundUntilALevelUp() {
		using (var play = TownTests.Open("Explore", p => p["TotalCharge"] = 100)) {
			Explore(play);
			play.Until(Result + "/Ok");
			Assert.Equal("Success", play.Text(Result + "/Title"));
			// A success pays 200 and leaves 5 exploration points.
			Assert.Equal("200", play.Text(Result + "/Coin"));
			Assert.Equal("Exploration points: 5", play.Text(Sea + "/Ap"));
			Explore(play);
			play.Until(Item + "/Ok");
			Assert.Equal("Ship Parts", play.Text(Item + "/Name"));
			Assert.Equal("2", play.Text(Item + "/Num"));
			play.Click(Item + "/Ok");
			Explore(play);
			play.Until(Island + "/Ok");
			Assert.Equal("Whispering Isle", play.Text(Island + "/Name"));
			play.Click(Island + "/Ok");
			Explore(play);
			// The fourth exploration raises the player from level 12 to 13 and refills the points
			// to 6.
			play.Until(LevelUp + "/Ok");
			Assert.Equal("12", play.Text(LevelUp + "/OldLv"));
			Assert.Equal("13", play.Text(LevelUp + "/NewLv"));
			BagTests.Tap(play, LevelUp + "/Ok");
			Assert.Equal("13", play.Text(Play.Main + "/Header/Lv"));
			Assert.Equal("Exploration points: 6", play.Text(Sea + "/Ap"));
			Assert.Equal(12, TownTests.Items(play, 10503003));
			lock (play.Server.State) Assert.Equal("16600", TownTests.Player(play)["GameCoin"].ToJsonString());
			// AllExplore ends on an island whose Stage button replaces the sea with the stage
			// detail; closing it brings back the result panel with 0 points.
			play.Click(Sea + "/AllExplore");
			Explore(play);
			BagTests.Tap(play, Island + "/Stage");
			play.Until(Detail + "/Close");
			Assert.Null(play.Player.Find(Sea));
			BagTests.Tap(play, Detail + "/Close");
			play.Until(() => play.Text(Result + "/Title") == "Super great success!");
			play.Until(() => play.Player.Find(Sea + "/Mask") == null);
			Assert.Equal("Exploration points: 0", play.Text(Sea + "/Ap"));
			Assert.Empty(EngineHost.Errors);
		}
	}
}
