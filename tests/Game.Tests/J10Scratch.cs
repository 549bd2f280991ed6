using StandIn;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class J10Scratch {
	readonly ITestOutputHelper output;
	public J10Scratch(ITestOutputHelper output) { this.output = output; }

	[Fact]
	public void ChargePage() {
		using (var play = new Play()) {
			play.LoginToMain();
			play.ClosePopups();
			play.Click(Play.Main + "/Tabs/Store");
			play.Until("UI Root/StoreView(Clone)/Egg/Machine");
			play.Click("UI Root/StoreView(Clone)/Tabs/Store");
			play.Click("UI Root/StoreView(Clone)/Store/Scroll/Grid/2/Buy");
			play.Click(Play.MsgBox + "/Buttons/Ok");
			play.Player.Frames(3); output.WriteLine(play.Player.Dump("UI Root/ActivitiesView(Clone)")); play.Player.Frames(90);
			output.WriteLine(play.Player.Dump("UI Root"));
			output.WriteLine(string.Join("\n", EngineHost.Errors));
		}
	}
}
