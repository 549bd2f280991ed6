/*
 * Carries a stage's state between the map and battle scenes: the party and enemy role data,
 * rewards per battle and for the whole stage, battle item counts, stage rank, ship AP, and the
 * enemy and item lists the server supplied for the stage. It is a lazily created singleton, and
 * ClearDatas both resets the state and drops the instance, so the next Instance access builds a
 * fresh one. The expected order is SetEnterStageData, then loading the party and items, then
 * CreateEnemyRoleDatas for each battle. After each battle, BackToMapPlay folds that battle's
 * rewards into the stage totals. ExitStage or GiveUpStage reports to the server and FinishStage
 * clears everything. PlayerBaseData at the end is a separate container of per-level player limits.
 */
#define ENABLE_LOG

using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// This data manager for Play (Map & Battle)
/// </summary>
public class PlayDataMgr
{
	/// <summary>
	/// Shared instance; ClearDatas sets it back to null, so any reference taken earlier keeps
	/// pointing at the cleared old object.
	/// </summary>
	static private PlayDataMgr _instance;
	
	/// <summary>
	/// Raised by AddNewItem only when a picked-up item creates a new battle entry, not when it
	/// raises an existing entry's count.
	/// </summary>
	public event DelegateDefine.DelegateUseItemReturnVoid OnNewItemAdded;
	/// <summary>
	/// Raised on every assignment to CurrentShipAP, even when the value is unchanged.
	/// </summary>
	public event DelegateDefine.DelegateIntReturnVoid OnAPChanged;

    /// <summary>
    /// Set only in the success callback of ExitStage and nulled by ClearDatas; gotItems prefers it
    /// over the entered stage's reward list.
    /// </summary>
    public ExitStageAckData exitStageAckData { get; private set; }

	/// <summary>
	/// The lists must exist before ClearDatas runs, because ClearDatas calls Clear on them rather
	/// than creating them; the add, delete and death lists come from field initializers, which run
	/// before this body.
	/// </summary>
	private PlayDataMgr()
	{
		// init data
		gotPartnerIDs = new List<int>();
		currentGotPartnerIds = new List<int>();
		playerItems = new List<BattlePlayCommonDefine.UseItemData>();
		levelUpCardList = new List<BattlePlayCommonDefine.LevelUpCardChgInfo>();

		ClearDatas();
		
		// With no argument this takes the speed index from Preferences; it does not touch
		// Time.timeScale.
		ResetToCurrentPlaySpeed();
	}
		
	static public PlayDataMgr Instance
    {
        get
        {
            if (_instance == null) {
                _instance = new PlayDataMgr();
			}
            
            return _instance;
        }
    }
	
	// Map > Battle
	private RoleData[] playerRoleDatas;
	/// <summary>
	/// Six enemy slots built by CreateEnemyRoleDatas; indexes 0 to 2 are the first line and 3 to 5
	/// the second, as FindLinePos picks them.
	/// </summary>
	private RoleData[] enemyRoleDatas;
    private RoleData mercenaryRoleData = null;
    /// <summary>
    /// Kept separately from playerRoleDatas, so RebornAllPlayerRoles and BackToMapPlay never touch
    /// the mercenary.
    /// </summary>
    private MercenaryData currentMercenaryData = null;
	
	// Battle > Map
	public int gotMoney { get; set; }
    // 寶箱獲得的金額，不會跟怪物獎勵重複計算
    public int treasureMoney { get; set; }
    /// <summary>
    /// Stage-wide total; it grows only through GetCurrentRewards and is replaced by the server's
    /// figure in ExitStage.
    /// </summary>
    public int gotExp { get; private set; }
    public List<int> gotPartnerIDs { get; private set; }
	
	/// <summary>
	/// Rewards of the battle now being set up; CreateEnemyRoleDatas zeroes these and BackToMapPlay
	/// adds them into the totals.
	/// </summary>
	public int currentGotMoney { get; private set; }
	public int currentGotExp { get; private set; }
	public List< int > currentGotPartnerIds { get; private set; }
    // 在戰鬥過程中撿到的道具
    public List<BattlePlayCommonDefine.UseItemData> playerItems { get; private set; }
    /// <summary>
    /// ClearDatas writes this field directly, so resetting AP does not raise OnAPChanged.
    /// </summary>
    private int m_currentShipAP;
    public int CurrentShipAP
    {
        get { return m_currentShipAP; }
        set
        {
            m_currentShipAP = value;
            if (OnAPChanged != null)
            {
                OnAPChanged(m_currentShipAP);
            }
        }
    }
    public List<BattlePlayCommonDefine.LevelUpCardChgInfo> levelUpCardList { get; private set; }
    
	/// <summary>
	/// Starts at 3 and only falls, never below 1; it is sent to the server as clearStageRank.
	/// </summary>
	private byte currentStageRank = 3;

    public byte GetCurrentStageRank()
	{
		return currentStageRank;
	}
	
	/// <summary>
	/// Counts down with a floor: 3 becomes 2, 2 becomes 1, and 1 becomes 0 and is clamped back to
	/// 1, so the byte never wraps.
	/// </summary>
	public void ReduceCurrentStageRank()
	{
		currentStageRank--;

        if (currentStageRank < 1)
		{
			currentStageRank = 1;
		}
	}
	
