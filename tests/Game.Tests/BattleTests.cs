using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class BattleTests {
	readonly ITestOutputHelper output;
	public BattleTests(ITestOutputHelper output) { this.output = output; }

	[Fact]
	public void OfflineTestBattleReachesItsEnd() {
		using (var play = new Play()) {
			play.LoginToMain();
			play.ClosePopups();
			var controller = Resources.Load<GameObject>("Scenes/Battle").transform.Find("Battle").gameObject;
			UnityEngine.Object.DestroyImmediate(controller.GetComponent<BattleDataProvider>());
			var test = controller.AddComponent<TestBattleDataProvider>();
			test.itemIDs = new int[0];
			test.playerRoleIDs = new[] { 1014003, 1043001, 1033001, 0, 0, 0 };
			test.playerLeves = new[] { 12, 8, 6, 1, 1, 1 };
			test.role1Equipments = test.role2Equipments = test.role3Equipments = new int[0];
			test.enemyRoleIDs = new[] { 2016001, 0, 2016002, 0, 0, 0 };
			test.enemyLevels = new[] { 3, 1, 3, 1, 1, 1 };
			BattleController.enterBattle(false, null);
			play.Until(() => play.Player.Find("Battle/States/PlayerChoose") != null && play.Player.Get<UIButton>("UI Root/BattleUI/Commands/Attack").isEnabled);
			play.Click("UI Root/BattleUI/Commands/AI");
			for (int i = 0; i < 40; i++) {
				play.Player.Frames(20);
				var bc = UnityEngine.Object.FindObjectOfType<BattleController>();
				output.WriteLine(i + " " + bc.GetCurrentState() + " msg=" + play.Text("UI Root/BattleUI/Msg") + " hp=" + string.Join(",", System.Linq.Enumerable.Select(bc.playerRoleDatas, r => r == null ? "-" : r.HP.ToString())) + " / " + string.Join(",", System.Linq.Enumerable.Select(bc.enemyRoleDatas, r => r == null ? "-" : r.HP.ToString())));
			}
			play.Player.Frames(300);
			output.WriteLine(play.Player.Dump());
			output.WriteLine(string.Join("\n", EngineHost.Errors));
		}
	}
}
