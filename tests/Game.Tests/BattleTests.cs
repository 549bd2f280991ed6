/*
 * Tests the battle rules on two levels. One scene test fights a whole battle through the UI with a
 * test data provider. The others build roles, effects and managers directly to check turn order,
 * damage scaling, effect expiry, AI choices and stage bookkeeping. Role builds a ready-to-fight
 * role from a card ID and level.
 */
using System.Collections;
using System.Linq;
using BattlePlayCommonDefine;
using UnityEngine;
using Xunit;

/// <summary>Logs in once, for the tables the battle rules read.</summary>
public class LoggedIn {
	public LoggedIn() {
		using (var play = new Play())
			play.LoginToMain();
	}
}

/// <summary>
/// xUnit creates LoggedIn once before the first test of this class, which the tests that open no
/// Play of their own rely on for loaded tables.
/// </summary>
public class BattleTests : IClassFixture<LoggedIn> {
	const string UI = "UI Root/BattleUI";

	/// <summary>
	/// The battle scene with the offline test provider in place of the stage's (its fields as a tester sets them): the ship
	/// fires its broadside first (level 5 starts with full AP); an attack ignores a tap on a partner and takes the enemy
	/// tapped; then the crew fights on auto and the battle ends won.
	/// </summary>
	[Fact]
	public void TheOfflineTestBattleIsFoughtOnAutoToItsEnd() {
		using (var play = new Play()) {
			play.LoginToMain();
			play.ClosePopups();
			// The test provider replaces the stage's on the loaded scene asset before enterBattle
			// runs; DestroyImmediate removes the old component at once, so only one provider is on
			// the object.
			var controller = Resources.Load<GameObject>("Scenes/Battle").transform.Find("Battle").gameObject;
			Object.DestroyImmediate(controller.GetComponent<BattleDataProvider>());
			var test = controller.AddComponent<TestBattleDataProvider>();
			test.itemIDs = new int[0];
			// Zero IDs leave positions empty: three crew members, and enemies at positions 0 and 2
			// only.
			test.playerRoleIDs = new[] { 1014003, 1043001, 1033001, 0, 0, 0 };
			test.playerLeves = new[] { 12, 8, 6, 1, 1, 1 };
			test.role1Equipments = test.role2Equipments = test.role3Equipments = new int[0];
			test.enemyRoleIDs = new[] { 2016001, 0, 2016002, 0, 0, 0 };
			test.enemyLevels = new[] { 3, 1, 3, 1, 1, 1 };
			test.shipID = 2;
			test.shipLevel = 5;
			BattleController.enterBattle(false, null);
			// The fight takes input once the PlayerChoose state object exists and Attack is
			// enabled.
			play.Until(() => play.Player.Find("Battle/States/PlayerChoose") != null && play.Player.Get<UIButton>(UI + "/Commands/Attack").isEnabled);
			var battle = Object.FindObjectOfType<BattleController>();
			// Every enemy is already below full HP before the first command is given.
			Assert.All(battle.enemyRoleDatas.Where(r => r != null), r => Assert.True(r.HP < r.MaxHP));
			play.Click(UI + "/Commands/Attack");
			Assert.Equal(2, play.Player.Get<UIGrid>(UI + "/CharacterUI/Scroll/Grid").GetChildList().Count);
			// Tapping a partner leaves the state at choosing an action, while tapping an enemy
			// starts the role's action.
			play.Click("Field/Roles/PlayerRole1/Body");
			Assert.Equal(eBattleState.BS_PLAYER_CHOOSE_ACTION, battle.GetCurrentState());
			play.Click("Field/Roles/EnemyRole2/Body");
			Assert.Equal(eBattleState.BS_ROLE_ACTION, battle.GetCurrentState());
			play.Until(() => play.Player.Find("Battle/States/PlayerChoose") != null && play.Player.Get<UIButton>(UI + "/Commands/Attack").isEnabled);
			// Switching the crew to auto shows Manual on the button.
			play.Click(UI + "/Commands/AI");
			Assert.Equal("Manual", play.Text(UI + "/Commands/AI/Label"));
			// Player.Until returns false instead of throwing if the End state doesn't appear
			// within its 3000 limit, and Assert.True turns that into a failure.
			Assert.True(play.Player.Until(() => play.Player.Find("Battle/States/End") != null, 3000));
			Assert.True(battle.IsEnemyAllDead());
			// After the win the UI names the partner gained and shows 20 money.
			play.Until(() => play.Text(UI + "/GetPartner/Name") == "Cutpurse Wren");
			Assert.Equal("20", play.Text(UI + "/Money"));
			Assert.Empty(EngineHost.Errors);
		}
	}

