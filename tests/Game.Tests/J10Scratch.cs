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
			play.Player.Frames(60);
			play.Click(Play.Main + "/Tabs/Store");
			play.Until("UI Root/StoreView(Clone)/Egg/Machine");
			play.Click("UI Root/StoreView(Clone)/Tabs/Store");
			play.Click("UI Root/StoreView(Clone)/Store/Scroll/Grid/2/Buy");
			play.Click(Play.MsgBox + "/Buttons/Ok");
			for (int i = 0; i < 150; i++) { play.Player.Frames(1); output.WriteLine(i + " act=" + (play.Player.Find("UI Root/ActivitiesView(Clone)") != null) + " home=" + (play.Player.Find("UI Root/HomeUI(Clone)") != null) + " title=" + play.Text(Play.Main + "/BackTitle/Title")); }
			output.WriteLine(string.Join("\n", EngineHost.Errors));
		}
	}
}
