/*
 * Tests the recover dialog that sells exploration points for gems, reached from the sea panel
 * through TownTests.Open with the refill time moved ahead so the points read 0. OpenDialog taps
 * Explore and waits for the dialog's cost; each test then buys or is refused, checking labels and
 * the seeded player's StoreCoin and ExploreChargeCount.
 */
using StandIn;
using UnityEngine;
using Xunit;

public class RecoverTests {
	const string Sea = "UI Root/ExploreSeaPanel(Clone)", Dialog = "UI Root/RecoverDialogView(Clone)";

	/// <summary>The sea with no exploration points left (and the seeded player changed by seed): exploring opens the dialog.</summary>
	static Play OpenDialog(System.Action<System.Text.Json.Nodes.JsonNode> seed = null) {
		var play = TownTests.Open("Explore", p => {
			p["EPRefillTime"] = GameServer.Now + 3600;
			// The caller's seed runs after the refill time is set, so it may change any key, that
			// one included.
			seed?.Invoke(p);
		});
		play.Until(() => play.Text(Sea + "/Ap") == "Exploration points: 0");
		play.Click(Sea + "/ExploreBtn");
		// Null, no label yet, and empty, a label not yet filled, both keep the wait going.
		play.Until(() => play.Text(Dialog + "/Cost") != null && play.Text(Dialog + "/Cost") != "");
		return play;
	}

	[Fact]
	public void WithoutExplorePointsTheDialogBuysThemWithGems() {
		using (var play = OpenDialog()) {
			// A cost of 10 with 3/3 purchases left gives +6 points; StoreCoin goes from 120 to 110
			// and ExploreChargeCount becomes 1.
			Assert.Equal("10", play.Text(Dialog + "/Cost"));
			Assert.Equal("3/3", play.Text(Dialog + "/ChargeCount"));
			Assert.Equal("+6", play.Text(Dialog + "/RecoverValue"));
			play.Click(Dialog + "/Ok");
			play.Until(() => play.Player.Find(Dialog) == null);
			play.Until(() => play.Text(Sea + "/Ap") == "Exploration points: 6");
			Assert.Equal("110", play.Text(Play.Main + "/Header/StoreCoin"));
			lock (play.Server.State) Assert.Equal("1", TownTests.Player(play)["ExploreChargeCount"].ToJsonString());
			Assert.Empty(EngineHost.Errors);
		}
	}

	[Fact]
	public void NoPurchasesLeftOrTooFewGemsBuyNothing() {
		// With 3 purchases made the dialog says none are left and Ok refuses the tap, so
		// Player.Click returns non-null.
		using (var play = OpenDialog(p => p["ExploreChargeCount"] = 3)) {
			Assert.Equal("No challenges left today.", play.Text(Dialog + "/ChargeCount"));
			Assert.Equal("40", play.Text(Dialog + "/Cost"));
			Assert.NotNull(play.Player.Click(Dialog + "/Ok"));
		}
		// A second Play with 5 gems against a cost of 10: Ok asks to top up, and the server's
		// StoreCoin stays 5.
		using (var play = OpenDialog(p => p["StoreCoin"] = 5)) {
			play.Click(Dialog + "/Ok");
			play.Until(() => play.Text(Play.MsgBox + "/Msg") == "Not enough gems. Go to the top-up page?");
			lock (play.Server.State) Assert.Equal("5", TownTests.Player(play)["StoreCoin"].ToJsonString());
		}
	}
}
