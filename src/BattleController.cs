/*
 * Runs one turn-based battle scene. A static entry point switches scenes and hands over a loading
 * coroutine, which loads role data and assets and spawns role objects. A static start flag, set by
 * the scene-change callback, is consumed in FixedUpdate to enter the init state once loading is
 * done. Each turn, a sorted list of living RoleData is scanned for the first role that has not
 * acted, and control moves between state objects by enabling one entry of allBattleStates at a
 * time. HP, MP and ship AP changes go through AddHP, AddMP and AddAP, which clamp the values and
 * refresh the UI.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;


public class BattleController : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy. Every static method below dereferences it, so they
	/// only work while a battle scene object exists.
	/// </summary>
	static BattleController instance = null;
	
	public event DelegateDefine.DelegateVoidReturnVoid OnFirstRoundEvent;
	public event DelegateDefine.DelegateVoidReturnVoid OnNextRoundEvent;
	
	/// <summary>
	/// Indexed by the role slot in CreateRole, so this array must be at least as long as
	/// playerRoleDatas.
	/// </summary>
	public Transform [] playerSwapnPos;		// three swapn positions of player
	/// <summary>
	/// Indexed by the role slot in CreateRole, so this array must be at least as long as
	/// enemyRoleDatas.
	/// </summary>
	public Transform [] enemySwapnPos;		// Five swapn positions of enemy
	
	public Transform	jumpRewardPosMoney;
	public Transform	jumpRewardPosExp;
	public Transform	jumpRewardPosPartnerNumber;
	public GameObject uiRoot;
	
	public BattleUIController battleUIController;
	
	/// <summary>
	/// Indexed by (int)eBattleState. The BS_ROLE_ACTION entry must carry a BattleRoleActionState
	/// and the BS_BATTLE_END entry a BattleEndState, because other methods read those components
	/// from them.
	/// </summary>
	public GameObject [] allBattleStates;			// all state preperated datas
	
	public GameObject roleRoot;
	
	public CutinEffectBehavior cutInEffect;
	
	public RoleCameraController roleCamera;
	
	public GameObject blackMask;
	
	public BoatRootController boatController;
	
	public SpriteRenderer battleBackGround;
	
	
	IBattleDataProvider battleDataProvider;
	
	PlayAssetPlatte platte;
	
	/// <summary>
	/// Holds RoleData of the roles in turn order, as sorted by ActionOrderComparer. currentOrderIdx
	/// indexes into it.
	/// </summary>
	ArrayList actionOrderList = new ArrayList();	// order of take actions

	/// <summary>
	/// Kept within the list, or 0: the -1 from ChooseTheNextActionRole is replaced by 0 before a
	/// new round starts.
	/// </summary>
	int currentOrderIdx = 0;
	
	/// <summary>
	/// Starts as the enum's zero value. ChangeState deactivates allBattleStates at this index
	/// first, so the first call hides entry 0.
	/// </summary>
	BattlePlayCommonDefine.eBattleState currentState;

	/// <summary>
	/// 0 until FirstRound sets it to 1; each NextRound adds one.
	/// </summary>
	uint m_currentRound = 0;

	GameObject[] playerRoles = null;		// all roles OBJ
	public GameObject[] enemyRoles = null;
	public GameObject mercenaryRole = null;
	
	public AudioClip BossComingSoundClip;
	
	public RoleData[] playerRoleDatas = null;
	public RoleData[] enemyRoleDatas = null;
	public RoleData mercenaryData = null;
	public BattlePlayCommonDefine.RoleActCmdData m_currentCmdData = new BattlePlayCommonDefine.RoleActCmdData();

	public bool m_PlayerWantToControl = true;					// press AUTO button to change it
	public bool m_IsRunningPlayerAI = false;
	
	/// <summary>
	/// Static so the static start callbacks can set it without an instance. FixedUpdate consumes it
	/// only after dataLoaded is true.
	/// </summary>
	private static bool battleCanBeStarted = false;
	private bool m_ReadyGoBackToMapPlay = false;				// prepare successed ,only run ONCE
	
	public bool []enemyHasBossSkill;
	
	/// <summary>
	/// Set by AddRoleToOrderList; read and cleared in CheckNextRoundOrEndGame, which then re-sorts
	/// the list without rebuilding it.
	/// </summary>
	public bool needToRecalculateActionOrder = false;
	public bool hadUsedMercenarySkill = false;
	
	public bool m_IsBossFight = false;
	
	
	/// <summary>
	/// Becomes true only at the end of startLoading, and only if this object still exists.
	/// FixedUpdate waits on it.
	/// </summary>
	bool dataLoaded = false;
	
	// Target pos list for current role
	private List<uint> m_CurrentTargetPosList;


	public IBattleDataProvider GetBattleDataProvider()
	{
		return battleDataProvider;
	}

	/// <summary>
	/// The loading lambda reads instance when it is invoked, so it must run after this component's
	/// Awake in the loaded scene.
	/// </summary>
	public static void enterBattle(bool isBossFight, PlayAssetPlatte platte) {
		App.changeScene("Battle", StartBattle, () => { return instance.startLoading(isBossFight, platte); });
	}
	
	/// <summary>
	/// Marks PvP before the scene change and passes "PVP" as the music name, which overrides the
	/// boss/normal choice.
	/// </summary>
	public static void enterPvpBattle(bool isBossFight, PlayAssetPlatte platte) {
		PvpBattleDataProvider.IsInPvP = true;
		App.changeScene("PvpBattle", StartPvpBattle, () => { return instance.startLoading(isBossFight, platte, "PVP"); });
	}
	
	public static void enterTrialBattle(bool isBossFight, PlayAssetPlatte platte) {
		App.changeScene("TrialBattle", StartTrialBattle, () => { return instance.startLoading(isBossFight, platte, "Stage_Sewer"); });
	}

	public static void ReplayResultPartnerAni()
	{
		instance.battleUIController.ReplayNewbiePartnerAni();
	}	
	/// <summary>
	/// Returns the live list. GetMyAllTargets replaces the reference, so a caller that keeps an old
	/// list will not see later target changes.
	/// </summary>
	public static List<uint> GetCurrentTargetsPosList()
	{
		return instance.m_CurrentTargetPosList;
	}
	
	public static BattlePlayCommonDefine.eActionTargetType GetCurrentTargetType()
	{
		return instance.m_currentCmdData.eTargetType;
	}
	
	public static GameObject[] GetPlayerRoles()
	{
		return instance.playerRoles;
	}
	
	public static GameObject[] GetEnemyRoles()
	{
		return instance.enemyRoles;
	}
	
	/// <summary>
	/// Loads in two phases. The first runs only the provider's LoadData and waits for it. The
	/// second adds music, the shadow effect, sound words, reward icons, the background, the boss
	/// effect and role effects to the same group, then waits again. The scene is set up only after
	/// both phases finish.
	/// </summary>
	IEnumerator startLoading(bool isBossFight, PlayAssetPlatte platte, string bgMusic = "")
	{
		// null == use default platte
		platte = platte ?? new PlayAssetPlatte();
		this.platte = platte;
		
		AudioClip bgm = null;
		Sprite background = null;

		m_IsBossFight=isBossFight;
						
		
		var group = new CallbackGroup()
			.add(battleDataProvider.LoadData, this, battleUIController, platte);

		// Steps the nested enumerator by hand so that this coroutine yields each of its steps.
		IEnumerator waitData = AssetLoader.waitGroupComplete(group);
		while (waitData.MoveNext())
			yield return waitData.Current;
		string bgmStr;
		// For example, bgMusic "" with isBossFight true gives "Boss", while bgMusic "PVP" gives
		// "PVP" whatever isBossFight is.
		if(String.IsNullOrEmpty(bgMusic))
			bgmStr=isBossFight ? "Boss" : "Battle";
		else
			bgmStr=bgMusic;
		// The callbacks store into the captured locals bgm and background, which are read only
		// after the second wait.
		group.add<string, AudioClip>(AssetLoader.loadMusic, bgmStr, (clip) => { return bgm = clip; })
			.add<string, bool, GameObject>(platte.loadEffect, EffectManager.shadowEffectName, false, (GameObject obj) => { return obj; });

		SoundWordEffect.loadSoundWords(group);
		JumpRewardController.loadRewardIcons(group);
		// Test scenes load no background, and the sprite is also left unchanged later on.
		if (!battleDataProvider.isTestScene) {
			// real
			group.add<string, Sprite>(AssetLoader.loadBattleBackground, MapPlayCommonDefine.StaticDatas.questStageData.BGImage, (sprite) => { return background = sprite; });
		}
		
		if(m_IsBossFight){
			group.add<string, GameObject>(AssetLoader.loadEffect, EffectManager.SHOW_BOSS_EFFECT_NAME, (GameObject obj) => { return obj; });
		}
		
		foreach (var effectName in RoleController.requiredEffects) {
			group.add<string, GameObject>(AssetLoader.loadEffect, effectName, (GameObject obj) => { return obj; });
		}

		IEnumerator waitAssets = AssetLoader.waitGroupComplete(group);
		while (waitAssets.MoveNext())
			yield return waitAssets.Current;

		// Asset may fail to load when battle is cancelled
		if (gameObject) {
			if (!battleDataProvider.isTestScene) {
				battleBackGround.sprite = background;
			}
			
			App.playMusic(bgm);
			
			// Re-arms GoBackToMapPlay so it can run once for this battle.
			m_ReadyGoBackToMapPlay = false;
			
			// Needs playerRoleDatas and enemyRoleDatas to be non-null by this point.
			InitWithRoleDatas();
			ShipInfo shipInfo = battleDataProvider.GetShipInfo();
			if (shipInfo != null) {
				boatController.CreateShip(shipInfo,battleDataProvider);
			}
			dataLoaded = true;
				
			
			// A weather index of 0 or less creates no weather view.
			if(MapPlayCommonDefine.StaticDatas.questStageData.BattleWeatherIndex>0)
			{
				var parent = GameObject.Find("UI Root");

				WeatherView.CreateWeatherView(parent,MapPlayCommonDefine.StaticDatas.questStageData.BattleWeatherIndex,WeatherUIKind.BattleUI);
			}
			// Awake hid this object. Activating it here lets FixedUpdate run, and FixedUpdate can
			// now see dataLoaded.
			gameObject.SetActive(true);
			
			battleUIController.RunNewbie();
		}
		
		App.cleanupMemory(false);
	}
	
	/// <summary>
	/// Normal mode passes -1 to ResetToCurrentPlaySpeed and leaves player control as set. PvP and
	/// trial instead pass 1 and switch to AI control.
	/// </summary>
	public static void StartBattle()
	{
		// normal mode
		PlayDataMgr.Instance.ResetToCurrentPlaySpeed(-1);
		battleCanBeStarted = true;
	}
	
	/// <summary>
	/// PvP forces auto play: the AI runs and player control is off.
	/// </summary>
	public static void StartPvpBattle()
	{
		instance.m_IsRunningPlayerAI=true;
		PlayDataMgr.Instance.ResetToCurrentPlaySpeed(1);
		instance.m_PlayerWantToControl = false;
		battleCanBeStarted = true;
	}
	
	/// <summary>
	/// Trial battles use the same auto-play setup as PvP.
	/// </summary>
	public static void StartTrialBattle()
	{
		instance.m_IsRunningPlayerAI=true;
		PlayDataMgr.Instance.ResetToCurrentPlaySpeed(1);
		instance.m_PlayerWantToControl = false;
		battleCanBeStarted = true;
	}
	
	void Awake() {
		instance = this;
		
		// Evaluates to null if no component implements IBattleDataProvider. startLoading would
		// then fail on its first use.
		battleDataProvider = GetComponent(typeof(IBattleDataProvider)) as IBattleDataProvider;
		
		m_CurrentTargetPosList = new List<uint>();

		// make sure we start hidden
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Covers both sides, skipping empty slots and objects that have no RoleController.
	/// </summary>
	public void ShowAllRolesStatus()
	{
		// Show player roles status
		for (int i = 0; i < playerRoles.Length; i++)
		{
			if (playerRoles[i] != null)
			{
				RoleController roleContrl = playerRoles[i].GetComponentInChildren<RoleController>();
				if (roleContrl != null)
				{
					roleContrl.ShowStatus();
				}
			}
		}
		
		// Show enemy roles status
		for (int i = 0; i < enemyRoles.Length; i++)
		{
			if (enemyRoles[i] != null)
			{
				RoleController roleContrl = enemyRoles[i].GetComponentInChildren<RoleController>();
				if (roleContrl != null)
				{
					roleContrl.ShowStatus();
				}
			}
		}
	}
	
	/// <summary>
	/// Mirrors ShowAllRolesStatus, but hides the status.
	/// </summary>
	public void HideAllRolesStatus()
	{
		// Hide player roles status
		for (int i = 0; i < playerRoles.Length; i++)
		{
			if (playerRoles[i] != null)
			{
				RoleController roleContrl = playerRoles[i].GetComponentInChildren<RoleController>();
				if (roleContrl != null)
				{
					roleContrl.HideStatus();
				}
			}
		}
		
		// Hide enemy roles status
		for (int i = 0; i < enemyRoles.Length; i++)
		{
			if (enemyRoles[i] != null)
			{
				RoleController roleContrl = enemyRoles[i].GetComponentInChildren<RoleController>();
				if (roleContrl != null)
				{
					roleContrl.HideStatus();
				}
			}
		}
	}
	
	/// <summary>
	/// Revives the roles in the play data first, then calls Live on each existing role object
	/// through the controller that CreateRole stored in RoleSettings.
	/// </summary>
	public void RebornAllPlayerRoles()
	{
		PlayDataMgr.Instance.RebornAllPlayerRoles(true);
		// make it visible
		for (int i = 0; i < playerRoles.Length; i++)
		{
			if (playerRoles[i] != null)
			{
				RoleSettings mySetting = playerRoles[i].GetComponent<RoleSettings>();
				if (mySetting != null)
				{
					mySetting.myRoleController.Live();
				}
			}	
		}
	}
	
	/// <summary>
	/// Null slots count as having acted, so empty or all-null arrays give true. Dead roles are not
	/// skipped: a dead role whose flag is false keeps this false.
	/// </summary>
	public bool AllRolesHadTakenAction()
	{
		foreach (RoleData roleData in playerRoleDatas)
		{
			if (roleData != null && roleData.m_HadTakenAction == false)
			{
				return false;
			}
		}
		foreach (RoleData roleData in enemyRoleDatas)
		{
			if (roleData != null && roleData.m_HadTakenAction == false)
			{
				return false;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Called from NextRound at every round start and again from OnDestroy.
	/// </summary>
	public void ResetAllRolesHadTakenAction()
	{
		foreach (RoleData roleData in playerRoleDatas)
		{
			if (roleData != null)
			{
				roleData.m_HadTakenAction = false;
			}
		}
		foreach (RoleData roleData in enemyRoleDatas)
		{
			if (roleData != null)
			{
				roleData.m_HadTakenAction = false;
			}
		}
	}
	
	/// <summary>
	/// A side counts as alive only if some non-null role has HP above 0. An empty or all-null array
	/// counts as all dead.
	/// </summary>
	public bool IsPlayerAllDead()
	{
		foreach (RoleData roleData in playerRoleDatas)
		{
			if (roleData != null && roleData.HP > 0)
			{
				return false;
			}
		}
		
		return true;
	}

	public bool IsEnemyAllDead()
	{
		foreach (RoleData roleData in enemyRoleDatas)
		{
			if (roleData != null && roleData.HP > 0)
			{
				return false;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Returns the m_RolePos values of living roles in array order, boxed in an ArrayList.
	/// </summary>
	public ArrayList GetAllAlivePlayerPos()
	{
		ArrayList playerPosList = new ArrayList();
		
		foreach (RoleData roleData in playerRoleDatas)
		{
			if (roleData != null && roleData.HP > 0)
			{
				playerPosList.Add(roleData.m_RolePos);
			}
		}
		
		return playerPosList;
	}

	public ArrayList GetAllAliveEnemyPos()
	{
		ArrayList enemyPosList = new ArrayList();
		
		foreach (RoleData roleData in enemyRoleDatas)
		{
			if (roleData != null && roleData.HP > 0)
			{
				enemyPosList.Add(roleData.m_RolePos);
			}
		}
		
		return enemyPosList;
	}
	
	/// <summary>
	/// Returns null when the index is outside the list, for example when the list is empty.
	/// </summary>
	public RoleData GetCurrentRoleData()
	{
		if (currentOrderIdx < 0 || currentOrderIdx >= actionOrderList.Count)
		{
			return null;
		}
		
		RoleData tmpRoleData = actionOrderList[currentOrderIdx] as RoleData;
		
		return tmpRoleData;
	}
	
	/// <summary>
	/// The object arrays are sized to match the data arrays, and CreateRole fills them by slot. A
	/// slot stays null when its data is null or its prefab is missing. The mercenary is created
	/// before the enemies, and the camera is initialised last, after every role exists.
	/// </summary>
	public void InitWithRoleDatas()
	{
		playerRoles = new GameObject[playerRoleDatas.Length];
		enemyRoles = new GameObject[enemyRoleDatas.Length];

		// generate roles
		for (uint i = 0; i < playerRoleDatas.Length; i++)
		{
			if (playerRoleDatas[i] != null)
			{
				CreateRole(playerRoleDatas[i], i);
				
				// Pass role data
				battleUIController.SetPlayerRoleData(playerRoleDatas[i]);
			}
			else
			{
				battleUIController.SetNoPlayerRole(i);
				playerRoles[i] = null;
			}
		}
		
		if(mercenaryData != null)
		{
			CreateMercenaryRole(mercenaryData);
		}

		// Pass mercenary role data
		battleUIController.SetMercenaryRoleData(mercenaryData);

		for (uint i = 0; i < enemyRoleDatas.Length; i++)
		{
			if (enemyRoleDatas[i] != null)
			{
				CreateRole(enemyRoleDatas[i], i);
				
				// Pass role data
				battleUIController.SetEnemyRoleData(enemyRoleDatas[i]);
			}
			else
			{
				enemyRoles[i] = null;
			}
		}

		// Init camera
		roleCamera.Init();
	}

	/// <summary>
	/// Clears the static state and restores timeScale, so the next battle waits for a fresh start
	/// callback.
	/// </summary>
	void OnDestroy()
	{
		instance = null;
		battleCanBeStarted = false;
		
		Time.timeScale = 1f;

		ResetAllRolesHadTakenAction();
	}
	
	public void RemoveRoleFromOrderList(RoleData data)
	{
		// Later entries shift down by one. ChooseTheNextActionRole scans from the start, so it
		// still finds the first role that has not acted.
		actionOrderList.Remove(data);
	}
	
	public void AddRoleToOrderList(RoleData data)
	{
		// The new role is appended at the end. It moves into its sorted place at the next
		// CheckNextRoundOrEndGame.
		actionOrderList.Add(data);
		
		// If add new role to order list , recalculate action order
		needToRecalculateActionOrder = true;
	}
	
	// 技能使用完成，最後結束時調用 用來設置AP
	public void AddAP(float addValue)
	{
		// Uses the player's current ship from DataStore, not the provider's ship.
		ShipInfo shipInfo = DataStore.player.GetCurrentShip();
		
		if(shipInfo == null)
			return;
		
		ShipData shipData = shipInfo.shipData;
		
		
		// Example: at ship level 7 or higher, an addValue of 2.5 doubles to 5. At a lower level,
		// 2.5 rounds away from zero to 3.
		if(shipInfo.Level >= 7)
		{
				addValue *= 2;
		}
		
		int value = PlayDataMgr.Instance.CurrentShipAP + (int)Math.Round(addValue, MidpointRounding.AwayFromZero);
		
		// Clamps AP to the range 0..Burst. For example, 98 + 5 with a Burst of 100 gives 100.
		if (value >= shipData.Burst)
		{
			value = shipData.Burst;
		}
		else if (value <= 0)
		{
			value = 0;
		}
		
		PlayDataMgr.Instance.CurrentShipAP = value;
	}

	// 技能使用呼動作技能以及回復生命可能會呼叫 用來設置HP
	public int AddHP(bool isPlayer, uint iPos, int iAddValue)
	{
		if (isPlayer)
		{
            // A hit or a zero change on a player charges AP by 10% of the damage. For example, -40
            // HP gives 4.0 AP, or 8 at ship level 7 or higher.
            if (iAddValue <= 0)
            {
                float addAP = -iAddValue * 0.1f;
                AddAP(addAP);
				battleUIController.PlayerRoleBeAttacked( iPos, false); 
            }
            else
            {
				battleUIController.PlayerRoleBeAttacked( iPos, true); 
            }
			// HP is clamped to 0..MaxHP, and the clamped value is returned.
			playerRoleDatas[iPos].HP += iAddValue;
			if (playerRoleDatas[iPos].HP < 0)
			{
				playerRoleDatas[iPos].HP = 0;
			}
			else if (playerRoleDatas[iPos].HP > playerRoleDatas[iPos].MaxHP)
			{
				playerRoleDatas[iPos].HP = playerRoleDatas[iPos].MaxHP;
			}
			
			battleUIController.ChangeRoleUI(playerRoleDatas[iPos]);
			
			return playerRoleDatas[iPos].HP;
		}
		else
		{
			// The enemy side gives no AP, and EnemyRoleBeAttacked is called for heals as well as
			// damage.
			enemyRoleDatas[iPos].HP += iAddValue;
			if (enemyRoleDatas[iPos].HP < 0)
			{
				enemyRoleDatas[iPos].HP = 0;
			}
			else if (enemyRoleDatas[iPos].HP > enemyRoleDatas[iPos].MaxHP)
			{
				enemyRoleDatas[iPos].HP = enemyRoleDatas[iPos].MaxHP;
			}
			
			battleUIController.SetEnemyRoleHP(iPos, enemyRoleDatas[iPos].HP, enemyRoleDatas[iPos].MaxHP);
			battleUIController.EnemyRoleBeAttacked( iPos);
			return enemyRoleDatas[iPos].HP;
		}
	}
	
	// 技能使用呼動作技能以及補充魔力
	public int AddMP(bool isPlayer, uint iPos, int iAddValue)
	{
		if(isPlayer)
		{
			// MP is clamped only at 0; there is no upper bound.
			playerRoleDatas[iPos].MP += iAddValue;
			if (playerRoleDatas[iPos].MP < 0)
			{
				playerRoleDatas[iPos].MP = 0;
			}

			battleUIController.ChangeRoleUI(playerRoleDatas[iPos]);

			return playerRoleDatas[iPos].MP;
		}
		else
		{
			// Enemy MP changes do not refresh any UI.
			enemyRoleDatas[iPos].MP += iAddValue;
			if (enemyRoleDatas[iPos].MP < 0)
			{
				enemyRoleDatas[iPos].MP = 0;
			}
			
			return enemyRoleDatas[iPos].MP;
		}
	}
	
	// Create role and generate icon
	private void CreateRole(RoleData data, uint uiPos)
	{
		// If the prefab is missing, an error is logged and the slot keeps its null value.
		GameObject roleObj = battleDataProvider.getRolePrefab(data.m_CardInfo.data.RoleInstanceName);
		if (roleObj == null)
		{
			Debug.LogError("Can't create role = " + data.m_CardInfo.data.RoleInstanceName);
			return;
		}
		
		GameObject obj = NGUITools.AddChild(roleRoot, roleObj);

		RoleSettings mySetting = obj.AddComponent<RoleSettings>();

		// create status mgr at the front
		GameObject statusMgrObj = Resources.Load<GameObject>("UI/BattlePlay/StatusMgr");
		GameObject so = NGUITools.AddChild(obj, statusMgrObj);
		so.transform.localScale = statusMgrObj.transform.localScale;
		so.transform.localPosition = statusMgrObj.transform.localPosition;
		StatusMgr statusMgr = so.GetComponent<StatusMgr>();
		EffectManager.CreateEffect(EffectManager.shadowEffectName, obj);
		
		// create role controller
		RoleController tmpRoleController = obj.GetComponentInChildren<RoleController>();
		
		mySetting.SetRoleController(tmpRoleController);
		
		if (data.bIsPlayer)
		{
			obj.name = string.Format("PlayerRole{0}", uiPos);
			// The battle position comes from the spawn transform at the same slot index.
			data.m_BattlePosition = playerSwapnPos[uiPos].transform.localPosition;
			
			playerRoles[uiPos] = obj;
		}
		else
		{
			obj.name = string.Format("EnemyRole{0}", uiPos);
			data.m_BattlePosition = enemySwapnPos[uiPos].transform.localPosition;
			
			enemyRoles[uiPos] = obj;
		}

		// prepare role
		tmpRoleController.SetRoleData(data, this, battleDataProvider, statusMgr);

		// Roles with HP of 0 or less spawn hidden and are marked dead in the UI by m_RolePos.
		if(data.HP <= 0)
		{
			// dead
			obj.SetActive(false);
			
			if(data.bIsPlayer)
				battleUIController.SetPlayerDead( data.m_RolePos );
			else
				battleUIController.SetEnemyDead( data.m_RolePos );		
		}
	}

	// for mercenary role
	private void CreateMercenaryRole(RoleData data)
	{
		GameObject roleObj = battleDataProvider.getRolePrefab(data.m_CardInfo.data.RoleInstanceName);

		GameObject obj = NGUITools.AddChild(roleRoot, roleObj);

		RoleSettings mySetting = obj.AddComponent<RoleSettings>();
		
		EffectManager.CreateEffect(EffectManager.shadowEffectName, obj);
		
		// create role controller
		RoleController tmpRoleController = obj.GetComponentInChildren<RoleController>();
		
		obj.name = "MercenaryRole";
		data.m_BattlePosition = new Vector3(-720f, 0f, -1f);
		
		mercenaryRole = obj;
		
		tmpRoleController.SetRoleData(data, this, battleDataProvider, null);
	}
	
	/// <summary>
	/// Sets the round to 1, refreshes the back lines and raises the event. It does not change the
	/// state.
	/// </summary>
	public void FirstRound()
	{
		m_currentRound = 1;
		
		UpdateAllRoleBackLine();

		if (OnFirstRoundEvent != null)
		{
			OnFirstRoundEvent();
		}
	}
	
	/// <summary>
	/// The event is raised before the action flags are reset. The round then restarts at role
	/// selection.
	/// </summary>
	public void NextRound()
	{
		m_currentRound ++;
		
		if (OnNextRoundEvent != null)
		{
			OnNextRoundEvent();
		}
		
		ResetAllRolesHadTakenAction();
		ChangeState(BattlePlayCommonDefine.eBattleState.BS_CHOOSE_ACTIVE_ROLE);
	}
	
	public uint GetCurrentRoundNum()
	{
		return m_currentRound;
	}
	
	/// <summary>
	/// Rebuilds the list from the living roles only, players first and then enemies, and sorts it
	/// with the comparer. ArrayList.Sort is not stable, so the comparer alone decides the order of
	/// ties.
	/// </summary>
	public void CalculateActionOrder()
	{
		actionOrderList.Clear();
		
		// Add all roles
		for (uint i = 0; i < playerRoleDatas.Length; i++)
		{
			if (playerRoleDatas[i] != null && playerRoleDatas[i].HP > 0)
			{
				actionOrderList.Add(playerRoleDatas[i]);
			}
		}
		for (uint i = 0; i < enemyRoleDatas.Length; i++)
		{
			if (enemyRoleDatas[i] != null && enemyRoleDatas[i].HP > 0)
			{
				actionOrderList.Add(enemyRoleDatas[i]);
			}
		}
		
		// Reorder role
		actionOrderList.Sort(new BattlePlayCommonDefine.ActionOrderComparer());
	}
	
	/// <summary>
	/// Sorts the existing entries again without removing dead roles or adding any roles.
	/// </summary>
	public void RecalculateActionOrder()
	{
		// Reorder role
		actionOrderList.Sort(new BattlePlayCommonDefine.ActionOrderComparer());
	}
	
	/// <summary>
	/// Finds the first role that has not acted; -1 means the round is over. Otherwise the role's
	/// controller is looked up by m_RolePos. If EffectProcess returns true, the turn ends at once.
	/// If not, the controller goes to the action state: players pass through the choose-action
	/// state first, while enemies act directly.
	/// </summary>
	public void SwitchToPlayerOrEnemy()
	{
		// Find next role
		currentOrderIdx = ChooseTheNextActionRole();
		
		// All roles had taken actions
		if (currentOrderIdx == -1)
		{
			currentOrderIdx = 0;
			NextRound();
			return;
		}
		
		// get the last role and maybe some iPos includes
		RoleData data = actionOrderList[currentOrderIdx] as RoleData;
		RoleController roleContrl = null;
		if (data.bIsPlayer)
		{
			roleContrl = playerRoles[data.m_RolePos].GetComponentInChildren<RoleController>();
		}
		else
		{
			roleContrl = enemyRoles[data.m_RolePos].GetComponentInChildren<RoleController>();
		}
		
		// do all effects for the current role
		// including check role died
		if (roleContrl.EffectProcess()) {

			CheckNextRoundOrEndGame();
			return;

		} else {

			// The controller must be assigned before ChangeState activates that state.
			allBattleStates[(int)BattlePlayCommonDefine.eBattleState.BS_ROLE_ACTION].GetComponent<BattleRoleActionState>().myRoleController = roleContrl;
			if (data.bIsPlayer)
			{
				ChangeState(BattlePlayCommonDefine.eBattleState.BS_PLAYER_CHOOSE_ACTION);
			}
			else
			{
				ChangeState(BattlePlayCommonDefine.eBattleState.BS_ROLE_ACTION);
			}

		}


	}
	
	/// <summary>
	/// Enemies are checked first, so if both sides are all dead the player wins.
	/// </summary>
	public void CheckNextRoundOrEndGame()
	{
		bool bGameEnd = false;
		
		// Check game over
		if (IsEnemyAllDead())
		{
			allBattleStates[(int)BattlePlayCommonDefine.eBattleState.BS_BATTLE_END].GetComponent<BattleEndState>().isWinner = true;
			bGameEnd = true;
		}
		else if (IsPlayerAllDead())
		{
			allBattleStates[(int)BattlePlayCommonDefine.eBattleState.BS_BATTLE_END].GetComponent<BattleEndState>().isWinner = false;
			bGameEnd = true;
		}
		
		if (bGameEnd)
		{
			ChangeState(BattlePlayCommonDefine.eBattleState.BS_BATTLE_END);
			return;
		}
		
		// Recalculate action order
		if (needToRecalculateActionOrder)
		{
			RecalculateActionOrder();
			needToRecalculateActionOrder = false;
		}

		// 傭兵用技能
		if(m_currentCmdData.eActionCmd == BattlePlayCommonDefine.eRoleActionCommands.RAC_USE_MERCENARY_SKILL)
		{
			ChangeState(BattlePlayCommonDefine.eBattleState.BS_PLAYER_CHOOSE_ACTION);
			return;
		}

		// Find next active role
		currentOrderIdx = ChooseTheNextActionRole();

		if (currentOrderIdx == -1)
		{
			currentOrderIdx = 0;
			NextRound();
		}
		else
		{
			ChangeState(BattlePlayCommonDefine.eBattleState.BS_CHOOSE_ACTIVE_ROLE);
		}
	}
	
	public void UpdateAllRoleBackLine()
	{
		foreach (GameObject roleObj in playerRoles)
		{
			if (roleObj != null)
			{
				RoleController tmpRoleController = roleObj.GetComponentInChildren<RoleController>();
				if (tmpRoleController != null)
				{
					tmpRoleController.UpdateBackLine();
				}
			}
		}
		foreach (GameObject roleObj in enemyRoles)
		{
			if (roleObj != null)
			{
				RoleController tmpRoleController = roleObj.GetComponentInChildren<RoleController>();
				if (tmpRoleController != null)
				{
					tmpRoleController.UpdateBackLine();
				}
			}
		}
	}

	/// <summary>
	/// Checks only slots 0-2, the positions InBackLine treats as front line, for any active role
	/// object. The array must have at least three entries.
	/// </summary>
	public bool HasTank(bool isPlayer = true)
	{
		GameObject[] objs;
		
		if(isPlayer)
			objs = playerRoles;
		else
			objs = enemyRoles;
			
		bool bResult = false;
		
		for(int i = 0; i < 3; i++)
		{
			GameObject role = objs[i];
			if(role != null && role.activeSelf)
			{
				bResult = true;
				break;
			}
		}
		
		return bResult;
	}
	
	/// <summary>
	/// Positions 0, 1 and 2 are front line; 3 and above are back line.
	/// </summary>
	public bool InBackLine(uint rolePos)
	{
		if(rolePos <= 2)
		{
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Scans linearly and returns the first index whose role has not acted, or -1 if there is none
	/// or the list is empty.
	/// </summary>
	private int ChooseTheNextActionRole()
	{
		for (int i = 0; i < actionOrderList.Count; i++)
		{
			RoleData roleInfo = actionOrderList[i] as RoleData;
			if (roleInfo.m_HadTakenAction == false)
			{
				return i;
			}
		}
		
		return -1;
	}
	
	/// <summary>
	/// Deactivates the old state before activating the new one. Calling it with the current state
	/// leaves that state active.
	/// </summary>
	public void ChangeState(BattlePlayCommonDefine.eBattleState eState)
	{
		allBattleStates[(int)currentState].SetActive(false);
		currentState = eState;
		allBattleStates[(int)currentState].SetActive(true);
	}
	
	public BattlePlayCommonDefine.eBattleState GetCurrentState()
	{
		return currentState;
	}
	
	/// <summary>
	/// A negative or out-of-range position returns null before the target list is touched. An
	/// unrecognised type returns null but still records the position as the single target. For
	/// example, an enemy using AT_ENEMY on position 1 gets playerRoles[1].
	/// </summary>
	public GameObject GetMyTarget(
		bool isPlayer,
		BattlePlayCommonDefine.eActionTargetType eType,
		int iTargetPos)
	{
		if (iTargetPos < 0)
		{
			return null;
		}
		
		GameObject resultObj = null;
		
		// Player's self targets
		if (isPlayer)
		{
			switch (eType)
			{
			case BattlePlayCommonDefine.eActionTargetType.AT_PARTNER:
				if (iTargetPos >= playerRoles.Length)
				{
					return null;
				}
				resultObj = playerRoles[iTargetPos];
				break;
			case BattlePlayCommonDefine.eActionTargetType.AT_ENEMY:
				if (iTargetPos >= enemyRoles.Length)
				{
					return null;
				}
				resultObj = enemyRoles[iTargetPos];
				break;
			default:
				break;
			}
		}
		// Enemy's self targets
		else
		{
			switch (eType)
			{
			case BattlePlayCommonDefine.eActionTargetType.AT_PARTNER:
				if (iTargetPos >= enemyRoles.Length)
				{
					return null;
				}
				resultObj = enemyRoles[iTargetPos];
				break;
			case BattlePlayCommonDefine.eActionTargetType.AT_ENEMY:
				if (iTargetPos >= playerRoles.Length)
				{
					return null;
				}
				resultObj = playerRoles[iTargetPos];
				break;
			default:
				break;
			}
		}
		
		// set total target
		allBattleStates[(int)BattlePlayCommonDefine.eBattleState.BS_ROLE_ACTION].GetComponent<BattleRoleActionState>().TotalNeedTargets = 1;
		m_CurrentTargetPosList.Clear();
		m_CurrentTargetPosList.Add( (uint)iTargetPos);
		// return one role
		return resultObj;
	}
	
	/// <summary>
	/// Picks the side the same way as GetMyTarget, except that any type other than AT_PARTNER
	/// counts as the opposing side. Dead roles are included only when the skill has a reborn
	/// effect. If nothing qualifies, it returns null and leaves the target list and total
	/// unchanged.
	/// </summary>
	public GameObject[] GetMyAllTargets(
		bool isPlayer,
		BattlePlayCommonDefine.eActionTargetType eType,
		SkillTableData useSkillData)
	{
		GameObject[] resultObj = null;
		GameObject[] myTargets = null;
		RoleData[] targetRoleDatas = null;
		List<uint> list = new List<uint>( );

		// Player's self targets
		if (isPlayer)
		{
			if (eType == BattlePlayCommonDefine.eActionTargetType.AT_PARTNER)
			{
				myTargets = playerRoles;
				targetRoleDatas = playerRoleDatas;
			}
			else
			{
				myTargets = enemyRoles;
				targetRoleDatas = enemyRoleDatas;
			}
		}
		// Enemy's self targets
		else
		{
			if (eType == BattlePlayCommonDefine.eActionTargetType.AT_PARTNER)
			{
				myTargets = enemyRoles;
				targetRoleDatas = enemyRoleDatas;
			}
			else
			{
				myTargets = playerRoles;
				targetRoleDatas = playerRoleDatas;
			}
		}

		// calc dead and alive index
		foreach (var data in targetRoleDatas)
		{
			if (data == null) continue;

			if (data.HP <= 0)
			{
				if(RoleSkillEffectMgr.Instance.SkillHasSomeEffect(useSkillData, BattlePlayCommonDefine.eEffectType.ET_REBORN))
				{
					list.Add( data.m_RolePos );
				}
			}
			else
			{
				list.Add( data.m_RolePos );
			}
		}

		if(list.Count <= 0)
		{
			Debug.Log("No Target!");
			return null;
		}
		
		resultObj = new GameObject[list.Count];
		// calc dead and alive role instance
		for(int i = 0; i < list.Count; i++)
		{
			// Indexed by m_RolePos, so each role's position must equal its slot index. An entry is
			// null if that role's object was never created.
			resultObj[i] = myTargets[ list[i] ];
		}
		
		// set total target
		allBattleStates[(int)BattlePlayCommonDefine.eBattleState.BS_ROLE_ACTION].GetComponent<BattleRoleActionState>().TotalNeedTargets = resultObj.Length;
		// Replaces the list reference instead of refilling the old list.
		m_CurrentTargetPosList = list;
		// return all roles
		return resultObj;
	}

	/// <summary>
	/// The start callback and the end of loading can come in either order. The init state is
	/// entered on the first tick after both have happened, and clearing the flag keeps it from
	/// being entered twice.
	/// </summary>
	void FixedUpdate()
	{
		if(dataLoaded)
		{
			if(battleCanBeStarted)
			{
				ChangeState(BattlePlayCommonDefine.eBattleState.BS_INIT);
				battleCanBeStarted = false;
				battleUIController.ResetPlaySpeedLabel();
			}
		}
	}

	/// <summary>
	/// Runs only once per battle: the play data returns to map mode, then the map scene is entered
	/// with the same platte.
	/// </summary>
	public void GoBackToMapPlay()
	{
		if(!m_ReadyGoBackToMapPlay)
		{
			m_ReadyGoBackToMapPlay = true;
			
			// battle clean
			PlayDataMgr.Instance.BackToMapPlay();
			MapPlayController.enterMap(platte);
		}
	}
}
