/*
 * Tests of the Town tab. Open logs in the fixed test account, switches to the Town tab, and waits
 * for its Explore label; it can optionally edit the player's server record first and click a town
 * function afterwards. Player and Items read that account's record on the server.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using StandIn;
using UnityEngine;
using Xunit;

public class TownTests {
	public const string Town = "UI Root/ExplorePanel(Clone)", Toast = "UI Root/CentralMsg(Clone)/Msg/Label";

	/// <summary>Logs in (after seed changes the seeded player) and opens the Town tab; with func, that town function too.</summary>
	public static Play Open(string func = null, Action<JsonNode> seed = null) {
		var play = new Play();
		// The seed edit runs under the server state lock and before login, so the login response
		// already reflects it.
		if (seed != null)
			lock (play.Server.State) seed(Player(play));
		play.LoginToMain();
		play.ClosePopups();
		play.Click(Play.Main + "/Tabs/Town");
		// Waiting for the Explore label's text ensures the panel has loaded before any caller
		// clicks a function or reads it.
		play.Until(() => play.Text(Town + "/Explore/Label") == "Explore");
		if (func != null)
			play.Click(Town + "/" + func);
		return play;
	}

	public static JsonNode Player(Play play) {
		return play.Server.FindAccount("10000001")["player"];
	}

	public static int Items(Play play, int id) {
		lock (play.Server.State)
			return play.Server.FindAccount("10000001")["items"].AsObject().Where(i => (int)i.Value["ID"] == id).Sum(i => (int)i.Value["Num"]);
	}

	[Fact]
	public void TownShowsExplorePointsMysteryQuestsAndTheWeather() {
		using (var play = Open()) {
			const string Weather = Town + "/WeatherRoot(Clone)";
			Assert.Equal("Exploration points: 6", play.Text(Town + "/Ap"));
			Assert.Equal("Tavern", play.Text(Town + "/Tavern/Label"));
			Assert.NotNull(play.Player.Find(Town + "/Myst"));
			Assert.Null(play.Player.Find(Town + "/MystSprite"));
			Assert.NotNull(play.Player.Find(Weather + "/Effect/Rain"));
			Assert.Equal(100 / 255f, play.Player.Get<UITexture>(Weather + "/Alpha").color.a, 3);
			Assert.Equal("Mist_Sea", play.Player.Get<UISprite>(Weather + "/Mist/2").spriteName);
			Assert.Equal(160 / 255f, play.Player.Get<UISprite>(Weather + "/Mist/2").color.a, 3);
			Assert.Empty(EngineHost.Errors);
		}
	}

	[Fact]
	public void MysteryQuestsStayHiddenWhileNoIslandIsOpen() {
		// The seed replaces the Explore data with one stage stamped 13 hours before the server's
		// current time; with it, the mystery quest button is hidden and its sprite is shown
		// instead.
		using (var play = Open(seed: p => p["Explore"] = new JsonObject { ["Stage"] = new JsonObject { ["4001003"] = GameServer.Now - 13 * 3600 } })) {
			Assert.Null(play.Player.Find(Town + "/Myst"));
			Assert.NotNull(play.Player.Find(Town + "/MystSprite"));
		}
	}
}
