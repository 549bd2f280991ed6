using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using BattlePlayCommonDefine;
using MapPlayCommonDefine;
using MapDir = MapPlayCommonDefine.eMAP_DIR_DEFINE;

/// <summary>
/// The exploration map scene: the stage's map of blocks, the party (playerRoleDatas, each role under
/// characterRoot in a holder that walks, led by mainPlayer and each following the one before), the NPC
/// events of the blocks, the skills and items a role uses on partners there, and the drags that walk
/// the main player from block to block. A block's enemies start a battle, which comes back here; the
/// end block clears the stage.
/// </summary>
public class MapPlayController : MonoBehaviour
{
	public const float BlockSize = 72f;
	const float StepTime = 0.25f;

	static MapPlayController instance;
	/// <summary>
	/// The assets kept for the battles started from the map (a battle hands its own back when it returns).
	/// </summary>
	static PlayAssetPlatte platte;

	public MapPlayUIController myMapPlayUIController;
	public RoleCameraController roleCameraController;
	public CutinEffectBehavior cutInEffect;
	public NpcEventView npcEventView;
	public GuideView guideView;
	public GameObject mapRoot;
	public GameObject characterRoot;
	public GameObject blackMask;
	public GameObject mainPlayer;

	public RoleActCmdData m_currentCmdData = new RoleActCmdData();
	public RoleData m_currentActionRoleData;
	public RoleData[] playerRoleDatas;
	public bool m_IsRoleActionCompleted;
	public int TotalNeedTargets;
	public bool needToResetMasterAndFollowers;

	IMapPlayDataProvider dataProvider;
	NpcEventPresenter presenter;
	bool acting, walking;
	Vector2 drag;

	/// <summary>
	/// Without assets the stage is entered and its map starts afresh; a battle coming back hands its own.
	/// </summary>
	public static void enterMap(PlayAssetPlatte assets)
	{
		if (assets == null)
			StaticDatas.Clear();
		platte = assets ?? new PlayAssetPlatte();
		App.changeScene(GlobalConst.SceneMapPlay, null, () => instance.startLoading());
	}

	public static Vector3 BlockPosition(Vector2 block)
	{
		return new Vector3(block.x * BlockSize, block.y * BlockSize, 0f);
	}

	void Awake()
	{
		instance = this;
		dataProvider = GetComponent(typeof(IMapPlayDataProvider)) as IMapPlayDataProvider;
		playerRoleDatas = dataProvider.playerRoleDatas;
	}

	/// <summary>
	/// Builds the map; on entering the stage the map's data is set up first, on coming back from a
	/// battle the party stands where it fought.
	/// </summary>
	IEnumerator startLoading()
	{
		bool loaded = false;
		dataProvider.LoadData(() => loaded = true);
		while (!loaded)
			yield return null;
		if (dataProvider.GetMapPrefab() == null || dataProvider.GetSceneEventData() == null)
		{
			Util.LogError("no map for stage " + StaticDatas.questStageData.ID);
			yield break;
		}
		GameObject map = NGUITools.AddChild(mapRoot, dataProvider.GetMapPrefab());
		map.GetComponent<SceneEventData>().LoadSceneEventData(dataProvider.GetSceneEventData());
		npcEventView.tileMap = map.GetComponent<tk2dTileMap>();
		if (StaticDatas.playState == MapPlayState.None)
		{
			dataProvider.SetupMapData();
			StaticDatas.playState = MapPlayState.Play;
		}
		foreach (RoleData data in playerRoleDatas)
			if (data != null)
				CreateRole(data);
		ResetMasterAndFollowers();
		App.playMusic(dataProvider.bgm);
		presenter = new NpcEventPresenter(npcEventView, guideView, new NpcEventRepository());
		presenter.OnEnemy = OnEnemy;
		presenter.OnTransport = OnTransport;
		presenter.OnRollingRoad = dir => Walk(dir);
		myMapPlayUIController.EnableMapPlayCommand(true);
	}

