using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class J19Scratch {
	readonly ITestOutputHelper output;
	public J19Scratch(ITestOutputHelper output) { this.output = output; }
	void Show(Play play, string path = null) {
		play.Player.Until(() => false, 60);
		output.WriteLine("----\n" + play.Player.Dump(path));
		output.WriteLine(string.Join("\n", EngineHost.Errors));
	}

	[Fact]
	public void NewAccount() {
		using (var play = new Play()) {
			lock (play.Server.State) play.Server.FindAccount("10000001")["token"] = "elsewhere";
			play.FastLogin();
			play.Until(Play.Login + "/ServerView/Now");
			play.Click(Play.Login);
			const string C = "UI Root/CreateRoleView(Clone)";
			play.Until(C + "/Ok");
			Show(play, C);
			play.Click(C + "/Right");
			Show(play, C);
			play.Click(C + "/Ok");
			play.Until("UI Root/StoryPanel(Clone)/Text");
			play.Player.Until(() => false, 60);
			play.Click("UI Root/StoryPanel(Clone)");
			play.Player.Until(() => false, 60);
			play.Click("UI Root/StoryPanel(Clone)");
			play.Player.Until(() => play.Player.Find("Field/Roles/Role0") != null && play.Player.Find("LoadingTransition/Panel/Circle") == null);
			Show(play);
			play.Player.Drag("UI Root/Touch", 80, 0);
			play.Player.Frames(15);
			play.Until("UI Root/NewbieTeachingView(Clone)/Dialog/Label");
			play.Click("UI Root/NewbieTeachingView(Clone)");
			play.Until(() => play.Player.Find("Battle/States/PlayerChoose") != null && play.Player.Get<UIButton>("UI Root/BattleUI/Commands/AI").isEnabled);
			play.Click("UI Root/BattleUI/Commands/AI");
			bool end = play.Player.Until(() => play.Player.Find("Battle/States/End") != null, 6000);
			output.WriteLine("end " + end);
			Show(play, "UI Root");
			for (int i = 0; i < 10; i++) { play.Player.Click("UI Root/BattleUI/Screen"); play.Player.Until(() => false, 100); if (play.Player.Find("Field/Roles/Role0") != null) break; }
			Show(play, "UI Root");
			play.Player.Drag("UI Root/Touch", 80, 0);
			play.Player.Frames(15);
			play.Until("UI Root/RankingBoard(Clone)/Board/Ok");
			play.Player.Frames(1);
			play.Click("UI Root/RankingBoard(Clone)/Board/Ok");
			const string S = "UI Root/StoryPanel(Clone)", N = "UI Root/NewbieTeachingView(Clone)";
			play.Until(S + "/Text");
			play.Player.Until(() => false, 60);
			play.Click(S);
			play.Player.Until(() => false, 60);
			play.Click(S);
			play.Until(N + "/TakeName/Input");
			Show(play, N);
			play.Click(N + "/TakeName/Ok");
			Show(play, "UI Root/CentralMsg(Clone)");
			play.Player.Input(N + "/TakeName/Input", " admiral GM ");
			play.Click(N + "/TakeName/Ok");
			Show(play, "UI Root/CentralMsg(Clone)");
			play.Player.Input(N + "/TakeName/Input", "rowan");
			play.Click(N + "/TakeName/Ok");
			Show(play, N);
			play.Click(N + "/TakeName/Random");
			Show(play, N);
			play.Click(N + "/TakeName/RandomSp");
			play.Player.Input(N + "/TakeName/Input", "　Marina ");
			play.Click(N + "/TakeName/Ok");
			play.Until(() => play.Text(N + "/Dialog/Label") == "Let us recruit a new companion!");
			output.WriteLine("=== chapter 5");
			play.Click(N);
			play.Click(N + "/Finger/Store(Clone)");
			Show(play, N);
			play.Until(N + "/Finger/Machine(Clone)");
			play.Click(N + "/Finger/Machine(Clone)");
			Show(play, N);
			play.Until(N + "/Finger/Draw1(Clone)");
			play.Click(N + "/Finger/Draw1(Clone)");
			const string R = "UI Root/GachaResultPanel(Clone)";
			play.Until(R + "/Cup");
			play.Player.Frames(5);
			play.Player.Drag(R + "/Cup", 300, 0);
			play.Until(() => { play.Player.Click(R + "/Touch"); return play.Player.Find("UI Root/GachaResultMsg(Clone)") != null; });
			Show(play, "UI Root");
			play.Until(N + "/Finger/Close(Clone)");
			play.Click(N + "/Finger/Close(Clone)");
			Show(play, "UI Root");
			play.Click(N);
			Show(play, "UI Root");
			lock (play.Server.State) output.WriteLine(play.Server.Accounts.Last().ToJsonString());
		}
	}
}
