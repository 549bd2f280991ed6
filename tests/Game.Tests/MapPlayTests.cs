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
	static Play EnterStage(int stage, Action<JsonObject> seed = null) {
		var play = new Play();
		if (seed != null)
			lock (play.Server.State) seed(play.Server.State);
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

	void Fight(Play play) {
		play.Until(() => play.Player.Find("Battle/States/PlayerChoose") != null && play.Player.Get<UIButton>("UI Root/BattleUI/Commands/Attack").isEnabled);
		play.Click("UI Root/BattleUI/Commands/AI");
		Assert.True(play.Player.Until(() => play.Player.Find("Battle/States/End") != null, 6000));
		var bc = UnityEngine.Object.FindObjectOfType<BattleController>();
		output.WriteLine("hp=" + string.Join(",", bc.playerRoleDatas.Select(r => r == null ? "-" : r.HP.ToString())) + " / " + string.Join(",", bc.enemyRoleDatas.Select(r => r == null ? "-" : r.HP.ToString())));
		Assert.True(play.Player.Until(() => { play.Player.Click("UI Root/BattleUI/Screen"); return play.Player.Find("Field/Roles/Role0") != null; }, 3000));
		play.Until(() => play.Player.Find("LoadingTransition/Panel/Circle") == null);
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
			Fight(play); log("back");
			Tap(play, "Field/Events/Treasure2_1"); play.Player.Frames(60); log("rare chest");
			output.WriteLine(play.Player.Dump("UI Root/OpenTreasurePanel(Clone)"));
			Tap(play, "UI Root/OpenTreasurePanel(Clone)/Close");
			play.Player.Drag("UI Root/Touch", 0, 80); play.Player.Frames(60); log("up boss");
			Fight(play); log("back2");
			play.Player.Drag("UI Root/Touch", 80, 0); play.Player.Frames(200); log("end"); Tap(play, "UI Root/RankingBoard(Clone)/Board/Ok"); play.Player.Frames(300); log("ok");
			output.WriteLine(play.Player.Dump());
			output.WriteLine(string.Join("\n", EngineHost.Errors));
		}
	}

	[Fact]
	public void Lose() {
		using (var play = EnterStage(1001003, s => { s["accounts"][0]["player"]["Team"] = new JsonArray(1, 0, 0, 0, 0, 0); s["accounts"][0]["cards"]["1"]["Lv"] = 1; s["accounts"][0]["player"]["StoreCoin"] = 15; })) {
			play.Until(() => play.Player.Find("LoadingTransition/Panel/Circle") == null);
			play.Player.Drag("UI Root/Touch", 80, 0); play.Player.Frames(20);
			play.Player.Drag("UI Root/Touch", 80, 0); play.Player.Frames(20);
			Tap(play, "UI Root/Talk");
			play.Player.Drag("UI Root/Touch", 0, 80); play.Player.Frames(60);
			play.Until(() => play.Player.Find("Battle/States/PlayerChoose") != null && play.Player.Get<UIButton>("UI Root/BattleUI/Commands/Attack").isEnabled);
			play.Click("UI Root/BattleUI/Commands/AI");
			const string Board = "UI Root/RankingBoard(Clone)/Board";
			Assert.True(play.Player.Until(() => play.Player.Get<UISprite>(Board + "/Top")?.spriteName == "UI_BASE_lose", 6000));
			output.WriteLine(play.Player.Dump("UI Root/RankingBoard(Clone)"));
			Tap(play, Board + "/Revive");
			play.Player.Frames(30);
			output.WriteLine(play.Player.Dump(Play.MsgBox));
			Tap(play, Play.MsgBox + "/Buttons/Ok");
			Assert.True(play.Player.Until(() => play.Player.Get<UISprite>(Board + "/Top")?.spriteName == "UI_BASE_lose", 6000));
			output.WriteLine(play.Text("UI Root/RankingBoard(Clone)/Board/Reborn/Gems"));
			Tap(play, Board + "/Revive");
			play.Player.Frames(30);
			output.WriteLine(play.Player.Dump(Play.MsgBox));
			Tap(play, Play.MsgBox + "/Buttons/Cancel");
			Tap(play, Board + "/GiveUp");
			play.Player.Frames(10);
			output.WriteLine(play.Player.Dump(Play.MsgBox));
			Tap(play, Play.MsgBox + "/Buttons/Ok");
			play.Until("UI Root/QuestPanel(Clone)");
			lock (play.Server.State) output.WriteLine(play.Server.State["accounts"][0]["player"].ToJsonString());
			output.WriteLine(string.Join("\n", EngineHost.Errors));
		}
	}
}