	/// <summary>
	/// Resets every field that carries map or battle state and drops the singleton. The stage list
	/// cursors, the elite usage list and the play speed index are left as they are;
	/// SetEnterStageData resets the first two when the next stage starts.
	/// </summary>
	public void ClearDatas()
	{
		// Map > Battle
		playerRoleDatas = null;
        
        mercenaryRoleData = null;
        currentMercenaryData = null;
		
        enemyRoleDatas = null;
        
		// Battle > Map
		gotMoney = 0;
		treasureMoney = 0;
		gotExp = 0;
		gotPartnerIDs.Clear();
		
		currentGotMoney = 0;
		currentGotExp = 0;
		currentGotPartnerIds.Clear();
		
		playerItems.Clear();
        m_currentShipAP = 0;
        levelUpCardList.Clear();
		
		currentStageRank = 3;

        enterStageData = null;
        exitStageAckData = null;

        addItemsList.Clear();
        delItemsList.Clear();
        deathCards.Clear();
        MeetEnemies.Clear();

		// Dropping the instance makes the next Instance call run the constructor again, which
		// starts with empty lists and reloads the speed index.
		_instance = null;	
	}
	
	/// <summary>
	/// Requires the party to be loaded first, because the foreach runs over playerRoleDatas. Empty
	/// slots are skipped, and MP is refilled only when asked.
	/// </summary>
	public void RebornAllPlayerRoles(bool resetMP = false)
	{
		foreach( RoleData role in playerRoleDatas )
		{
			if ( role != null )
			{
				role.HP = role.MaxHP;
				
				if ( resetMP == true )
				{
					role.MP = role.MaxMP;
				}
			}
		}
	}
	
	// 在戰鬥場景中使用道具不是直接減少現有數量, 而是減少拿到 battle 時設定的 item count, 回 map 後才加總回現有數量
	public void LoadPlayerItems()
	{
		// Rebuilt from scratch, so counts used in an earlier battle do not carry over; a single
		// ItemGroup is reused because PackIntoPlayerItems only reads its values.
		playerItems.Clear();
		
		ItemGroup itemGroup = new ItemGroup();
		foreach (KeyValuePair< int, ItemInfo > kvp in DataStore.player.Items)
		{
			itemGroup.ID = kvp.Value.ID;
			itemGroup.Num = kvp.Value.Num;
			PackIntoPlayerItems(itemGroup);
		}
	}
	
	/// <summary>
	/// Only items of category OneSe with tab data and a BFAmount above zero enter the battle list.
	/// The method returns the entry only when it creates one; if it merges into an existing entry
	/// it returns null. With limitAmount the count is capped at BFAmount: 8 owned with a cap of 5
	/// gives 5, and an existing 3 plus 4 more gives 7, clamped to 5. Without the limit, counts are
	/// added uncapped.
	/// </summary>
	private BattlePlayCommonDefine.UseItemData PackIntoPlayerItems(ItemGroup itemGroup, bool limitAmount = true)
	{
		BattlePlayCommonDefine.UseItemData newUseItemData = null;
		
		ItemData tItemData = DataStore.GetItemData(itemGroup.ID);

        if( tItemData != null )
        {
            if (tItemData.Category == (byte)ItemCategory.OneSe)
            {
                ItemInfoTabData tTabData = DataStore.GetItemInfoTabData(tItemData.ID);
			
                if( tTabData != null )
                {
                    if( tTabData.BFAmount > 0 )
                    {
                        BattlePlayCommonDefine.UseItemData useItemData = GetUseItemDataByID(itemGroup.ID);
				        if (useItemData == null)
				        {
					        newUseItemData = new BattlePlayCommonDefine.UseItemData();
					        newUseItemData.itemInfoTabData = tTabData;
					        int itemNum = itemGroup.Num;
					        if (limitAmount == true)
					        {
						        itemNum = itemGroup.Num > tTabData.BFAmount ? tTabData.BFAmount : itemGroup.Num;
					        }
					        newUseItemData.canUseNum = itemNum;
					
					        playerItems.Add(newUseItemData);
				        }	
				        else
				        {
					        if (limitAmount == true && useItemData.canUseNum < tTabData.BFAmount)
					        {
						        int useNum = useItemData.canUseNum + itemGroup.Num;
						        if (useNum > tTabData.BFAmount) { useNum = tTabData.BFAmount; }
						        useItemData.canUseNum = useNum;
					        }
					        else
					        {
						        useItemData.canUseNum = useItemData.canUseNum + itemGroup.Num;
					        }
				        }
                    }
                }
            }
        }

        return newUseItemData;
	}

    /// <summary>
    /// Pending inventory changes from the stage; UpdateItemsWithServer sends them, and only
    /// ClearDatas empties them.
    /// </summary>
    public List<UpdatedItemData> addItemsList = new List<UpdatedItemData>();
    public List<UpdatedItemData> delItemsList = new List<UpdatedItemData>();
    
    /// <summary>
    /// Every pickup is logged for the server whatever its category, but only OneSe items also enter
    /// the battle list, added uncapped. Listeners hear only about items not yet in the list.
    /// </summary>
    public void AddNewItem(int id, int count)
    {
        var itemData = DataStore.GetItemData(id);
        UpdatedItemData itemData2 = new UpdatedItemData();
        itemData2.item = id;
        itemData2.amount = count;
        addItemsList.Add(itemData2);
        
        if (itemData.Category == (byte)ItemCategory.OneSe)
        {
            ItemGroup itemGroup = new ItemGroup();
            itemGroup.ID = id;
            itemGroup.Num = count;
            var battleItemData = PackIntoPlayerItems(itemGroup, false);
            
            if( OnNewItemAdded != null && null != battleItemData)
            {
                OnNewItemAdded(battleItemData);
            }
        }
    }

