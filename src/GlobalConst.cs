/*
 * Holds the program's fixed values as constants on a static class, grouped under comment headings
 * into scene names, layer numbers, count limits, IDs, time scales and string keys. The class has
 * no methods, so there is no state to set up and no call order to follow. The only field assigned
 * at run time is the FRIENDSHIP_POINT_CONDITION array, and the only value computed from other
 * numbers is ExploreQuestTime. Several string keys share the same text, such as "X", "Y", "TalkID"
 * and "Quantity", so code that looks them up cannot tell them apart by value.
 */
using UnityEngine;

//the global constant defined in here

public static class GlobalConst
{
	/// <summary>
	/// string define
	/// </summary>
	public const string SCENE_NAME_EMPTY = "Empty";

	//layer define
	public const int LayerMap = 9;
	public const int LayerGuide = 14;
		
	public const int MAX_GOT_PARTNER_NUM_ONE_QUEST = 3; // achieve the max get num in one quest

	public const int MAX_FRIEND_NUM = 20;
	
	//main character id define
	public const int MainRole_Male_1 = 1014003;
	public const int MainRole_Female_1 = 1014004;

	public const int MainRole_Male_2 = 1015003;
	public const int MainRole_Female_2 = 1015004;

	/// <summary>
	/// Holds four thresholds in ascending order. The count matches MAX_FRIENDSHIP_CONDITION_NUM and
	/// the last entry equals MAX_FRIENDSHIP_POINT, so changing one of these without the others
	/// breaks that match. Because the field is static readonly, the field itself cannot be
	/// reassigned, but any caller can still overwrite the array's elements.
	/// </summary>
	public static readonly int[] FRIENDSHIP_POINT_CONDITION = 
	{
		300,
		600,
		800,
		1000
	};


	/// <summary>
	/// Has the same value 3 as MAX_CLEAR_STAGE_RANK. The two are separate constants, so editing one
	/// does not update the other.
	/// </summary>
	public const int MaxStageRank = 3;

	public const string SceneLogin = "Login";
	public const string SceneMain = "Main";

	public const string SceneMapPlay = "MapPlay";
	
	public const string SceneBattle = "Battle";
	
	public const string ScenePvpBattle = "PvpBattle";
	
	public const string SceneTrialBattle = "TrialBattle";

	//max skill num
	public const uint SKILL_MAX_NUM = 5;
	
		//skill define
	public const int FRIEND_SKILL_POS = 4;

	/// <summary>
	/// The "none" markers differ by kind: NoItem is -1, while NoCard and NO_SHIP_ID are 0.
	/// </summary>
	public const int NoItem = -1;

	public const byte CHEST_MAX_GROUP_NUM = 10;

	/// <summary>
	/// 255 is also the largest value a byte can hold.
	/// </summary>
	public const int MAX_ITME_NUM_ONE_POS = 255;

	public const int FIRSTCHARGE_REWARD_NUM = 3;

	public const int NoCard = 0;

	public const byte MAX_RANK_NUM = 7; // card max rank is 6
	
	public const byte MAX_TEAM_MEMBER_NUM = 6; 
	
	public const byte MAX_NORMAL_SKILL_NUM = 4;
	
	public const byte MAX_REFINE_COST_NUM = 10;
	
	public const byte MAX_RANK_VALUE = 9;
	public const int MAX_FRIENDSHIP_POINT = 1000;
	
	public const byte MAX_DISASSEMBLE_REWARD_NUM = 5;
	public const byte MAX_FRIENDSHIP_NUM = 4;
	public const byte MAX_PUT_ON_EQUIPMENT_NUM = 6;
	public const byte MAX_FRIENDSHIP_CONDITION_NUM = 4;
	public const byte MAX_FRIENDSHIP_SITUATION_NUM = 4;
	
	public const byte MAX_CHEST_LUCKY_BAG_TIMES = 10;
	
	/// <summary>
	/// DEAD_POINT, TEAMFORMATE_POINT and LOGIN_POINT are bytes, so arithmetic on them yields an
	/// int, and storing the result back into a byte needs a cast.
	/// </summary>
	public const byte DEAD_POINT = 20;

