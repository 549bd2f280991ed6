using System;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class MapPlayTests {
	readonly ITestOutputHelper output;
	public MapPlayTests(ITestOutputHelper output) { this.output = output; }

	const string Q = "UI Root/QuestPanel(Clone)", Detail = "UI Root/QuestStageDetailPanel(Clone)", Prepare = "UI Root/BattlePrepareUI(Clone)";

	static void Tap(Play play, string path) {
		play.Until(() => play.Player.Click(path) == null);
		play.Player.Frames(1);
	}

	/// <summary>Logs in and enters the story stage through the quest list and the battle preparation; returns on the map.</summary>
	static Play EnterStage(int stage) {
		var play = new Play();
		play.LoginToMain();
		play.ClosePopups();
		play.Click(Play.Home + "/Quest");
		Tap(play, Q + "/UIRoot/Tags/Scroll/Grid/StageTag1001");
		Tap(play, Q + "/UIRoot/Stages/Scroll/Grid/Quest" + stage);
		Tap(play, Detail + "/Go");
		Tap(play, Prepare + "/Go");
		play.Until("Field/Roles/Role0");
		return play;
	}

	[Fact]
	public void Explore() {
		using (var play = EnterStage(1001003)) {
			play.Until(() => play.Player.Find("LoadingTransition/Panel/Circle") == null);
			Action<string> log = m => output.WriteLine(m + ": pos=" + MapPlayCommonDefine.StaticDatas.playerPosition + " msg=" + play.Text("UI Root/MapPlayUI/Msg") + " talk=" + play.Text("UI Root/Talk/Label") + " talkActive=" + (play.Player.Find("UI Root/Talk") != null) + " errors=" + EngineHost.Errors.Count);
			Tap(play, "Field/Events/Npc1");
			log("npc");
			Tap(play, "UI Root/Talk");
			log("talk1");
			Tap(play, "UI Root/Talk");
			log("talk2");
			Tap(play, "UI Root/Talk");
			log("talk3");
			play.Player.Drag("UI Root/Touch", 0, -80); play.Player.Frames(20); log("down (wall)");
			play.Player.Drag("UI Root/Touch", 80, 0); play.Player.Frames(20); log("right");
			Tap(play, "Field/Events/Treasure1_0"); play.Player.Frames(5); log("chest");
			play.Player.Drag("UI Root/Touch", 80, 0); play.Player.Frames(20); log("right");
			Tap(play, "UI Root/Talk"); log("trigger talk");
			play.Player.Frames(5); log("after");
			play.Player.Drag("UI Root/Touch", 0, 80); play.Player.Frames(60); log("up");
			output.WriteLine(play.Player.Dump());
			output.WriteLine(string.Join("\n", EngineHost.Errors));
		}
	}
}