    /// <summary>
    /// Linear search that returns the first entry whose tab data ID matches, or null.
    /// </summary>
    public BattlePlayCommonDefine.UseItemData GetUseItemDataByID(int id)
    {
        foreach (var itemData in playerItems)
        {
            if (itemData.itemInfoTabData.ID == id)
            {
                return itemData;
            }
        }
        return null;
    }

    /// <summary>
    /// Each call logs a one-unit deletion for the server, then lowers the first matching entry by
    /// one and removes it at zero. The return stops the loop, so only one entry is touched even
    /// after RemoveAt shifts the list.
    /// </summary>
    public void DelUseItemByID(int id)
    {
        UpdatedItemData updatedItemData = new UpdatedItemData();
        updatedItemData.item = id;
        updatedItemData.amount = 1;
        delItemsList.Add(updatedItemData);
        
        for (int i = 0; i < playerItems.Count; i++)
        {
            BattlePlayCommonDefine.UseItemData itemData = playerItems[i];
            if (itemData.itemInfoTabData.ID == id)
            {
                itemData.canUseNum--;
                if (itemData.canUseNum <= 0)
                {
                    playerItems.RemoveAt(i);
                }
                return;
            }
        }
    }

    /// <summary>
    /// Card serials stay unique through AddDeathCard; MeetEnemies holds dictionary indexes. Both
    /// are sent to the server when the stage ends.
    /// </summary>
    public List<int> deathCards = new List<int>();
    public List<int> MeetEnemies = new List<int> { };

    public void AddDeathCard(int cardSerial)
    {
        if (! deathCards.Contains(cardSerial))
        {
            deathCards.Add(cardSerial);
        }    
    }

    /// <summary>
    /// Records an enemy only if its card exists, its dictionary index is not already listed and the
    /// player's card book still marks it as Never. A successful ExitStage or GiveUpStage then marks
    /// these as Meet.
    /// </summary>
    public void AddMeetEnemy(int cardID)
    {
        CardData cardData = DataStore.GetCardData(cardID);
        if ((cardData != CardData.Null)
            && (!MeetEnemies.Contains(cardData.DictionaryIdx))
            && (DataStore.player.GetCardBookKind(cardData.DictionaryIdx) == IllustrationKind.Never) )

        {
            MeetEnemies.Add(cardData.DictionaryIdx);
        }
        
    }

	/// <summary>
	/// Fills six party slots. In the newbie map step, slot 0 comes from the team and the other
	/// slots come from constant table entries (slot 1 reads 33, slot 2 reads 34, slots 3 to 5 read
	/// 43 to 45), all at level 90, and an ID of zero leaves the slot empty. Otherwise each slot
	/// follows the team, and an invalid serial gives null.
	/// </summary>
	public void LoadPlayerRoleDatas()
	{
		playerRoleDatas = new RoleData[6];
		
        for (uint i = 0; i < 6; ++i)
		{
            if( DataStore.player.newbie == (uint) ENUM_PLAYER_NEWBIE_STEP.ENUM_PLAYER_NEWBIE_STEP_MAP )
            {
                CardInfo cardInfo = new CardInfo();
                if(i == 0 )
                {
                    cardInfo = DataStore.player.GetCardInfo(DataStore.player.Team[ i ] );
                }
                else if( i == 1 || i == 2)
                {
                    cardInfo.ID = DataStore.GetConstantTabData(32 + (int)i);
                }
                else
                {
                    cardInfo.ID = DataStore.GetConstantTabData(40 + (int)i);
                }
                if( cardInfo.ID == 0 )
                {
                    playerRoleDatas[ i ] = null;
                }
                else
                {
                    cardInfo.Lv = 90;
                    SetPlayerRoleDatas(i,cardInfo);
                }
            }
            else
            {
				if ( DataStore.player.Team[ i ] == DataStore._0_INVALID_CARD_SERIAL	)
				{
					playerRoleDatas[ i ] = null;
				}
				else
				{
					SetPlayerRoleDatas(i,DataStore.player.GetCardInfo(DataStore.player.Team[ i ] ));
				}	
			}
		}	
	}
	