	/// <summary>
	/// A role on the map: a holder (RoleSettings, MapPlayPlayer, FollowerController) that walks, the role's
	/// prefab in it and its status over it. A dead role's holder is hidden.
	/// </summary>
	void CreateRole(RoleData data)
	{
		GameObject holder = new GameObject("Role" + data.m_RolePos);
		holder.transform.parent = characterRoot.transform;
		holder.transform.localPosition = BlockPosition(StaticDatas.playerPosition);
		holder.AddComponent<MapPlayPlayer>();
		holder.AddComponent<FollowerController>().enabled = false;
		GameObject role = NGUITools.AddChild(holder, AssetManager.instance.getAsset<GameObject>(AssetLoader.getCharacterPath(data.m_CardInfo.data.RoleInstanceName)));
		GameObject status = NGUITools.AddChild(role, Resources.Load<GameObject>("UI/BattlePlay/StatusMgr"));
		RoleController controller = role.GetComponentInChildren<RoleController>();
		holder.AddComponent<RoleSettings>().SetRoleController(controller);
		controller.SetRoleDataForMapPlay(data, this, status.GetComponent<StatusMgr>());
		if (data.HP <= 0)
			holder.SetActive(false);
		if (m_currentActionRoleData == null)
			m_currentActionRoleData = data;
	}

	public IMapPlayDataProvider getMapPlayDataProvider()
	{
		return dataProvider;
	}

	/// <summary>
	/// The current action role carries out m_currentCmdData; the commands come back when it and its
	/// targets are done.
	/// </summary>
	public void DoActionCommand()
	{
		RoleSettings role = GetRole(m_currentActionRoleData);
		if (role == null)
		{
			m_currentCmdData.Reset();
			return;
		}
		m_IsRoleActionCompleted = false;
		TotalNeedTargets = 0;
		acting = true;
		myMapPlayUIController.EnableMapPlayCommand(false);
		role.myRoleController.DoCmdAction(m_currentCmdData);
	}

	void Update()
	{
		if (needToResetMasterAndFollowers)
		{
			needToResetMasterAndFollowers = false;
			ResetMasterAndFollowers();
		}
		if (acting && m_IsRoleActionCompleted && TotalNeedTargets <= 0)
		{
			acting = false;
			m_currentCmdData.Reset();
			myMapPlayUIController.EnableMapPlayCommand(true);
		}
	}

	/// <summary>
	/// The first living role leads as the main player, and each further living role follows the one before.
	/// </summary>
	void ResetMasterAndFollowers()
	{
		GameObject master = null;
		foreach (RoleData data in playerRoleDatas)
		{
			RoleSettings role = data != null && data.HP > 0 ? GetRole(data) : null;
			if (role == null)
				continue;
			role.GetComponent<FollowerController>().AttachMaster(master);
			if (master == null)
				mainPlayer = role.gameObject;
			master = role.gameObject;
		}
		npcEventView.AttachPlayer(mainPlayer);
	}

	RoleSettings GetRole(RoleData data)
	{
		if (data == null)
			return null;
		foreach (RoleSettings role in characterRoot.GetComponentsInChildren<RoleSettings>(true))
			if (role.myRoleController != null && role.myRoleController.m_RoleData == data)
				return role;
		return null;
	}

	/// <summary>
	/// Only partners are on the map.
	/// </summary>
	public GameObject GetMyTarget(bool isPlayer, eActionTargetType eType, int iTargetPos)
	{
		if (eType != eActionTargetType.AT_PARTNER || iTargetPos < 0 || iTargetPos >= playerRoleDatas.Length)
			return null;
		RoleSettings role = GetRole(playerRoleDatas[iTargetPos]);
		if (role == null)
			return null;
		TotalNeedTargets = 1;
		return role.gameObject;
	}

	/// <summary>
	/// The living partners, and the dead ones when the skill revives; null when there are none.
	/// </summary>
	public GameObject[] GetMyAllTargets(bool isPlayer, eActionTargetType eType, SkillTableData useSkillData)
	{
		if (eType != eActionTargetType.AT_PARTNER)
			return null;
		bool reborn = RoleSkillEffectMgr.Instance.SkillHasSomeEffect(useSkillData, eEffectType.ET_REBORN);
		List<GameObject> targets = new List<GameObject>();
		foreach (RoleData data in playerRoleDatas)
		{
			RoleSettings role = data != null && (data.HP > 0 || reborn) ? GetRole(data) : null;
			if (role != null)
				targets.Add(role.gameObject);
		}
		if (targets.Count == 0)
			return null;
		TotalNeedTargets = targets.Count;
		return targets.ToArray();
	}

	public void ShowAllRolesStatus()
	{
		foreach (RoleController role in characterRoot.GetComponentsInChildren<RoleController>())
			role.ShowStatus();
	}

