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
	public void Scratch2() {
		using (var play = new Play()) {
			play.LoginToMain();
			play.ClosePopups();
			play.Click(Play.Main + "/Tabs/Contest");
			play.Until(Contest + "/PVP");
			play.Click(Contest + "/PVP");
			const string Row = Pvp + "/PvpRankTab(Clone)/Scroll/Grid/PvpPlayerRank(Clone)";
			play.Until(Row);
			play.Click(Row + "/Challenge");
			play.Until(() => play.Player.Find("Battle") != null);
			for (int i = 0; i < 60 && play.Player.Find("UI Root/PvpResult/Ok") == null; i++) {
				play.Player.Frames(20);
				var bc = UnityEngine.Object.FindObjectOfType<BattleController>();
				if (bc != null && bc.playerRoleDatas != null && bc.enemyRoleDatas != null) output.WriteLine(i + " " + bc.GetCurrentState() + " hp=" + string.Join(",", bc.playerRoleDatas.Select(r => r == null ? "-" : r.HP.ToString())) + " / " + string.Join(",", bc.enemyRoleDatas.Select(r => r == null ? "-" : r.HP.ToString())));
			}
			play.Player.Frames(100);
			output.WriteLine(play.Player.Dump("UI Root/PvpResult"));
			output.WriteLine(string.Join("\n", EngineHost.Errors));
			play.Click("UI Root/PvpResult/Ok");
			play.Until(Pvp + "/PvpRankTab(Clone)");
			play.Player.Frames(30);
			output.WriteLine(play.Player.Dump("UI Root"));
			output.WriteLine(string.Join("\n", EngineHost.Errors));
		}
	}

	[Fact]
	public void Scratch3() {
		using (var play = new Play()) {
			lock (play.Server.State) { var p = play.Server.FindAccount("10000001")["player"]; p["Score"] = 25; p["scoreUpdateTime"] = GameServer.Now; p["pvpRemainTimes"] = 0; p["PVPRemainTimeUpdateTime"] = GameServer.Now; }
			play.LoginToMain();
			play.ClosePopups();
			play.Click(Play.Main + "/Tabs/Contest");
			play.Until(Contest + "/PVP");
			play.Click(Contest + "/PVP");
			const string Row = Pvp + "/PvpRankTab(Clone)/Scroll/Grid/PvpPlayerRank(Clone)";
			play.Until(Row);
			play.Click(Row + "/Challenge");
			play.Player.Frames(30);
			output.WriteLine(play.Player.Dump("UI Root/RecoverDialogView(Clone)"));
			play.Click("UI Root/RecoverDialogView(Clone)/Ok");
			play.Player.Frames(30);
			output.WriteLine(play.Player.Dump("UI Root"));
			play.Click(Pvp + "/Tabs/Report");
			play.Player.Frames(30);
			output.WriteLine(play.Player.Dump(Pvp));
			play.Click(Pvp + "/Reward");
			play.Player.Frames(30);
			output.WriteLine(play.Player.Dump("UI Root/PvpRewardPanel(Clone)"));
			play.Click("UI Root/PvpRewardPanel(Clone)/PvpScoreRewardTab(Clone)/Scroll/Grid/PvpRewardInfo(Clone)/Get");
			play.Player.Frames(30);
			play.Click("UI Root/PvpRewardPanel(Clone)/Tabs/Prestige");
			play.Player.Frames(30);
			play.Click("UI Root/PvpRewardPanel(Clone)/Tabs/Rank");
			play.Player.Frames(30);
			play.Click("UI Root/PvpRewardPanel(Clone)/PvpRankRewardTab(Clone)/Scroll/Grid/PvpRewardInfo(Clone)/Get");
			play.Player.Frames(30);
			output.WriteLine(play.Player.Dump("UI Root"));
			output.WriteLine(string.Join("\n", EngineHost.Errors));
		}
	}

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
			const string Row = Pvp + "/PvpRankTab(Clone)/Scroll/Grid/PvpPlayerRank(Clone)";
			play.Click(Row + "/Team");
			play.Until("UI Root/PvpMemberPanel(Clone)/Grid/PvpMemberInfo(Clone)");
			output.WriteLine(play.Player.Dump("UI Root/PvpMemberPanel(Clone)"));
			play.Click("UI Root/PvpMemberPanel(Clone)/Grid/PvpMemberInfo(Clone)");
			play.Until("UI Root/PvpCardInfo(Clone)/Detail");
			play.Player.Frames(30);
			output.WriteLine(play.Player.Dump("UI Root/PvpCardInfo(Clone)"));
			play.Click("UI Root/PvpCardInfo(Clone)/Equips/Equip1");
			play.Player.Frames(30);
			output.WriteLine(play.Player.Dump("UI Root"));
			output.WriteLine(string.Join("\n", EngineHost.Errors));
		}
	}
}
