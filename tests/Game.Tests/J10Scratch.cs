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
			StoreView.CreateChargePage(false, false);
			play.Player.Frames(60);
			output.WriteLine(play.Player.Dump("UI Root/StoreView(Clone)"));
			output.WriteLine(string.Join("\n", EngineHost.Errors));
		}
	}
}