	/// <summary>
	/// Skills are taken in learned order, so a skill's index in roleSkillDatas is what an AI
	/// command's iActinoID refers to, as the Tide Heal check uses; HP and MP start full.
	/// </summary>
	static RoleData Role(int id, int lv, uint pos, bool isPlayer = true) {
		var role = new RoleData { bIsPlayer = isPlayer, m_RolePos = pos, m_CardInfo = new CardInfo { Serial = -1, ID = id, Lv = lv } };
		role.roleSkillDatas = Enumerable.Range(0, role.m_CardInfo.LearnedSkillCount).Select(role.m_CardInfo.GetLearnedSkill).ToArray();
		role.HP = role.MaxHP;
		role.MP = role.MaxMP;
		return role;
	}

	static EffectData Effect(eEffectType type, params float[] values) {
		return new EffectData { EffectID = (int)type, EffectValues = values };
	}

	[Fact]
	public void TheFasterActsFirstAndASpeedUpMovesARoleAhead() {
		RoleData rowan = Role(1014003, 12, 0), wren = Role(1043001, 8, 1), nerine = Role(1033001, 6, 2);
		var order = new ArrayList { nerine, rowan, wren };
		order.Sort(new ActionOrderComparer());
		// The unsorted list comes out as wren, rowan, nerine; a 200 speed-up then moves nerine,
		// the last, to the front.
		Assert.Equal(new[] { wren, rowan, nerine }, order.Cast<RoleData>());
		nerine.AddEffect(Effect(eEffectType.ET_SPEED_UP, 0, 200), null, null);
		order.Sort(new ActionOrderComparer());
		Assert.Same(nerine, order[0]);
	}

	[Fact]
	public void SkillBaseDamageScalesWithTheTargetsJobAndAilment() {
		RoleData crab = Role(2016001, 5, 0, false);
		var skill = new SkillTableData { AgainstType = 1, AgainstTypeIntensity = 2, Property = 1, effectDatas = new[] { Effect(eEffectType.ET_HURT, 1) } };
		// Base 100 becomes 150 against the crab, and 225 once it is poisoned, a further factor of
		// 1.5; with AgainstType 3 the body formula turns 80 into 120.
		Assert.Equal(150f, RoleSkillEffectMgr.Instance.GetMagicSkillBaseMK(null, skill, crab, 100));
		crab.AddEffect(Effect(eEffectType.ET_POISON, 0, 3), null, null);
		Assert.Equal(225f, RoleSkillEffectMgr.Instance.GetMagicSkillBaseMK(null, skill, crab, 100));
		skill.AgainstType = 3;
		Assert.Equal(120f, RoleSkillEffectMgr.Instance.GetBodySkillBaseCK(null, skill, crab, 80));
	}

	[Fact]
	public void RoundEffectsExpireAfterTheirRoundsAndStunAndCantBeHitExcludeEachOther() {
		RoleData wren = Role(1043001, 8, 0);
		wren.AddEffect(Effect(eEffectType.e_Type_Stun, 0, 2), null, null);
		// A stun with 2 as its second value survives the first check and is gone after the second.
		wren.CheckNeedToRemoveEffects();
		Assert.True(wren.EffectExists(eEffectType.e_Type_Stun));
		wren.CheckNeedToRemoveEffects();
		Assert.False(wren.EffectExists(eEffectType.e_Type_Stun));
		wren.AddEffect(Effect(eEffectType.e_Type_Stun, 0, 2), null, null);
		// Adding CantBeHit to a stunned role removes the stun, leaving only CantBeHit.
		wren.AddEffect(Effect(eEffectType.e_Type_CantBeHit, 0, 1), null, null);
		Assert.False(wren.EffectExists(eEffectType.e_Type_Stun));
		Assert.True(wren.EffectExists(eEffectType.e_Type_CantBeHit));
	}