	/// <summary>
	/// Builds a full-health player role at position idx, copying each learned skill into an array
	/// after CheckLearnSkill has refreshed them.
	/// </summary>
	private void SetPlayerRoleDatas( uint idx ,CardInfo cardInfo)
	{
        playerRoleDatas[ idx ] = new RoleData();
        RoleData roleData = playerRoleDatas[ idx ];
        roleData.Name = CardDataController.GetCardNameReplace(cardInfo.ID, cardInfo.data.Name);
        roleData.m_CardInfo = cardInfo;  
        if ( roleData.m_CardInfo == null )
        {
            return;
        }
        roleData.m_CardInfo.CheckLearnSkill();
        roleData.bIsPlayer = true;
        roleData.roleSkillDatas = new SkillTableData[ roleData.m_CardInfo.LearnedSkillCount ];
        for ( int i = 0; i < roleData.m_CardInfo.LearnedSkillCount; i ++ )
        {
            roleData.roleSkillDatas[ i ] = roleData.m_CardInfo.GetLearnedSkill( i );
        }

        roleData.m_RolePos = idx;

        // HP and MP are set after m_CardInfo and the skills, since MaxHP and MaxMP are read
        // through the role.
        roleData.HP = roleData.MaxHP;
        roleData.MP = roleData.MaxMP;
	}
    /// <summary>
    /// The mercenary role is built like a party slot, but at position 7, outside the six party
    /// indexes, and it is flagged as a mercenary. The method also stores the source data for
    /// GetCurrentMercenaryData.
    /// </summary>
    public RoleData CreateMercenaryRoleData(MercenaryData data)
    {
        currentMercenaryData = data;
        mercenaryRoleData = new RoleData();
        mercenaryRoleData.Name = CardDataController.GetCardNameReplace(data.leaderInfo.ID, data.leaderInfo.data.Name, data.playerName);
        mercenaryRoleData.bIsPlayer = true;
        mercenaryRoleData.bIsMercenary = true;
        mercenaryRoleData.m_CardInfo = data.leaderInfo;
        mercenaryRoleData.m_CardInfo.CheckLearnSkill();
        mercenaryRoleData.roleSkillDatas = new SkillTableData[mercenaryRoleData.m_CardInfo.LearnedSkillCount];
        for (int i = 0; i < mercenaryRoleData.m_CardInfo.LearnedSkillCount; i++)
        {
            mercenaryRoleData.roleSkillDatas[i] = mercenaryRoleData.m_CardInfo.GetLearnedSkill(i);
        }

        mercenaryRoleData.m_RolePos = 7u;
        mercenaryRoleData.HP = mercenaryRoleData.MaxHP;
        mercenaryRoleData.MP = mercenaryRoleData.MaxMP;
        return mercenaryRoleData;
    }
    public MercenaryData GetCurrentMercenaryData()
    {
        return currentMercenaryData;
    }
    public RoleData GetMercenaryRoleData()
    {
        return mercenaryRoleData;
    }
	public void ClearMercenaryData()
	{
		currentMercenaryData = null;
		mercenaryRoleData = null;
	}
	
	/// <summary>
	/// Loads the party on first access, so callers always get an array unless loading itself fails.
	/// </summary>
	public RoleData[] GetPlayerRoleDatas()
	{
		if (playerRoleDatas == null)
		{
			LoadPlayerRoleDatas();
		}
		
		return playerRoleDatas;
	}
	
	// For Animator Test
	public void SetTestPlayerRoleDatas(RoleData[] roleDatas)
	{
		playerRoleDatas = roleDatas;
	}
	
	public bool HasPlayerRoleDatas()
    {
        if(playerRoleDatas == null)
        {
            return false;
        }

        return true;
	}

    /// <summary>
    /// Sets up one battle. It zeroes this battle's rewards and places each enemy in a fresh
    /// six-slot array at full HP and MP, using the entered stage's level, so SetEnterStageData must
    /// have run first. Partner cards are capped at 3 for the whole stage: with 2 already earned,
    /// only the first enemy with a reward ID adds one. Money and experience are summed for every
    /// enemy.
    /// </summary>
    public void CreateEnemyRoleDatas(List<MapPlayCommonDefine.EnemyData> meetEnemys, string playerName = null)
    {
        currentGotMoney = 0;
        currentGotExp = 0;
        currentGotPartnerIds.Clear();

        int meetEnemyCount = meetEnemys.Count;

        int maxEnemyCount = 6;//上限只設MAX(6)
        if ( maxEnemyCount > 6) 
		{
            Debug.LogError("This block has more than " + 6 + " enemys!");
            maxEnemyCount = 6;
		}
        enemyRoleDatas = new RoleData[maxEnemyCount];
        //預設對方只有一排時，預設值也是兩排，應該在這做兩擺空位第二排的實現
        //但因為FindLinePos異常到會有死循環，所以確定第二排只有Boss，提早處理Boss在第二排的實現
        //以防實現兩排，可是都配在第一排的問題

        //先處理兩排的Boss，以防配死了沒有位置給Boss
        for (int i = 0; i < meetEnemyCount; ++i)
        {
            MapPlayCommonDefine.EnemyData enemyData = meetEnemys[i];
            
            //Boss實現第二排
            if(enemyData.isBoss && enemyData.lineMode == 0)
            {
                // The boss slot is filled with a placeholder before any other enemy is placed, so
                // FindLinePos already sees index 1 as taken.
                enemyRoleDatas[1] = new RoleData();
            }
        }
        
        for (int i = 0; i < meetEnemyCount; ++i)
        {
            MapPlayCommonDefine.EnemyData enemyData = meetEnemys[i];
            int pos = 0;
            // A first-line boss reuses the placeholder at index 1 instead of calling FindLinePos.
            if (enemyData.isBoss && enemyData.lineMode == 0)//Boss固定放第二位置上，因為沒有Boss屬性
            {
                pos = 1;
            }
            else
            {
                pos = FindLinePos(enemyData.lineMode);
                enemyRoleDatas[pos] = new RoleData();
            }
            RoleData roleData = enemyRoleDatas[pos];
            roleData.isBoss = enemyData.isBoss;
            roleData.bIsPlayer = false;
            roleData.m_CardInfo = new CardInfo();
            roleData.m_CardInfo.ID = enemyData.dataFromServer.enemyID;
            roleData.Name = CardDataController.GetCardNameReplace(roleData.m_CardInfo.ID, roleData.m_CardInfo.data.Name, playerName);
            roleData.m_CardInfo.Lv = (int)enterStageData.StageLV;
            roleData.m_CardInfo.CheckLearnSkill();
            roleData.roleSkillDatas = new SkillTableData[roleData.m_CardInfo.LearnedSkillCount];
            for (int j = 0; j < roleData.m_CardInfo.LearnedSkillCount; j++)
            {
                roleData.roleSkillDatas[j] = roleData.m_CardInfo.GetLearnedSkill(j);
            }

            roleData.m_RolePos = (uint)pos;
            roleData.m_CardInfo.SetAsEnemy();

            roleData.HP = roleData.MaxHP;
            roleData.MP = roleData.MaxMP;

            // Rewards
            int totalGotPartnerCount = gotPartnerIDs.Count + currentGotPartnerIds.Count;
            if (totalGotPartnerCount < 3 && enemyData.dataFromServer.rewardID != 0)
            {
                currentGotPartnerIds.Add(enemyData.dataFromServer.rewardID);
                roleData.giveCard = true;
            }
            roleData.giveMoney = enemyData.dataFromServer.giveMoney;
            currentGotMoney += roleData.giveMoney;
            roleData.giveExp = enemyData.dataFromServer.giveExp;
            currentGotExp += roleData.giveExp;
            
        }
    }
	/// <summary>
	/// Picks random slots until it finds an empty one. Line mode 0 draws from 0 to 2 and mode 1
	/// from 3 to 5, because Random.Range with ints excludes its maximum; any other mode draws from
	/// 0 to 5. It relies on a free slot existing in that range and keeps recursing until it finds
	/// one.
	/// </summary>
	private int FindLinePos(int lineMode)
	{
		int pos = 0;
		
		if (lineMode == 0)
		{
			pos = UnityEngine.Random.Range (0, 3);
		}
		else if (lineMode == 1)
		{
			pos = UnityEngine.Random.Range (3, 6);
		}
		else
		{
			pos = UnityEngine.Random.Range (0, 6);
		}
		
		if (enemyRoleDatas [pos] != null)
		{
			return FindLinePos(lineMode);
		}
		
		return pos;
	}
	public RoleData[] GetEnemyRoleDatas()
    {
		return enemyRoleDatas;
	}
	