	public const byte TEAMFORMATE_POINT  = 1;
	
	public const byte LOGIN_POINT = 10;
	
	public const uint MAX_AI_HP_LEVEL_NUM = 2;
	
	public const byte MIN_CLEAR_STAGE_RANK = 1;
	public const byte MAX_CLEAR_STAGE_RANK = 3;

	public const int MAX_HIT_EFFECT_POS_NUM = 3;
	
	//sound word define
	public const int MAX_SOUND_WORDS_POS_NUM = 6;
	public const int MAX_SOUND_WORDS_POS_GROUP_NUM = 2;//each sound words consists of 4 objs,each need 3 pos
	/// <summary>
	/// MAX_SOUND_WORDS_POS_NUM equals the group count times this unit: 2 × 3 = 6.
	/// </summary>
	public const int SOUND_WORD_POS_UNIT = 3; 
	
	//numberEffect define
	public const int MAX_HIT_MSG_EFFECT_POS_NUM = 9;
	public const int MAX_HIT_MSG_POS_GROUP_NUM = 3;
	/// <summary>
	/// Follows the same layout as the sound-word values: 3 groups × 3 positions gives
	/// MAX_HIT_MSG_EFFECT_POS_NUM of 9.
	/// </summary>
	public const int HIT_MSG_POS_UNIT = 3;
	
	
	//time scaleIdx
	public const int AUTO_PLAY_TIME_SCALE_IDX = 1;
	public const int MAX_HIT_MSG_SCALE_NUM = 6;
	
	public const float NORMAL_TIME_SCALE = 1.0f; 
	/// <summary>
	/// A scale of 0.3 against NORMAL_TIME_SCALE of 1.0 means running at 30 percent speed.
	/// </summary>
	public const float CRITICAL_HURT_TIME_SCALE = 0.3f; 
	/// <summary>
	/// At 0.02 seconds per fixed step there are 50 fixed steps per second, which is also Unity's
	/// default Time.fixedDeltaTime.
	/// </summary>
	public const float NORMAL_FIXED_DELTA_TIME = 0.02f;
	
	//battle msg length lth
	public const int BATTLE_MSG_LEN_CHECK_LTH = 59;


	// Map Define
	public const int MapBlockWidth  = 9;
	public const int MapBlockHeight = 9;
	
	public const int BlockWidth  = 10;
	public const int BlockHeight = 10;
	public const int TitleSize = 72;

	public const string MapBlocks = "Blocks";
	public const string MapRow    = "Row";
	public const string MapCol    = "Col";
	
	public const string MapExit   = "Exit";
	
	public const string MapTransport       = "Transport";
	public const string MapTransX          = "TransX";
	public const string MapTransY          = "TransY";
	public const string MapTransMap        = "TransMap";
	public const string MapTransEventData  = "TransEventData";
	
	public const string MapEnemySpawns = "EnemySpawns";
	public const string MapEliteEnemySpawns = "EliteEnemySpawns";
	/// <summary>
	/// The enemy, boss, NPC, treasure, guide, exit-trigger, move-camera and replace-tile coordinate
	/// keys all use the same "X" and "Y" text, so their separate names differ only on the C# side.
	/// </summary>
	public const string MapEnemyX  = "X";
	public const string MapEnemyY  = "Y";
	
	public const string MapBossSpawns = "BossSpawns";
	public const string MapBossX  = "X";
	public const string MapBossY  = "Y";
	
	public const string NpcEventSpawns = "NpcEventSpawns";
	public const string MapNpcX = "X";
	public const string MapNpcY = "Y";
	
	public const string MapTreasureSpawns = "TreasureSpawns";
	public const string MapX   = "X";
	public const string MapY   = "Y";
	
	public const string MapStoryTriggers = "StoryTriggers";
	public const string MapStoryID = "StoryID";
	public const string MapTriggerEvents = "TriggerEvents";
	
	public const string MapRollingBlocks = "RollingBlocks";
	public const string MapRollingRoads  = "RollingRoad";
	
