/*
 * Test battle data provider that builds a battle setup from inspector values. LoadData runs Init,
 * which may create a mercenary, then fills the player's items, places roles in the team, adds a
 * test ship, builds six player and six enemy RoleData slots and finally invokes onCompleted. Items
 * are written before the roles because the equipment arrays refer to items by serial.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TestBattleDataProvider : TestBattleDataProviderBehaviour
{

	//for give user item data
	public int[] itemIDs = null;
	/// <summary>
	/// itemNums, itemLVs and itemRankValues are read at the same index as itemIDs, so each needs at
	/// least as many entries.
	/// </summary>
	public int[] itemNums = null;
	public int[] itemLVs = null;
	public byte[] itemRankValues = null;

    //for role data
    public int[] playerRoleIDs = null;
    /// <summary>
    /// playerRoleIDs and playerLeves are read at indices 0 to 5, so they need six entries;
    /// HasFriendSkill and rankValues may be null to leave those card fields unset.
    /// </summary>
    public int[] playerLeves = null;
	public int PlayerLv = 1;
	public bool[] HasFriendSkill = null;
	public byte[] rankValues = null;
	//
	public int[] role1Equipments=null;
	/// <summary>
	/// Each roleNEquipments array holds item serials for one slot, entry j going to equipment slot
	/// j; serials count from 1 over positive itemIDs only, so itemIDs {5, 0, 7} give serial 1 to ID
	/// 5 and serial 2 to ID 7. The enemy slot at the same index reads the same array.
	/// </summary>
	public int[] role2Equipments=null;
	public int[] role3Equipments=null;
	public int[] role4Equipments=null;
	public int[] role5Equipments=null;
	public int[] role6Equipments=null;		
	//
	
	//for ship data
	public int shipID = 1;
	public int shipLevel =1;
	//

	//for mercanry data
	public int mercenaryRoleID = 0;
	/// <summary>
	/// A mercenaryRoleID of 0 or less skips mercenary creation; otherwise these three values fill
	/// the leader card.
	/// </summary>
	public int mercenaryRoleLv = 1;
	public byte mercenaryRankValue = 0;

    //for enemy data
    public int[] enemyRoleIDs = null;
    /// <summary>
    /// These also need six entries each; enemies get no friend-skill or rank values.
    /// </summary>
    public int[] enemyLevels = null;

    /// <summary>
    /// Ignores platte; all setup runs synchronously in Init, so onCompleted fires before this call
    /// returns.
    /// </summary>
    public override void LoadData(BattleController controller, BattleUIController uiController, PlayAssetPlatte platte, System.Action onCompleted)
    {
        Init(controller, uiController, onCompleted);
    }
	private void Init(BattleController controller, BattleUIController uiController, System.Action onCompleted)
	{
		if(mercenaryRoleID > 0)
		{
			MercenaryData data = new MercenaryData();
			data.accountID = "11111";
			data.kind = MercenaryData.eMercenaryKind.MK_ADVENTURER;
			data.lastOnlineTime = new DateTime(2014, 3, 8, 20, 3, 20);
			data.leaderInfo = new CardInfo();
			data.leaderInfo.ID = mercenaryRoleID;
			data.leaderInfo.Lv = mercenaryRoleLv;
			data.leaderInfo.RankValue = mercenaryRankValue;
			data.leaderInfo.Serial = -1;
			data.playerName = "TestMerc";
			
			PlayDataMgr.Instance.CreateMercenaryRoleData(data);
			
			controller.mercenaryData = PlayDataMgr.Instance.GetMercenaryRoleData();
		}
		
		
		PlayDataMgr.Instance.LoadTestReward();
		
		Dictionary<int, ItemInfo> itemInfosTable = new  Dictionary<int,ItemInfo>();
		int itemSerial = 1;
		for(int i=0; i<itemIDs.Length; ++i)
		{
			if(itemIDs[i] <= 0)	continue;
			
			ItemInfo info = new ItemInfo();
			info.ID = itemIDs[i];
			info.Serial = itemSerial;
			info.Num = itemNums[i];
			
			info.SubData = new SubItemData();
			info.SubData.Level = (ushort)itemLVs[i];
			info.SubData.RankValue = itemRankValues[i];
			
			itemInfosTable.Add(info.Serial, info);
			++itemSerial;
		}
		// Replaces the whole item table; CreateTestRoleDatas later looks up equipment serials here
		// and sets each found item's Holder.
		DataStore.player.Items = itemInfosTable;
		
		
		////role 1~6
		for(uint i = 0; i < playerRoleIDs.Length; ++i)
		{
			// At most six slots are filled; slot i gets i + 1, the same serial CreateTestRoleDatas
			// gives the card in that slot, and slots with a non-positive ID are left untouched.
			if(i >= 6) break;
			
			if(playerRoleIDs[i] <= 0) continue;
			
			DataStore.player.Team[i] = (int)i + 1;
		}
		
		PlayDataMgr.Instance.LoadPlayerItems();
		uiController.itemUI.LoadAllItems();
		uiController.SetHadGotRewards();
		
		////ship
		ShipInfo shipInfo = new ShipInfo();
		shipInfo.Index = shipID;
		shipInfo.Level = shipLevel;
		shipInfo.Exp = 1000;
		DataStore.player.AddShip(shipInfo);
		DataStore.player.ActiveShip= shipID;
		DataStore.player.newbie = 99;
		
		var ship = DataStore.player.GetCurrentShip();
		if(ship != null)
		{
			uiController.ShowAP(true);
			var shipData = ship.shipData;
			// AP is set to the ship's Burst only from level 5; below that, CurrentShipAP keeps its
			// existing value, which still goes to InitAPValue alongside Burst.
			if(ship.Level >= 5)
			{
				PlayDataMgr.Instance.CurrentShipAP = shipData.Burst;
			}
			uiController.InitAPValue(PlayDataMgr.Instance.CurrentShipAP, shipData.Burst);
		}
		else
		{
			uiController.ShowAP(false);
		}
		
		
		////create test role datas
        CreateTestRoleDatas(controller, true);
        CreateTestRoleDatas(controller, false);
		
		PlayDataMgr.Instance.SetTestPlayerRoleDatas(controller.playerRoleDatas);
		
		controller.enemyHasBossSkill = new bool[controller.enemyRoleDatas.Length];
        for (int i = 0; i < controller.enemyRoleDatas.Length; i++)
            controller.enemyHasBossSkill[i] = false;
        controller.m_IsRunningPlayerAI = false;
        controller.m_PlayerWantToControl = true;

        if (null != onCompleted)
            onCompleted();
	}
    /// <summary>
    /// Unity calls Start once before the first frame update, and that is where this provider starts
    /// the battle, not in LoadData.
    /// </summary>
    private void Start()
    {
        BattleController.StartBattle();
    }

    /// <summary>
    /// Allocates a fresh six-slot array on the controller for one side; non-positive IDs leave null
    /// slots. A card without data is logged and kept, but it gets no skills, position, HP or MP.
    /// </summary>
    private void CreateTestRoleDatas(BattleController controller, bool isPlayer)
    {
    	RoleData[] roleDatas = null;
        int[] roleIDs = null;
        int[] rolelevels = null;
        bool[] hasFriendSkill = null;
        byte[] rankValues = null;
        
        if (isPlayer)
        {
            controller.playerRoleDatas = new RoleData[6];
            roleDatas = controller.playerRoleDatas;
            roleIDs = playerRoleIDs;
            rolelevels = playerLeves;
            hasFriendSkill = this.HasFriendSkill;
            rankValues = this.rankValues;
        }
        else
        {
            controller.enemyRoleDatas = new RoleData[6];
            roleDatas = controller.enemyRoleDatas;
            roleIDs = enemyRoleIDs;
            rolelevels = enemyLevels;
        }
        for (uint i = 0; i < (6); ++i)
        {
            if (roleIDs[i] <= 0)
            {
                roleDatas[i] = null;
                continue;
            }
            roleDatas[i] = new RoleData();
            RoleData role = roleDatas[i];

            role.bIsPlayer = isPlayer;
            role.m_CardInfo = new CardInfo();
            role.m_CardInfo.Serial = (int)i + 1;
            role.m_CardInfo.ID = roleIDs[i];
			if(hasFriendSkill != null)
				role.m_CardInfo.HasFSkill = hasFriendSkill[i];
            role.Name = CardDataController.GetCardNameReplace(role.m_CardInfo.ID, role.m_CardInfo.data.Name);
			
			////
			int[] equips = null;
			if(i == 0)
			{
				equips = role1Equipments;
			}
			else if(i == 1)
			{
				equips = role2Equipments;
			}
			else if(i == 2)
			{
				equips = role3Equipments;
			}
			else if(i == 3)
			{
				equips = role4Equipments;
			}
			else if(i == 4)
			{
				equips = role5Equipments;
			}
			else if(i == 5)
			{
				equips = role6Equipments;
			}
			
			for(int j=0;j<equips.Length;j++)
			{
				int itemSerial = equips[j];
				if(itemSerial <= 0)
					continue;
				
				ItemInfo itemInfo=null;
				DataStore.player.Items.TryGetValue(itemSerial, out itemInfo);
				
				// Equipment entries past the card's Equipment length are dropped, and each found
				// item is marked as held by this card's serial.
				if(itemInfo!=null && j<role.m_CardInfo.Equipment.Length)
				{
					
					itemInfo.SubData.Holder = role.m_CardInfo.Serial;					
					role.m_CardInfo.Equipment[j]=itemSerial;
				}
			}
			
			
			if(rankValues != null)
				role.m_CardInfo.RankValue = rankValues[i];
			
            role.m_CardInfo.Lv = rolelevels[i];
            role.giveCard = true;
            role.giveExp = 10;
            role.giveMoney = 10;

            if (role.m_CardInfo.data == null)
            {
                Debug.Log("No character data id=" + role.m_CardInfo.ID);
                continue;
            }
			
			
            role.roleSkillDatas = new SkillTableData[role.m_CardInfo.LearnedSkillCount];
            for (int skillIndex = 0; skillIndex < role.m_CardInfo.LearnedSkillCount; skillIndex++)
            {
                role.roleSkillDatas[skillIndex] = role.m_CardInfo.GetLearnedSkill(skillIndex);
            }

            role.m_RolePos = i;

            // SetAsEnemy runs before HP and MP are filled, so the maximums are read with the card
            // already marked as an enemy.
            if (!isPlayer)
                role.m_CardInfo.SetAsEnemy();

            role.HP = role.MaxHP;
            role.MP = role.MaxMP;
        }
    }

    public override ShipInfo GetShipInfo()
    {
        ShipInfo info = DataStore.player.GetCurrentShip();
        return info;
    }
}
