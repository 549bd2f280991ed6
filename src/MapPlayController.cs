using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BattlePlayCommonDefine;
using MapDir = MapPlayCommonDefine.eMAP_DIR_DEFINE;

/// <summary>
/// The exploration map scene: the party (playerRoleDatas and their role objects under characterRoot,
/// led by mainPlayer, each following the one before), the skills and items a role uses on partners
/// there, and the drags that walk the main player from block to block.
/// </summary>
public class MapPlayController : MonoBehaviour
{
	const float BlockSize = 72f;

	static MapPlayController instance;
	/// <summary>
	/// The assets kept for the battles started from the map (a battle hands its own back when it returns).
	/// </summary>
	static PlayAssetPlatte platte;

	public MapPlayUIController myMapPlayUIController;
	public RoleCameraController roleCameraController;
	public CutinEffectBehavior cutInEffect;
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
	bool acting;
	Vector2 drag;

	public static void enterMap(PlayAssetPlatte assets)
	{
		platte = assets ?? new PlayAssetPlatte();
		App.changeScene(GlobalConst.SceneMapPlay, null, () => instance.startLoading());
	}

	void Awake()
	{
		instance = this;
		dataProvider = GetComponent(typeof(IMapPlayDataProvider)) as IMapPlayDataProvider;
		playerRoleDatas = PlayDataMgr.Instance.GetPlayerRoleDatas();
	}

	IEnumerator startLoading()
	{
		bool loaded = dataProvider == null;
		if (!loaded)
			dataProvider.LoadData(() => loaded = true);
		while (!loaded)
			yield return null;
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
			FollowerController follower = role.GetComponent<FollowerController>();
			if (follower)
				follower.AttachMaster(master);
			if (master == null)
				mainPlayer = role.gameObject;
			master = role.gameObject;
		}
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
	/// A drag of half a block walks the main player one block that way, where its block has an exit
	/// there (exit bits: up 1, right 2, down 4, left 8).
	/// </summary>
	public void OnMapDrag(GameObject obj, Vector2 delta)
	{
		drag += delta;
		if (mainPlayer == null || drag.sqrMagnitude < BlockSize * BlockSize / 4)
			return;
		MapDir dir = Mathf.Abs(drag.x) > Mathf.Abs(drag.y) ? (drag.x > 0 ? MapDir.MD_RIGHT : MapDir.MD_LEFT) : (drag.y > 0 ? MapDir.MD_UP : MapDir.MD_DOWN);
		drag = Vector2.zero;
		Vector2 block = MapPlayCommonDefine.StaticDatas.playerPosition;
		if ((MapPlayCommonDefine.StaticDatas.oMapData.oMapBlocks[(int)block.x, (int)block.y].iExits & (1 << (int)dir)) == 0)
			return;
		Vector2 step = dir == MapDir.MD_RIGHT ? new Vector2(1, 0) : dir == MapDir.MD_LEFT ? new Vector2(-1, 0) : dir == MapDir.MD_UP ? new Vector2(0, 1) : new Vector2(0, -1);
		MapPlayCommonDefine.StaticDatas.playerPosition = block + step;
		Vector3 position = mainPlayer.transform.localPosition;
		mainPlayer.GetComponent<MapPlayPlayer>().MoveTo(position.x + step.x * BlockSize, position.y + step.y * BlockSize);
	}
}
