using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class NewbieTests {
	const string N = "UI Root/NewbieTeachingView(Clone)", Dialog = N + "/Dialog/Label", S = "UI Root/StoryPanel(Clone)", Role = "UI Root/CreateRoleView(Clone)";
	const string Board = "UI Root/RankingBoard(Clone)/Board";

	static JsonNode Player(Play play) {
		lock (play.Server.State) return play.Server.Accounts.Last()["player"].DeepClone();
	}

	/// <summary>Taps through the story on screen until it closes.</summary>
	static void Story(Play play) {
		play.Until(S);
		play.Until(() => {
			if (play.Text(S + "/Text") != "") play.Player.Click(S);
			return play.Player.Find(S) == null;
		});
	}

	/// <summary>Taps the tutorial's copy of the control its finger points at.</summary>
	static void Finger(Play play, string name) {
		play.Until(N + "/Finger/" + name + "(Clone)");
		play.Click(N + "/Finger/" + name + "(Clone)");
	}

	/// <summary>
	/// A new device gets a new account (newbie 1): the opening, the role (the female one), the story and the guided first
	/// battle with the tutorial crew, the story and the name (an empty one and one another player has are refused),
	/// then the guided first recruit; each chapter is finished on the server.
	/// </summary>
	[Fact]
	public void ANewPlayerGoesFromTheOpeningThroughRoleBattleAndNameToTheFirstRecruit() {
		using (var play = new Play()) {
			PlayDataMgr.Instance.ClearDatas();
			lock (play.Server.State) play.Server.FindAccount("10000001")["token"] = "another device";
			play.FastLogin();
			play.Until(Play.Login + "/ServerView/Now");
			play.Click(Play.Login);
			play.Until(() => play.Text(Role + "/Scroll/Grid/1/Name") == "Rowena");
			Assert.Equal(2, (int)Player(play)["newbie"]);
			play.Player.Frames(2);
			play.Click(Role + "/Right");
			play.Click(Role + "/Ok");
			Story(play);
			Assert.Equal(3, (int)Player(play)["newbie"]);
			Assert.Equal(2, (int)Player(play)["Gender"]);
			play.Until(() => play.Player.Find("Field/Roles/Role0") != null && play.Player.Find("LoadingTransition/Panel/Circle") == null);
			Assert.Null(play.Player.Drag("UI Root/Touch", 80, 0));

			play.Until(() => play.Text(Dialog) == "See the five icons beside you? Those are your skill buttons.");
			play.Click(N);
			Assert.Equal("Tap this button on the right.", play.Text(Dialog));
			Assert.Equal(6, Object.FindObjectOfType<BattleController>().playerRoleDatas.Count(r => r != null && r.m_CardInfo.Lv == 90));
			play.Until(() => play.Player.Get<UIButton>("UI Root/BattleUI/Commands/AI").isEnabled);
			play.Click("UI Root/BattleUI/Commands/AI");
			play.Until(() => play.Player.Click("UI Root/BattleUI/Screen") != null && play.Player.Find("Field/Roles/Role0") != null);
			play.Until(() => play.Player.Find("LoadingTransition/Panel/Circle") == null);
			Assert.Null(play.Player.Drag("UI Root/Touch", 80, 0));
			play.Until(() => play.Player.Find(Board + "/Ok") != null && play.Text(Board + "/Money") == "60");
			play.Click(Board + "/Ok");
			Story(play);
			Assert.Equal(4, (int)Player(play)["newbie"]);

			Assert.Equal("What should we call you, captain?", play.Text(Dialog));
			play.Click(N + "/TakeName/Ok");
			Assert.Equal("Please enter a name.", play.Text("UI Root/CentralMsg(Clone)/Msg/Label"));
			play.Player.Input(N + "/TakeName/Input", "rowan");
			play.Click(N + "/TakeName/Ok");
			play.Player.Frames(10);
			Assert.Equal("What should we call you, captain?", play.Text(Dialog));
			Assert.Equal("", (string)Player(play)["Name"]);
			play.Player.Input(N + "/TakeName/Input", "　Marina ");
			Assert.Equal("Marina", play.Player.Get<UIInput>(N + "/TakeName/Input").value);
			play.Click(N + "/TakeName/Ok");
			play.Until(() => play.Text(Dialog) == "Let us recruit a new companion!");
			Assert.Equal("Marina", play.Text(Play.Main + "/Header/Name"));
			Assert.Equal(5, (int)Player(play)["newbie"]);

			play.Click(N);
			Assert.Equal("Tap Shop.", play.Text(Dialog));
			Finger(play, "Store");
			Finger(play, "Machine");
			Finger(play, "Draw1");
			const string Result = "UI Root/GachaResultPanel(Clone)";
			play.Until(() => play.Player.Get<Animator>(Result + "/Anim")?.GetCurrentAnimatorStateInfo(0).IsName("Lottery_A_OP") == true);
			Assert.Null(play.Player.Drag(Result + "/Cup", 300, 0));
			play.Until(() => play.Player.Click(Result + "/Touch") != null && play.Player.Find("UI Root/GachaResultMsg(Clone)") != null);
			Assert.Equal("A new companion! Head back home.", play.Text(Dialog));
			Finger(play, "Close");
			play.Until(() => play.Text(Dialog) == "New companions can be recruited any time in the shop.");
			play.Click(N);
			Assert.Equal("Now let us set up your team.", play.Text(Dialog));
			play.Until(Play.Home);
			Assert.Equal(6, (int)Player(play)["newbie"]);
			Assert.Equal(0, (int)Player(play)["StoreCoin"]);
			lock (play.Server.State) Assert.Equal(2, play.Server.Accounts.Last()["cards"].AsObject().Count);
			Assert.Empty(EngineHost.Errors);
		}
	}
}
