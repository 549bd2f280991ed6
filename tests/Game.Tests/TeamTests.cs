/*
 * Checks team formation from the team menu down to the server's stored team. Formation opens the
 * card info screen and selects a slot, Texture reads icon names without throwing when a part is
 * missing, and Cards exposes the account's card data. Tests click through the panels and compare
 * the labels and icons against the server state.
 */
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class TeamTests {
	public const string Menu = "UI Root/TeamMenu(Clone)", Info = "UI Root/CardInfo(Clone)", List = "UI Root/CardList(Clone)/List/Grid/";

	/// <summary>Logs in, opens the team formation and selects the team slot.</summary>
	public static Play Formation(int slot) {
		// The second argument is the slot-5 path under the card info screen.
		var play = BagTests.Open("Team", Info + "/Upper/Grid/5");
		play.Click(Info + "/Upper/Grid/" + slot);
		return play;
	}

	public static JsonObject Cards(Play play) {
		// This does not lock Server.State, so callers must hold the lock themselves, as the tests
		// here do for other server reads.
		return play.Server.FindAccount("10000001")["cards"].AsObject();
	}

	static string Texture(Play play, string path) {
		// Gives null if the path has no UITexture or the texture has no image.
		return play.Player.Get<UITexture>(path)?.mainTexture?.name;
	}

	[Fact]
	public void TeamMenuOpensTheFormationAndComesBackToIt() {
		using (var play = BagTests.Open("Team", Info + "/Upper/Grid/5")) {
			// Slot 3 shows empty_item because no card is placed there.
			Assert.Equal(new[] { "Hero_M", "Wren", "Nerine", "empty_item" }, new[] { 0, 1, 2, 3 }.Select(i => Texture(play, Info + "/Upper/Grid/" + i + "/Icon")));
			Assert.Equal("[be5aff]Rowan +1[-]", play.Text(Info + "/Detail/Name"));
			Assert.Equal("Captain", play.Text(Info + "/Detail/Leader"));
			// Slot 0 shows no friendship label, while slot 1 does.
			Assert.Null(play.Player.Find(Info + "/Friendship/Label"));
			play.Click(Info + "/Close");
			play.Until(() => play.Player.Find(Info) == null && play.Player.Find(Menu + "/Team") != null);
			Assert.Equal("Team", play.Text(Play.Main + "/BackTitle/Title"));
			Assert.NotNull(play.Player.Find(Menu + "/Friend/Remind"));
			// Click returns this message instead of null because the Skill button is disabled.
			Assert.Equal(Menu + "/Skill is disabled", play.Player.Click(Menu + "/Skill"));
			Assert.Empty(EngineHost.Errors);
		}
	}

	[Fact]
	public void ChangingASlotTakesTheCardPickedFromTheList() {
		const string Source = "UI Root/SourceSubUI(Clone)/List/Grid/";
		using (var play = Formation(1)) {
			Assert.Equal("[3c96ff]Cutpurse Wren[-]", play.Text(Info + "/Detail/Name"));
			Assert.Equal("[ffd700]Partners in Crime[-]", play.Text(Info + "/Friendships/1"));
			Assert.Equal("120", play.Text(Info + "/Friendship/Label"));
			BagTests.Tap(play, Info + "/Source");
			play.Until(Source + "1/Go");
			Assert.Equal("Harbor Waters Smugglers' Cove", play.Text(Source + "0/Name"));
			// The second source entry cannot be used, so its Go button is disabled.
			Assert.Equal(Source + "1/Go is disabled", play.Player.Click(Source + "1/Go"));
			play.Click("UI Root/SourceSubUI(Clone)/Close");
			Assert.Null(play.Player.Find("UI Root/SourceSubUI(Clone)"));
			play.Click(Info + "/Change");
			play.Until(List + "13/Btn");
			// The card list is laid out in this grid order, not by id.
			Assert.Equal(new[] { "1", "4", "2", "3", "14", "13" }, play.Player.Find(List).GetComponent<UIGrid>().GetChildList().Select(t => t.name));
			Assert.Equal("In team", play.Text(List + "3/Btn/Label"));
			// Card 3 is already in the team, so its button reads "In team" and cannot be picked.
			Assert.Equal(List + "3/Btn is disabled", play.Player.Click(List + "3/Btn"));
			play.Click(List + "4/Btn");
			play.Until(() => Texture(play, Info + "/Upper/Grid/1/Icon") == "Tobin");
			Assert.Equal("[3c96ff]Deckhand Tobin +7[-]", play.Text(Info + "/Detail/Name"));
			lock (play.Server.State)
				Assert.Equal("[1,4,3,0,0,0]", play.Server.FindAccount("10000001")["player"]["Team"].ToJsonString());
			Assert.Empty(EngineHost.Errors);
		}
	}

	[Fact]
	public void CardHintShowsTheSlotsCardAndItsTabs() {
		const string Hint = "UI Root/CardDetailHint(Clone)";
		using (var play = Formation(1)) {
			play.Click(Info + "/Below/Grid/1");
			play.Until(() => play.Text(Hint + "/Name") == "[3c96ff]Cutpurse Wren[-]");
			Assert.Equal("8/40", play.Text(Hint + "/Lv"));
			Assert.Equal("Wren", Texture(play, Hint + "/Cards/Grid/1"));
			play.Click(Hint + "/Right/Friend");
			Assert.Equal("120", play.Text(Hint + "/Detail/Friend/Point"));
			Assert.Equal("[808080]Quick Fingers[-]", play.Text(Hint + "/Detail/Friend/2"));
			play.Click(Hint + "/Right/Property");
			// Only the chosen tab's detail is shown, so opening Property removes the Friend
			// detail.
			Assert.Null(play.Player.Find(Hint + "/Detail/Friend"));
			Assert.Equal("56", play.Text(Hint + "/Detail/Property/Str"));
			play.Click(Hint + "/Right/Skill");
			Assert.Equal("Cutlass Slash", play.Text(Hint + "/Detail/Skill/Name"));
			play.Click(Hint + "/Right/Sound");
			Assert.NotNull(play.Player.Find(Hint + "/Detail/Sound/Voice5"));
			play.Click(Hint + "/Detail/Hide");
			// Hide removes the whole detail area, while the hint itself stays open.
			Assert.Null(play.Player.Find(Hint + "/Detail"));
			play.Click(Hint + "/Right/Exit");
			// Exit closes the hint and returns to the card info screen, which still shows slot 1's
			// card.
			play.Until(() => play.Player.Find(Hint) == null && play.Player.Find(Info + "/Detail") != null);
			Assert.Equal("[3c96ff]Cutpurse Wren[-]", play.Text(Info + "/Detail/Name"));
			Assert.Empty(EngineHost.Errors);
		}
	}
}