	/// <summary>The AI revives a fallen partner with an item before it heals a hurt one, and heals before it attacks.</summary>
	[Fact]
	public void TheAIRevivesBeforeItHealsAndHealsBeforeItAttacks() {
		using (new Play()) {
			// PlayDataMgr is a shared singleton, so it is cleared before and after, keeping the
			// revive item out of other tests.
			PlayDataMgr.Instance.ClearDatas();
			RoleData rowan = Role(1014003, 12, 0), wren = Role(1043001, 8, 1), nerine = Role(1033001, 6, 2);
			var battle = new GameObject().AddComponent<BattleController>();
			battle.playerRoleDatas = new[] { rowan, wren, nerine, null, null, null };
			battle.enemyRoleDatas = new[] { Role(2016001, 5, 0, false), null, null, null, null, null };
			var ai = new RoleAIManager();
			// The AI acts for nerine; wren at 10 HP is hurt, so the first choice is a skill on
			// partner position 1, and its index names Tide Heal.
			ai.Init(battle, nerine);
			wren.HP = 10;
			RoleActCmdData cmd = ai.GetCurrentAction();
			Assert.Equal((eRoleActionCommands.RAC_USE_SKILL, eActionTargetType.AT_PARTNER, 1), (cmd.eActionCmd, cmd.eTargetType, cmd.iTargetPos));
			Assert.Equal("Tide Heal", nerine.roleSkillDatas[cmd.iActinoID].Name);
			// With rowan at 0 HP and one revive item usable, the choice moves to that item on
			// position 0, ahead of healing wren.
			rowan.HP = 0;
			PlayDataMgr.Instance.playerItems.Add(new UseItemData { itemInfoTabData = new ItemInfoTabData { ID = 10301003, Function = (int)eItemEffectType.IET_REBORN, Values = new float[] { 50 } }, canUseNum = 1 });
			cmd = ai.GetCurrentAction();
			Assert.Equal((eRoleActionCommands.RAC_USE_ITEM, 0, 10301003), (cmd.eActionCmd, cmd.iTargetPos, cmd.iActinoID));
			PlayDataMgr.Instance.ClearDatas();
		}
	}

	[Fact]
	public void TheStageKeepsItsRankItsDeadAndHandsOutEnemiesInTurn() {
		PlayDataMgr.Instance.ClearDatas();
		var mgr = PlayDataMgr.Instance;
		mgr.SetEnterStageData(new EnterStageData { StageLV = 5, EnemyList = new[] { 2016001, 2016002 }.Select(id => new EnemyDataFromServer { enemyID = id, giveMoney = 30, rewardID = 1023014 }).ToList() });
		// Enemies are handed out in list order and wrap around after the last.
		Assert.Equal(new[] { 2016001, 2016002, 2016001 }, Enumerable.Range(0, 3).Select(i => mgr.GetNextEnemyData().enemyID));
		var boss = new MapPlayCommonDefine.EnemyData { isBoss = true, lineMode = 0, dataFromServer = new EnemyDataFromServer { enemyID = 2016003, rewardID = 1023014, giveMoney = 150 } };
		// The boss is prepended to four handed-out enemies; the boss role at index 1 takes stage
		// level 5, and the money sums to 4 × 30 + 150 = 270.
		mgr.CreateEnemyRoleDatas(Enumerable.Range(0, 4).Select(i => new MapPlayCommonDefine.EnemyData { dataFromServer = mgr.GetNextEnemyData() }).Prepend(boss).ToList());
		Assert.True(mgr.GetEnemyRoleDatas()[1].isBoss);
		Assert.Equal(5, mgr.GetEnemyRoleDatas()[1].m_CardInfo.Lv);
		Assert.Equal(3, mgr.currentGotPartnerIds.Count);
		Assert.Equal(270, mgr.currentGotMoney);
		mgr.ReduceCurrentStageRank();
		mgr.ReduceCurrentStageRank();
		mgr.ReduceCurrentStageRank();
		// Adding the same death position twice keeps it only once.
		mgr.AddDeathCard(2);
		mgr.AddDeathCard(2);
		Assert.Equal(1, mgr.GetCurrentStageRank());
		Assert.Equal(new[] { 2 }, mgr.deathCards);
		mgr.ClearDatas();
	}
}
