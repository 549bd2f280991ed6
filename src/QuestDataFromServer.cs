/*
 * Plain data classes for quest and stage information: a player's progress on one quest, the stage
 * definitions with their enemy pools and treasure tables, the enemy and item lists used when
 * entering a stage, and the request and reply exchanged when leaving one.
 * EnemyDataFromServer.clone is the only method. QuestRepository reads QuestInfo to judge clears: a
 * record counts toward a perfect clear only when its state is CLEARED and its rank is 3.
 * QuestStageDetailView reads the stage's Rewards, Cost, Name, Description and RewardPlrExp, and
 * turns a sweep reply into an ExitStageAckData.
 */
using System.Collections.Generic;

public class QuestInfo
{
	public int	ID;
	public byte	rank;
	/// <summary>
	/// A new record starts as PLAYED, so the repository's clear checks skip it until its state is
	/// set to CLEARED.
	/// </summary>
	public eQUEST_STATE state = eQUEST_STATE.PLAYED;
	public long lastBuyTime;
	public int buyTimes;
	public int Times;
	public long RefreshTime;
}

public class PlayerSpecialStageData {
	public int stage;
	public int card;
	public int curr;
}

public class StageEnemy
{
	public int ID;
	public int Weight;
	public int Rate;
	public int RewardID;
	public int Position;
}

public class StageEliteEnemy
{
	public int ID;
	public int RewardID;
	public MapPlayCommonDefine.eROLE_POS Position;
}

public class TreasureItem
{
	public int ItemID;
	public int Rate;
}

public class QuestStageData
{
	public int	ID;
	public int	TagID;
	public int	SortIndex;
	public string	Name;
	public byte	Cost;
	public int	DailyCount; //一天可挑戰次數
	
	public string StageData;
	public string StageEvent;
	
	public int LevelRule;
	public int LevelNum;
	
	/// <summary>
	/// Item IDs that the detail panel looks up one by one; IDs with no item data are skipped there.
	/// </summary>
	public int[] Rewards;
	public int[] RealRewards;
	
	public StageEnemy[] Enemys;
	public StageEnemy[] FrontEnemys;
	public StageEnemy[] BackEnemys;
	
	public StageEliteEnemy[] EliteEnemys;
	
	public StageEnemy Boss;
	public int RewardPlrExp;
	public int RaidExp;
	public int RaidMoney;
	
	public List<TreasureItem> Treasures;
	public List<TreasureItem> RareTreasures;
	public List<TreasureItem> NpcTreasures;
	
	public string BGMusic;
	
	public int StartStory;
	public int EndStory;
	
	public int FragmentID;
	
	public string Description;
	
	public string BGImage;
	
	public int MapWeatherIndex;
	public int BattleWeatherIndex;
	public int Price;
}

public class EnemyDataFromServer
{
	public int enemyID;
	public int rewardID;
	public int giveMoney;
	public int giveExp;
	
	public EnemyDataFromServer clone()
	{
		// MemberwiseClone makes a shallow copy, and since every field is an int the copy shares no
		// state with the original.
		EnemyDataFromServer ret = MemberwiseClone() as EnemyDataFromServer;
		return ret;
	}
}


public class EnterStageData
{
	/// <summary>
	/// Defaults to 1 when the incoming data does not set it.
	/// </summary>
	public int StageLV = 1;
	public List<EnemyDataFromServer> EnemyList;
	public List<EnemyDataFromServer> EnemyListFront;
	public List<EnemyDataFromServer> EnemyListBack;
	public List<EnemyDataFromServer> BossList;

	public List<EnemyDataFromServer> EnemyListElite;

	public List<ItemGroup> RewardItems;
	public List<ItemGroup> MapNormalItems;
	public List<ItemGroup> MapRareItems;
	public List<ItemGroup> MapNPCItems;
}

public class ExitStageReqData
{
	public int exp;
	public int coins;
	public List<int> cards; //cards that still live when clear stage
	public int clearStageRank; //1~3
	public List<int> deathCards; //cards that dead
	public List<int> enemies; //enemies defeated in the stage
}

public class ExitStageAckData
{
	public List<ItemGroup>	items; //暫時先當作是獎勵道具
	public ExitStageReqData realRewards; //實際獲得的獎勵資訊
	public int playerLv;
	public List<LevelUpCardData> levelUpCards;
	public LaunchFStageCardData[] launchFStageCards;
}
