/*
 * Drives the ship screen from the Team menu and from Home, and the crew job screen, through taps
 * and drags. Login seeds the whole account of the seeded player under the server State lock before
 * logging in. Next steps the ship carousel and waits for the name to change. Each test compares
 * labels with the account's ships, items, ActiveShip and Team on the server.
 */
using System.Linq;
using System.Text.Json.Nodes;
using StandIn;
using UnityEngine;
using Xunit;

public class ShipTests {
	const string Ships = "UI Root/ShipUI(Clone)", Mine = Ships + "/Mine", Locked = Ships + "/Locked";
	const string Jobs = "UI Root/ShipJobUI(Clone)";

	/// <summary>
	/// Returns the whole account, not only its player node; callers hold the State lock.
	/// </summary>
	static JsonObject Rowan(Play play) {
		return play.Server.FindAccount("10000001");
	}

	/// <summary>
	/// Here seed is required, not optional, and receives the account object.
	/// </summary>
	static Play Login(System.Action<JsonObject> seed) {
		var play = new Play();
		lock (play.Server.State) seed(Rowan(play));
		play.LoginToMain();
		play.ClosePopups();
		return play;
	}

	/// <summary>
	/// Waiting for the name means the next ship has loaded before anything reads it.
	/// </summary>
	static void Next(Play play, string name) {
		play.Click(Ships + "/Ships/Next");
		play.Until(() => play.Text(Ships + "/Name") == name);
	}

	[Fact]
	public void RefitsBuysAndBoardsShipsFromTheTeamMenu() {
		using (var play = BagTests.Open("Boat", Ships + "/Name")) {
			play.Until(() => play.Text(Ships + "/Name") == "Sloop" && play.Text(Ships + "/Parts/Num") == "13");
			// The Sloop at level 2 is the boarded ship: its button reads Leave and a tap on Board
			// is refused as disabled.
			Assert.Equal("2", play.Text(Mine + "/Lv"));
			Assert.Equal("Leave", play.Text(Mine + "/Board/Label"));
			Assert.Equal(Mine + "/Board is disabled", play.Player.Click(Mine + "/Board"));

			// A refit uses one part, 13 to 12, and shows exp 170/250; the server keeps the 170 on
			// ship "1".
			play.Click(Mine + "/Update");
			play.Until(() => play.Text(Mine + "/Exp/Label") == "170/250");
			Assert.Equal("12", play.Text(Ships + "/Parts/Num"));

			Next(play, "Brigantine");
			// The Brigantine lists four conditions; buying it costs 5000 gold, 15000 to 10000, and
			// a part, leaving items "2" at 11 on the server, and turns its button to Board.
			Assert.Equal(new[] { "Requires level 10.", "Costs Gold x5000", "Costs Ship Parts", "Clear Harbor Master" },
				Enumerable.Range(1, 4).Select(i => play.Text(Locked + "/Conditions/" + i)));
			play.Click(Locked + "/Buy");
			play.Until(() => play.Text(Mine + "/Board/Label") == "Board");
			Assert.Equal("10000", play.Text(Play.Main + "/Header/GameCoin"));
			play.Click(Mine + "/Board");
			play.Until(() => play.Text(Mine + "/Board/Label") == "Leave");

			Next(play, "Galleon");
			// The Galleon's first condition is red and its Buy disabled; the server owns ships 0,
			// 1 and 2, with ActiveShip 2.
			Assert.Equal(Color.red, play.Player.Get<UILabel>(Locked + "/Conditions/1").color);
			Assert.Equal(Locked + "/Buy is disabled", play.Player.Click(Locked + "/Buy"));
			lock (play.Server.State) {
				var account = Rowan(play);
				Assert.Equal(170, (int)account["ships"]["1"]["Exp"]);
				Assert.Equal(2, (int)account["player"]["ActiveShip"]);
				Assert.Equal(new[] { "0", "1", "2" }, account["ships"].AsObject().Select(s => s.Key));
				Assert.Equal(11, (int)account["items"]["2"]["Num"]);
			}
			Assert.Empty(EngineHost.Errors);
		}
	}