    /// <summary>
    /// Moves this battle's rewards into the stage totals without zeroing them, so it must run once
    /// per battle; CreateEnemyRoleDatas zeroes them for the next one.
    /// </summary>
    private void GetCurrentRewards()
    {
        foreach (int partnerID in currentGotPartnerIds)
        {
            gotPartnerIDs.Add(partnerID);
        }
        gotMoney += currentGotMoney;
        gotExp += currentGotExp;
    }
	
	/// <summary>
	/// After each battle, every living party slot regains a tenth of its total MP, rounded half
	/// away from zero (45 gives 4.5, which becomes 5), and its battle effects are cleared.
	/// </summary>
	public void BackToMapPlay()
	{
		GetCurrentRewards();

		// Restore MP on BF per round
		foreach (RoleData role in playerRoleDatas)
		{
            if (role != null)
			{
                float fMPRestoreValue = ((float) (role.m_CardInfo.TotalValues.MP) * 0.1f );
                int iMPRestoreValue = (int) Math.Round((double) fMPRestoreValue, MidpointRounding.AwayFromZero);
                role.MP = role.MP + iMPRestoreValue;
                role.ClearBattleEffects();
			}
		}
	}
    /// <summary>
    /// Round-robin cursor over the stage's enemy list that wraps to the start: a list of 3 yields
    /// entries 0, 1, 2, 0 and so on. It returns null when the list is missing or empty. The front,
    /// back, boss and item getters below follow the same pattern with their own cursors.
    /// </summary>
    public EnemyDataFromServer GetNextEnemyData()
    {
        if (enterStageData == null || enterStageData.EnemyList == null || enterStageData.EnemyList.Count <= 0)
        {
            return null;
        }

        EnemyDataFromServer enemyData = enterStageData.EnemyList[currentGetEnemyIdx];

        ++currentGetEnemyIdx;

        if (currentGetEnemyIdx >= enterStageData.EnemyList.Count)
        {
            currentGetEnemyIdx = 0;
        }

        return enemyData;
    }
    public EnemyDataFromServer GetNextFrontLineEnemyData()
    {
        if (enterStageData == null || enterStageData.EnemyListFront == null || enterStageData.EnemyListFront.Count <= 0)
        {
            Util.LogWarning("Front Line Enemy is Empty");
            return null;
        }

        EnemyDataFromServer enemyData = enterStageData.EnemyListFront[currentGetEnemyFrontIdx];

        ++currentGetEnemyFrontIdx;

        if (currentGetEnemyFrontIdx >= enterStageData.EnemyListFront.Count)
        {
            currentGetEnemyFrontIdx = 0;
        }

        return enemyData;
    }
    public EnemyDataFromServer GetNextBackLineEnemyData()
    {
        if (enterStageData == null || enterStageData.EnemyListBack == null || enterStageData.EnemyListBack.Count <= 0)
        {
            Util.LogWarning("Back Line Enemy is Empty");
            return null;
        }

        EnemyDataFromServer enemyData = enterStageData.EnemyListBack[currentGetEnemyBackIdx];

        ++currentGetEnemyBackIdx;

        if (currentGetEnemyBackIdx >= enterStageData.EnemyListBack.Count)
        {
            currentGetEnemyBackIdx = 0;
        }

        return enemyData;
    }

	/// <summary>
	/// Indexes into EnemyListElite that have already been handed out; SetEnterStageData empties it.
	/// </summary>
	private List<int> eliteIndexEnemys = new List<int>();
	
