using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class J19Scratch {
	readonly ITestOutputHelper output;
	public J19Scratch(ITestOutputHelper output) { this.output = output; }
	static void Tap(Play play, string path) {
		play.Until(path);
		play.Player.Frames(1);
		play.Until(() => play.Player.Click(path) == null);
		play.Player.Frames(1);
	}

	[Fact]
	public void Story() {
		using (var play = new Play()) {
			lock (play.Server.State) play.Server.FindAccount("10000001")["quests"].AsObject().Remove("1001004");
			play.LoginToMain();
			play.ClosePopups();
			const string Q = "UI Root/QuestPanel(Clone)";
			play.Click(Play.Home + "/Quest");
			Tap(play, Q + "/UIRoot/Tags/Scroll/Grid/StageTag1001");
			Tap(play, Q + "/UIRoot/Stages/Scroll/Grid/Quest1001004");
			Tap(play, "UI Root/QuestStageDetailPanel(Clone)/Go");
			Tap(play, "UI Root/BattlePrepareUI(Clone)/Go");
			const string S = "UI Root/StoryPanel(Clone)";
			for (int i = 0; i < 7; i++) {
				play.Player.Until(() => false, 60);
				output.WriteLine(play.Player.Dump(S));
				output.WriteLine("L=" + play.Player.Find(S + "/Left")?.transform.localPosition + " R=" + play.Player.Find(S + "/Right")?.transform.localPosition);
				play.Player.Click(S);
			}
			play.Player.Until(() => false, 60);
			output.WriteLine(play.Player.Dump());
			output.WriteLine(string.Join("\n", EngineHost.Errors));
		}
	}
}