	/// <summary>
	/// From Home only the player's ships: leaving while a ship still loads puts the spinner away; the day's parts already
	/// given, a ship at the top level refits no more.
	/// </summary>
	[Fact]
	public void HomeShowsOwnShipsTheirDetailsAndRefusesARefitAtTheTopLevel() {
		using (var play = Login(a => {
			// Parts marked as given today and ship "1" at level 10, so the screen keeps 10 parts
			// and the refit hits the maximum.
			a["player"]["LastGotShipItemTime"] = GameServer.Now;
			a["ships"]["1"]["Level"] = 10;
		})) {
			play.Click(Play.Home + "/Ships");
			play.Until(() => play.Text(Ships + "/Name") == "Sloop");
			Next(play, "Dinghy");
			// Leaves while the next ship is loading; after 30 frames no loading spinner may
			// remain.
			play.Back();
			play.Until(Play.Home);
			play.Player.Frames(30);
			Assert.Null(play.Player.Find("LoadingTransition/Loading"));
			play.Click(Play.Home + "/Ships");
			play.Until(() => play.Text(Ships + "/Name") == "Sloop");
			Assert.Equal("10", play.Text(Ships + "/Parts/Num"));
			play.Click(Mine + "/Update");
			// The refit is refused at the top level, and items "2" stays at 10.
			play.Until(() => play.Text(Play.MsgBox + "/Msg") == "Maximum level reached.");
			play.Click(Play.MsgBox + "/Buttons/Ok");

			// The ship detail page shows Int 38 and the skill Broadside.
			play.Click(Ships + "/Ships");
			play.Until(() => play.Text("UI Root/ShipDetailPage(Clone)/Int") == "38");
			Assert.Equal("Broadside", play.Text("UI Root/ShipDetailPage(Clone)/Skills/1"));
			play.Click("UI Root/ShipDetailPage(Clone)/Close");
			// From the Sloop, Next gives Dinghy then Sloop again, so from Home only the player's
			// two ships cycle.
			Next(play, "Dinghy");
			Next(play, "Sloop");
			lock (play.Server.State)
				Assert.Equal(10, (int)Rowan(play)["items"]["2"]["Num"]);
			Assert.Empty(EngineHost.Errors);
		}
	}

	[Fact]
	public void DragsTheCrewBetweenPostsButNeverEmptiesTheCaptainsPost() {
		using (var play = BagTests.Open("Team", "UI Root/CardInfo(Clone)/Finish")) {
			play.Click("UI Root/CardInfo(Clone)/Finish");
			play.Until(() => play.Text(Jobs + "/Posts/4/Effect") == "AGI+25%");
			Assert.Equal("Captain", play.Text(Jobs + "/Posts/1/Title"));
			Assert.Equal("Hero_M", play.Player.Get<UITexture>(Jobs + "/Cards/1").mainTexture.name);

			// Drag returns null when the gesture ran; dragging the captain 300 to the right puts
			// Wren on post 1.
			Assert.Null(play.Player.Drag(Jobs + "/Cards/1", 300, 0));
			play.Player.Frames(1);
			Assert.Equal("Wren", play.Player.Get<UITexture>(Jobs + "/Cards/1").mainTexture.name);
			// Dragging the captain down out of the post is refused with a toast, so post 1 never
			// becomes empty.
			Assert.Null(play.Player.Drag(Jobs + "/Cards/1", 0, -200));
			play.Until(() => play.Text("UI Root/CentralMsg(Clone)/Msg/Label") == "Assign the captain first.");
			// Card 3 dragged down leaves its post, which then shows INT+30%.
			Assert.Null(play.Player.Drag(Jobs + "/Cards/3", 0, -200));
			play.Player.Frames(1);
			Assert.Null(play.Player.Find(Jobs + "/Cards/3"));
			Assert.Equal("INT+30%", play.Text(Jobs + "/Posts/3/Effect"));

			play.Back();
			// Back saves the posts; the Until lambda takes the State lock itself each time it
			// polls the server's Team array.
			play.Until(() => { lock (play.Server.State) return Rowan(play)["player"]["Team"].ToJsonString() == "[2,1,0,0,0,3]"; });
			Assert.Empty(EngineHost.Errors);
		}
	}
}