    /// <summary>
    /// Maps the quest's elite slot to an enemy ID, then returns the first matching server entry not
    /// yet handed out. Each entry is given out at most once per stage, and the method returns null
    /// once every match has been used.
    /// </summary>
    public EnemyDataFromServer GetEliteEnemyData(int index)
    {
        if (enterStageData == null || enterStageData.EnemyListElite == null || enterStageData.EnemyListElite.Count <= 0)
        {
            Util.LogWarning("Elite Enemy is Empty");
            return null;
        }
		
		int id = MapPlayCommonDefine.StaticDatas.questStageData.EliteEnemys[index].ID;
		for (int i = 0; i < enterStageData.EnemyListElite.Count; ++i)
        {
			int isUsed = eliteIndexEnemys.FindIndex( (int a) => {return a == i;} );
			if (isUsed == -1 && enterStageData.EnemyListElite[i].enemyID == id)
			{
				eliteIndexEnemys.Add(i);
				return enterStageData.EnemyListElite[i];
			}
		}
		
		return null;
    }

    public EnemyDataFromServer GetNextBossData()
    {
        if (enterStageData == null || enterStageData.BossList == null || enterStageData.BossList.Count <= 0)
        {
            return null;
        }

        EnemyDataFromServer enemyData = enterStageData.BossList[currentGetBossIdx];

        ++currentGetBossIdx;

        if (currentGetBossIdx >= enterStageData.BossList.Count)
        {
            currentGetBossIdx = 0;
        }

        return enemyData;
    }

    /// <summary>
    /// An empty or missing list yields a fresh group with ID -1 and Num 0, which callers can test
    /// instead of null.
    /// </summary>
    public ItemGroup GetNextNormalItem()
    {
        if (enterStageData == null || enterStageData.MapNormalItems == null || enterStageData.MapNormalItems.Count <= 0)
        {
            ItemGroup emptyItemGroup = new ItemGroup();
            emptyItemGroup.ID = -1;
            emptyItemGroup.Num = 0;
            return emptyItemGroup;
        }

        ItemGroup itemGroup = enterStageData.MapNormalItems[currentGetNormalItemIdx];
		int id = itemGroup.ID;

        ++currentGetNormalItemIdx;

        if (currentGetNormalItemIdx >= enterStageData.MapNormalItems.Count)
        {
            currentGetNormalItemIdx = 0;
        }

        return itemGroup;
    }
    public ItemGroup GetNextRareItem()
    {
        if (enterStageData == null || enterStageData.MapRareItems == null || enterStageData.MapRareItems.Count <= 0)
        {
            ItemGroup emptyItemGroup = new ItemGroup();
            emptyItemGroup.ID = -1;
            emptyItemGroup.Num = 0;
            return emptyItemGroup;
        }

        ItemGroup itemGroup = enterStageData.MapRareItems[currentGetRareItemIdx];
        int id = itemGroup.ID;

        ++currentGetRareItemIdx;

        if (currentGetRareItemIdx >= enterStageData.MapRareItems.Count)
        {
            currentGetRareItemIdx = 0;
        }

        return itemGroup;
    }

    public ItemGroup GetNextNpcItem()
    {
        if (enterStageData == null || enterStageData.MapNPCItems == null || enterStageData.MapNPCItems.Count <= 0)
        {
            ItemGroup emptyItemGroup = new ItemGroup();
            emptyItemGroup.ID = -1;
            emptyItemGroup.Num = 0;
            return emptyItemGroup;
        }

        ItemGroup itemGroup = enterStageData.MapNPCItems[currentGetNpcItemIdx];
        int id = itemGroup.ID;

        ++currentGetNpcItemIdx;

        if (currentGetNpcItemIdx >= enterStageData.MapNPCItems.Count)
        {
            currentGetNpcItemIdx = 0;
        }

        return itemGroup;
    }

    /// <summary>
    /// Returns 0 instead of failing when there is no stage data or the list is empty.
    /// </summary>
    public int GetRareItemCount()
    {
        if (enterStageData == null || enterStageData.MapRareItems == null || enterStageData.MapRareItems.Count <= 0)
        {
            return 0;
        }

        return enterStageData.MapRareItems.Count;
    }
    
    /// <summary>
    /// After ExitStage succeeds this is the server's item list; before that it is the entered
    /// stage's reward list, and null when neither is set.
    /// </summary>
    public List<ItemGroup> gotItems
    {
        get
        {
            if( exitStageAckData != null)
                return exitStageAckData.items;
            else if (enterStageData != null)
                return enterStageData.RewardItems;
            return null;
        }
    }
    #region MultiReward
    /// <summary>
    /// Set by SetEnterStageData, which also rewinds every cursor below to 0.
    /// </summary>
    EnterStageData enterStageData = null;
    int currentGetEnemyIdx = 0;
    int currentGetEnemyFrontIdx = 0;
    int currentGetEnemyBackIdx = 0;
    int currentGetBossIdx = 0;
    int currentGetNormalItemIdx = 0;
    int currentGetRareItemIdx = 0;
    int currentGetNpcItemIdx = 0;

    public void SetEnterStageData(EnterStageData data)
    {
        enterStageData = data;
        currentGetEnemyIdx = 0;
        currentGetEnemyFrontIdx = 0;
        currentGetEnemyBackIdx = 0;
        currentGetBossIdx = 0;
        currentGetNormalItemIdx = 0;
        currentGetRareItemIdx = 0;
        currentGetNpcItemIdx = 0;
        eliteIndexEnemys.Clear();
    }

