using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class PvpTests {
	const string Contest = "UI Root/ContestPanel(Clone)", Pvp = "UI Root/PvpPanel(Clone)";
	readonly ITestOutputHelper output;
	public PvpTests(ITestOutputHelper output) { this.output = output; }

	[Fact]
	public void Scratch() {
		using (var play = new Play()) {
			play.LoginToMain();
			play.ClosePopups();
			play.Click(Play.Main + "/Tabs/Contest");
			play.Until(Contest + "/PVP");
			play.Click(Contest + "/Trial");
			play.Player.Frames(5);
			output.WriteLine(play.Player.Dump("UI Root/CentralMsg(Clone)"));
			play.Click(Contest + "/PVP");
			play.Until(Pvp + "/PvpRankTab(Clone)");
			play.Player.Frames(30);
			output.WriteLine(play.Player.Dump(Pvp));
			output.WriteLine(string.Join("\n", EngineHost.Errors));
		}
	}
}