	public const string MapStart = "Start";
	public const string MapEnd   = "End";
	
	public const string MapTreasureRare   = "Rare";
	public const string MapTreasureWeight = "Weight";
	
	public const string MapMarsh = "Marsh";
	public const string MapNpcIndex = "Index";
	public const string MapNpcEvents = "NpcEvents";
	public const string MapEventNode = "Node";
	public const string MapEventType = "EventType";
	public const string MapTalkID = "TalkID";
	public const string MapEventRepeat = "Repeat";
	public const string MapItemID = "ItemID";
	
	public const string StartStory = "StartStory";
	public const string EndStory = "EndStory";
	public const string GuideEvent = "GuideEvent";
	public const string GuideIcon = "Icon";
	public const string GuideTalkID = "TalkID";
	public const string GuideSlideToDir = "SlideToDir";
	public const string GuideKind = "Kind";
	public const string GuideTileX = "X";
	public const string GuideTileY = "Y";
	public const string GuideClickKind = "ClickKind";
	public const string GuideAfterBattle = "AfterBattle";
	
	//ExitTrigges
	public const string MapExitTrigger = "ExitTriggers";
	public const string MapExitTriggerX = "X";
	public const string MapExitTriggerY = "Y";
	public const string MapExitTriggerValue = "Exit";
	
	//EventEnemy
	public const string MapEventEnemy = "EventEnemys";
	public const string MapEventEnemyID = "ID";
	public const string MapEventEnemyQuantity = "Quantity";
	
	//item
	public const string MapItems = "Items";
	public const string MapItemQuantity = "Quantity";
	
	//moveCamera
	public const string MapMoveCamera = "MoveCamera";
	public const string MapMoveCamToBlockX = "X";
	public const string MapMoveCamToBlockY = "Y";
	
	public const string MapEffectID = "Effect";
	public const string MapSound = "Sound";
	public const string MapMoveCamTime = "Time";
	public const string MapMoveAsync = "Async";
	
	public const string MapReplaceTiles = "ReplaceTiles";
	public const string MapReplaceTileType = "ReplaceTileType";
	public const string MapReplaceTileX = "X";
	public const string MapReplaceTileY = "Y";
	public const string MapReplaceTileLayer = "Layer";
	public const string MapReplaceTileID = "TileID";
	
	/// <summary>
	/// ship define
	/// </summary>
	public const int MAX_LAST_ONLINE_DAYS = 180;
	
	public const int SHIP_UPDATE_ITEM_ID = 10503003;
	
	public const int MAX_SHIP_LV = 10;
	
	//ship skill 
	public const int LEARN_SHIP_SKILL1_LV = 1;
	/// <summary>
	/// Has the same value as MAX_SHIP_LV; both are 10.
	/// </summary>
	public const int LEARN_SHIP_SKILL2_LV = 10;
	
	public const int LEARN_SHIP_BASE_SKILL1_LV = 5;
	public const int LEARN_SHIP_BASE_SKILL2_LV = 7;
	
	public const int NO_SHIP_ID = 0;
	
	public const int OPEN_SHIP_SYSTEM_STAGE_TAG_IDX = 1001;
	public const int OPEN_SHIP_SYSTEM_STAGE_TAG_NUM = 5;
	
	//normal battle
	public const int ResetCoinNum = 10;
	public const int ResetItemID = 10503001;
	
	//newbie battle
	public const int NewbieBattleStageID1 = 9101001;
	
	
	public const int GIFT_CARD_ID = 1013001;
	
	public const int FIRST_GIFT_ID = 10301007;
	public const int SECOND_GIFT_ID = 10302001;
	
	public const int NotInTrialRank = 999; //use for trial rank
	
	/// <summary>
	/// Computed as 12 × 3600 = 43,200 seconds, evaluated once as a constant expression.
	/// </summary>
	public const int ExploreQuestTime = 12 * 3600; //seconds
	
	public const string smallMonthCard = "month_small";
	public const string largeMonthCard = "month_large";
}