    public EnterStageData getEnterStageData()
    {
        return enterStageData;
    }
    #endregion
	
    #region PlaySpeed
    /// <summary>
    /// One entry for normal speed and one for double speed; the chosen index is persisted through
    /// Preferences.
    /// </summary>
    float[] playSpeeds = new float[] { 1, 2 };
    int currentPlaySpeedIdx = 0;

    public float CurrentPlaySpeed
    {
        get { return playSpeeds[currentPlaySpeedIdx]; }
    }

    /// <summary>
    /// Cycles 0, 1, 0 and so on, saving the index and applying it to Time.timeScale at once.
    /// </summary>
    public void NextPlaySpeed()
    {
        currentPlaySpeedIdx++;

        if (currentPlaySpeedIdx >= playSpeeds.Length)
        {
            currentPlaySpeedIdx = 0;
        }
        Preferences.playSpeedIndex = currentPlaySpeedIdx;
        Time.timeScale = CurrentPlaySpeed;
    }

    /// <summary>
    /// An index inside the speed table is taken as given; -1 or any value out of range falls back
    /// to the saved preference. Time.timeScale is not changed here.
    /// </summary>
    public void ResetToCurrentPlaySpeed(int setIdx = -1)
    {
        if (setIdx != -1 &&setIdx >= 0 && setIdx < playSpeeds.Length)
        {
            currentPlaySpeedIdx = setIdx;
        }
        else
        {
            currentPlaySpeedIdx = Preferences.playSpeedIndex;
        }
    }
    #endregion

    /// <summary>
    /// Fills this battle's rewards and the quest's experience with fixed values; partner IDs are
    /// added only while fewer than 3 are stored.
    /// </summary>
    public void LoadTestReward()
    {
        currentGotMoney = 123;
        currentGotExp = 456;
        if (gotPartnerIDs.Count < 3)
        {
            currentGotPartnerIds.Add(2023001);
            currentGotPartnerIds.Add(1043001);
            currentGotPartnerIds.Add(1033001);
        }
        MapPlayCommonDefine.StaticDatas.questStageData.RewardPlrExp = 9999;
    }

    /// <summary>
    /// Sends the stage totals, with coins excluding treasure money. On success the server's real
    /// rewards replace the totals and the treasure is added back: with 500 gathered, 200 of it from
    /// treasure, 300 is sent, and a reply of 280 leaves gotMoney at 480. onCompleted runs only
    /// after the recommend-sale request also succeeds; if either call fails, nothing is called.
    /// </summary>
    public void ExitStage(System.Action onCompleted)
    {
        PlayerInfo player = DataStore.player;

        // rewards
        ExitStageReqData reqData = new ExitStageReqData();
        reqData.coins = gotMoney - treasureMoney;
        reqData.exp = gotExp;
        reqData.cards = gotPartnerIDs;
        reqData.clearStageRank = currentStageRank;
        reqData.deathCards = deathCards;
        reqData.enemies = MeetEnemies;

        ServerProxy.exitStage(reqData, (Result result, ExitStageAckData ackData) =>
        {
            if (result == Result.SUCCESS)
            {
                foreach (int id in reqData.enemies)
                {
                    DataStore.player.UpdateCardBook(id, IllustrationKind.Meet);
                }
                exitStageAckData = ackData;
                DataStore.launchFStageCards = ackData.launchFStageCards;
                gotMoney = ackData.realRewards.coins;
                gotMoney += treasureMoney;
                gotExp = ackData.realRewards.exp;
                gotPartnerIDs = ackData.realRewards.cards;
                int rewardCardCount = ackData.levelUpCards.Count;
                for (int i = 0; i < rewardCardCount; i++)
                {
                    // Each level-up entry pairs two clones of the player's card, one set to the
                    // old level and one to the new, so the card stored in the player data is left
                    // unchanged.
                    BattlePlayCommonDefine.LevelUpCardChgInfo info = new BattlePlayCommonDefine.LevelUpCardChgInfo();

                    CardInfo tmpCardInfo = player.GetCardInfo(ackData.levelUpCards[i].CardSerial);
                    CardInfo tmpCardInfo1 = tmpCardInfo.clone();
                    tmpCardInfo1.Lv = ackData.levelUpCards[i].oldLV;
                    CardInfo tmpCardInfo2 = tmpCardInfo.clone();
                    tmpCardInfo2.Lv = ackData.levelUpCards[i].newLV;

                    info.oldCardInfo = tmpCardInfo1;
                    info.newCardInfo = tmpCardInfo2;

                    levelUpCardList.Add(info);
                }
                #region rquireRecommendSale
                Instance.rquireRecommendSale(()=> {
                    if (onCompleted != null)
                    {
                        onCompleted();
                    }
                });
                #endregion
            }
        });
    }
    /// <summary>
    /// Reports only the met enemies, with no rewards, and marks them as Meet; the callback runs
    /// only on success.
    /// </summary>
    public void GiveUpStage(System.Action onCompleted)
    {
        List<int> enemies = MeetEnemies;
        ServerProxy.giveUpStage(enemies, (Result result) =>
        {
            if (result == Result.SUCCESS)
            {
                foreach (int id in enemies) 
                {
                    DataStore.player.UpdateCardBook(id, IllustrationKind.Meet);        
                }           

                if (onCompleted != null) { onCompleted(); }
            }
        });
    }