	public void HideAllRolesStatus()
	{
		foreach (RoleController role in characterRoot.GetComponentsInChildren<RoleController>())
			role.HideStatus();
	}

	public void OnMapPress(GameObject obj, bool pressed)
	{
		drag = Vector2.zero;
	}

	/// <summary>
	/// A drag of half a block walks the main player one block that way.
	/// </summary>
	public void OnMapDrag(GameObject obj, Vector2 delta)
	{
		drag += delta;
		if (drag.sqrMagnitude < BlockSize * BlockSize / 4)
			return;
		MapDir dir = Mathf.Abs(drag.x) > Mathf.Abs(drag.y) ? (drag.x > 0 ? MapDir.MD_RIGHT : MapDir.MD_LEFT) : (drag.y > 0 ? MapDir.MD_UP : MapDir.MD_DOWN);
		drag = Vector2.zero;
		Walk(dir);
	}

	/// <summary>
	/// One block that way, where the current block has an exit there (up 1, right 2, down 4, left 8);
	/// on arriving the block's events run.
	/// </summary>
	void Walk(MapDir dir)
	{
		Vector2 block = StaticDatas.playerPosition;
		if (walking || acting || mainPlayer == null || (StaticDatas.oMapData.oMapBlocks[(int)block.x, (int)block.y].iExits & (1 << (int)dir)) == 0)
			return;
		Vector2 next = block + (dir == MapDir.MD_RIGHT ? new Vector2(1, 0) : dir == MapDir.MD_LEFT ? new Vector2(-1, 0) : dir == MapDir.MD_UP ? new Vector2(0, 1) : new Vector2(0, -1));
		walking = true;
		StaticDatas.playerPosition = next;
		HOTween.To(mainPlayer.transform, StepTime, new TweenParms().Prop("localPosition", BlockPosition(next)).OnComplete(() => {
			walking = false;
			StaticDatas.oMapData.oMapBlocks[(int)next.x, (int)next.y].IsOpen = true;
			presenter.CheckSceneEvent((int)next.x, (int)next.y, dir);
		}));
	}

	/// <summary>
	/// The block's enemies (its boss first, then its elites and the others) are fought; they are gone
	/// from the block when the party comes back.
	/// </summary>
	void OnEnemy(int row, int col, MapBlockData block)
	{
		List<EnemyData> enemies = new List<EnemyData>(block.boss);
		enemies.AddRange(block.eliteEnemys);
		enemies.AddRange(block.enemys);
		PlayDataMgr.Instance.CreateEnemyRoleDatas(enemies);
		foreach (EnemyData enemy in enemies)
			PlayDataMgr.Instance.AddMeetEnemy(enemy.dataFromServer.enemyID);
		bool isBoss = block.boss.Count > 0;
		block.boss.Clear();
		block.eliteEnemys.Clear();
		block.enemys.Clear();
		BattleController.enterBattle(isBoss, platte);
	}

	/// <summary>
	/// The end block clears the stage; a transport block moves the party to its target block.
	/// </summary>
	void OnTransport(MapBlockData block)
	{
		if (block.TransType == TransportType.End)
			ClearStage();
		else if (block.TransType == TransportType.Transport)
		{
			StaticDatas.playerPosition = block.transBlock;
			foreach (MapPlayPlayer player in characterRoot.GetComponentsInChildren<MapPlayPlayer>())
				player.MoveTo(BlockPosition(block.transBlock).x, BlockPosition(block.transBlock).y);
		}
	}

	/// <summary>
	/// The items found and used go to the server, then the stage's end; the ranking board shows the
	/// rewards with the player's level and stamina before and after.
	/// </summary>
	void ClearStage()
	{
		npcEventView.SetMapColliderEnabled(false);
		uint oldLV = DataStore.player.Level;
		uint oldSP = MaxSP(oldLV);
		PlayDataMgr.Instance.UpdateItemsWithServer(() => PlayDataMgr.Instance.ExitStage(() => {
			uint newLV = DataStore.player.Level;
			RankingBoardUIController.CreateUI(null, board => board.ShowWin(oldLV, newLV, oldSP, MaxSP(newLV)));
		}));
	}

	static uint MaxSP(uint level)
	{
		PlayerBaseData data = DataStore.GetPlayerBaseData(level);
		return data == null ? 0 : data.StaminaMax;
	}
}