    /// <summary>
    /// Sends the pending add and delete lists; they are not emptied here, so a second call sends
    /// the same changes again unless ClearDatas runs first.
    /// </summary>
    public void UpdateItemsWithServer(Action updateCompleted)
    {
        ServerProxy.updateItems(addItemsList, delItemsList, (Result result) =>
        {
            if(result == Result.SUCCESS)
            {
                if (updateCompleted != null)
                {
                    updateCompleted();
                }
            }
        });
    }
	
	/// <summary>
	/// Clears the static stage data and this manager, then changes scene and, once the Main scene
	/// is loaded, opens the quest page and shows any launch cards.
	/// </summary>
	public void FinishStage(System.Action callback = null)
	{
        MapPlayCommonDefine.StaticDatas.Clear();
		
		ClearDatas();
		
		App.changeSceneUI("Main", () => {
			MainUI.ChangeToQuestPage();
            ShowLaunchFStageCards();
        });
	}
    /// <summary>
    /// Acts only when ExitStage stored a non-empty launchFStageCards array.
    /// </summary>
    private void ShowLaunchFStageCards()
    {
        if (DataStore.launchFStageCards == null || DataStore.launchFStageCards.Length == 0)
        {
            return;
        }
        PropsRepository props = new PropsRepository();
        props.ShowBattleEndFriendStageInfo();
    }
    /// <summary>
    /// Expects a dictionary with both "Type" and "Data" keys and maps it into a RecommendSaleInfo.
    /// For teaching experience, Exp goes into Id, ItemAmountNeeded into Price and Currency is 0.
    /// Unknown types give null. A result is also appended to the player's RecommendSaleList.
    /// </summary>
    public RecommendSaleInfo AnalysisRecommendSaleData(object data)
    {
        Dictionary<string, object> dict = data as Dictionary<string, object>;
        RecommendSaleInfo rsi = null;
        object typeJson;
        object dataJson;

        if (dict.TryGetValue("Type", out typeJson)
            && dict.TryGetValue("Data", out dataJson))
        {
            switch (Convert.ToInt32(typeJson))
            {
                case (int)RecommendSaleType.SALE_ITEM:
                    rsi = new RecommendSaleInfo();
                    RecommendItemInfo itemInfo = new RecommendItemInfo();
                    Util.toObject(itemInfo, dataJson as Dictionary<string, object>);
                    rsi.type = RecommendSaleType.SALE_ITEM;
                    rsi.Id = itemInfo.Item;
                    rsi.Currency = itemInfo.Currency;
                    rsi.Price = itemInfo.Price;
                    rsi.EndTime = itemInfo.EndTime;
                    break;
                case (int)RecommendSaleType.SALE_HERO:
                    rsi = new RecommendSaleInfo();
                    RecommendHeroInfo heroInfo = new RecommendHeroInfo();
                    Util.toObject(heroInfo, dataJson as Dictionary<string, object>);
                    rsi.type = RecommendSaleType.SALE_HERO;
                    rsi.Id = heroInfo.Card;
                    rsi.Currency = heroInfo.Currency;
                    rsi.Price = heroInfo.Price;
                    rsi.EndTime = heroInfo.EndTime;
                    break;
                case (int)RecommendSaleType.TEACH_EXP:
                    rsi = new RecommendSaleInfo();
                    RecommendTeachInfo teachInfo = new RecommendTeachInfo();
                    Util.toObject(teachInfo, dataJson as Dictionary<string, object>);
                    rsi.type = RecommendSaleType.TEACH_EXP;
                    rsi.Id = teachInfo.Exp;
                    rsi.Currency = 0;
                    rsi.Price = teachInfo.ItemAmountNeeded;
                    rsi.EndTime = teachInfo.FinishTime;
                    break;
                default:
                    break;
            }

            if(rsi != null)
            {
                DataStore.player.RecommendSaleList.Add(rsi);
                return rsi;
            }
        }
        return null;
    }

    /// <summary>
    /// Stores the parsed sale, possibly null, as the player's current recommend-sale event, then
    /// runs the callback; neither happens if the request fails.
    /// </summary>
    public void rquireRecommendSale(System.Action callback)
    {
        ServerProxy.requireRecommendSale((Result result, object data) => {
            if (result == Result.SUCCESS)
            {
                DataStore.player.RecommendSaleEvent = AnalysisRecommendSaleData(data);
                if(callback != null)
                {
                    callback();
                }
            }
        });
    }
}


/// <summary>
/// Public fields with no logic; the constructor only sets every field to zero.
/// </summary>
public class PlayerBaseData
{
    public uint Level;             // 當前最高等級
    public uint ExpRequired;       // 升級所需經驗
    public uint StaminaMax;        // 最大體力上限
    public float FragmentRate;     // 碎片取得倍率
    public int SPRestorePercent;   // 恢復百分比(體力)
    public int EPRestorePercent;   // 恢復百分比(亥鉆)
    public uint EpMax;		       // 亥鉆上限
    public PlayerBaseData()
    {
        // init data
        Level = 0;             // 當前最高等級
        ExpRequired = 0;       // 升級所需經驗
        StaminaMax = 0;        // 最大體力上限
        FragmentRate = 0.0f;   // 碎片取得倍率
        SPRestorePercent = 0;  // 恢復百分比(體力)
        EPRestorePercent = 0;  // 恢復百分比(亥鉆)
        EpMax = 0;		       // 亥鉆上限
    }
}
