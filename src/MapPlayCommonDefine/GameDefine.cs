/*
 * Defines table and runtime records for items, invites, keys, rewards, sales, mail, mercenaries
 * and NPC talks, plus several small game helpers. ItemEffectMgr decides whether a role can receive
 * an item's effect and maps negative effects to the items that remove them. MapBlock and
 * StaticDatas hold map-play state: MapBlock packs four exits into a bitmask, and StaticDatas
 * lazily builds a 9x9 grid of blocks shared through static members that Clear resets. LongPress
 * turns a held press into a callback, NpcEventCreator turns NPC event records into event objects,
 * and PlayAssetPlatte caches loaded prefabs, textures, sprites and effects by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MapPlayCommonDefine;

public class IllustrationsTabData
{
	public uint Point;
	public int ItemIdx;
	public uint Amount;
}

public class InviteTabData
{
	public int ID;
	public string Name;
	public byte Condition;
	public int Value;
	public int RewardItemID;
	public int RewardItemAmount;
}

public class ItemData
{
    public int ID = 0;
    public string Name;
    public byte Category = 0;
    public string Explain;
	public string IconSet;
    public string Icon;

    /// <summary>
    /// One shared NullItemData instance; code holding ItemData.Null can test IsNull instead of
    /// comparing with null.
    /// </summary>
    private static readonly ItemData nullItemData = new NullItemData();
    public virtual bool IsNull { get { return false; } }
    public static ItemData Null { get { return nullItemData; } }

    public int Price;

	//道具获得方式
	public int Resource;
	//获取予开启方式
	public int[] FragmentStageNo;
    public string ResourceText;
	public int Rare;
	/// <summary>
	/// Values for the Category field; 1 and 3 have no named constant here.
	/// </summary>
	public const byte CATEGORY_USE = 0, CATEGORY_BOX = 2, CATEGORY_FRAGMENT = 4, CATEGORY_MISC = 5, CATEGORY_ENEGY = 6, CATEGORY_ACTIVE_BALL = 7;
}

class NullItemData : ItemData
{
    public override bool IsNull { get { return true; } }
}

public class UpdatedItemData
{
	public int item;
	public int amount;
}

public class ItemEffectMgr
{
	private static ItemEffectMgr _instance;

	public ItemEffectMgr()
	{
	}

	/// <summary>
	/// Created on first read and reused afterwards; the public constructor does not stop other
	/// instances from being made.
	/// </summary>
	public static ItemEffectMgr Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = new ItemEffectMgr();
			}
			return _instance;
		}
	}

	//角色是否可以成为道具使用的目标
	public bool RoleCanBeItemTarget(RoleData roleData, ItemInfoTabData itemInfoTabData)
	{
		// A null role is never a target. Each conditional case below needs the role alive (HP > 0)
		// except revival, which needs HP <= 0; a failed condition breaks out and reaches the final
		// false. E.g. HP 50 of MaxHP 50 with an HP-rate item gives false, HP 30 gives true.
		if(roleData == null)
		{
			return false;
		}
		//针对不同道具功能进行判断
		switch((BattlePlayCommonDefine.eItemEffectType)itemInfoTabData.Function)
		{
		//恢复HP的道具
		case BattlePlayCommonDefine.eItemEffectType.IET_RECOVER_HP_RATE:
			//存活，且没有满血
			if(roleData.HP > 0 && roleData.HP < roleData.MaxHP)
			{
				return true;
			}
			break;

		//恢复MP的道具
		case BattlePlayCommonDefine.eItemEffectType.IET_RECOVER_MP_RATE:
			//存活，且没有满魔法
			if(roleData.HP > 0 && roleData.MP < roleData.MaxMP)
			{
				return true;
			}
			break;

		//复活的道具
		case BattlePlayCommonDefine.eItemEffectType.IET_REBORN:
			//角色已经死亡
			if(roleData.HP <= 0)
			{
				return true;
			}
			break;

		//消除异常状态的道具
		case BattlePlayCommonDefine.eItemEffectType.IET_REMOVE_POISON:
			//角色存活，且中了对应的不良状态
			if(roleData.HP > 0 && roleData.EffectExists(BattlePlayCommonDefine.eEffectType.ET_POISON) == true)
			{
				return true;
			}
			break;

		case BattlePlayCommonDefine.eItemEffectType.IET_REMOVE_PALSY:
			//角色存活，且中了对应的不良状态
			if(roleData.HP > 0 && roleData.EffectExists(BattlePlayCommonDefine.eEffectType.ET_PALSY) == true)
			{
				return true;
			}
			break;

		case BattlePlayCommonDefine.eItemEffectType.IET_REMOVE_SLEEP:
			//角色存活，且中了对应的不良状态
			if(roleData.HP > 0 && roleData.EffectExists(BattlePlayCommonDefine.eEffectType.ET_SLEEP) == true)
			{
				return true;
			}
			break;

		case BattlePlayCommonDefine.eItemEffectType.IET_REMOVE_CHAOS:
			//角色存活，且中了对应的不良状态
			if(roleData.HP > 0 && roleData.EffectExists(BattlePlayCommonDefine.eEffectType.ET_CHAOS) == true)
			{
				return true;
			}
			break;

		case BattlePlayCommonDefine.eItemEffectType.IET_REMOVE_SILENCE:
			//角色存活，且中了对应的不良状态
			if(roleData.HP > 0 && roleData.EffectExists(BattlePlayCommonDefine.eEffectType.ET_SILENCE) == true)
			{
				return true;
			}
			break;

		case BattlePlayCommonDefine.eItemEffectType.IET_REMOVE_SLOW_DOWN:
			//角色存活，且中了对应的不良状态
			if(roleData.HP > 0 && roleData.EffectExists(BattlePlayCommonDefine.eEffectType.ET_SLOW_DOWN) == true)
			{
				return true;
			}
			break;

		case BattlePlayCommonDefine.eItemEffectType.IET_REMOVE_WEAK:
			//角色存活，且中了对应的不良状态
			if(roleData.HP > 0 && roleData.EffectExists(BattlePlayCommonDefine.eEffectType.ET_WEAK) == true)
			{
				return true;
			}
			break;

		//获得金钱的道具
		case BattlePlayCommonDefine.eItemEffectType.IET_GET_MONEY:
			// Money, SP, add-role, contest-point and explore-point items never pick a role, so
			// these cases return false whatever the role's state.
			return false;

		//恢复SP值的道具
		case BattlePlayCommonDefine.eItemEffectType.IET_ADD_SP:
			return false;

		//增加角色的道具
		case BattlePlayCommonDefine.eItemEffectType.IET_ADD_ROLE:
			return false;

		//解除全部负面状态
		case BattlePlayCommonDefine.eItemEffectType.IET_REMOVE_ALL_NEGATIVE_STATUS:
			//角色存活，且中了一个以上的不良状态
			if(roleData.HP > 0 && roleData.HasBadStatus())
			{
				return true;
			}
			break;

		//增加竞技点
		case BattlePlayCommonDefine.eItemEffectType.IET_ADD_CONTEST_PT:
			return false;

		//增加探索点
		case BattlePlayCommonDefine.eItemEffectType.IET_ADD_EXPLORE_PT:
			return false;
		}

		// Reached by conditional cases whose test failed and by any effect type the switch does
		// not list.
		return false;
	}

	//解除指定异常状态的道具
	public BattlePlayCommonDefine.eItemEffectType GetNeedToRemoveBadEffectItemType(BattlePlayCommonDefine.eEffectType type)
	{
		// Covers the seven removable negative effects one to one; any other effect type returns
		// IET_NONE, which callers can test to see there is no removal item.
		switch(type)
		{
		case BattlePlayCommonDefine.eEffectType.ET_POISON:
		{
			return BattlePlayCommonDefine.eItemEffectType.IET_REMOVE_POISON;
		}
		case BattlePlayCommonDefine.eEffectType.ET_PALSY:
		{
			return BattlePlayCommonDefine.eItemEffectType.IET_REMOVE_PALSY;
		}
		case BattlePlayCommonDefine.eEffectType.ET_SLEEP:
		{
			return BattlePlayCommonDefine.eItemEffectType.IET_REMOVE_SLEEP;
		}
		case BattlePlayCommonDefine.eEffectType.ET_CHAOS:
		{
			return BattlePlayCommonDefine.eItemEffectType.IET_REMOVE_CHAOS;
		}
		case BattlePlayCommonDefine.eEffectType.ET_SILENCE:
		{
			return BattlePlayCommonDefine.eItemEffectType.IET_REMOVE_SILENCE;
		}
		case BattlePlayCommonDefine.eEffectType.ET_SLOW_DOWN:
		{
			return BattlePlayCommonDefine.eItemEffectType.IET_REMOVE_SLOW_DOWN;
		}
		case BattlePlayCommonDefine.eEffectType.ET_WEAK:
		{
			return BattlePlayCommonDefine.eItemEffectType.IET_REMOVE_WEAK;
		}
		}
		
		return BattlePlayCommonDefine.eItemEffectType.IET_NONE;
	}
}

public class SubItemData
{
    public ushort Level = 0;
    public byte RankValue = 0;
    public int Holder = 0;
}

public class ItemInfo
{
	public int ID = -1;
    public int Num;
    public int Serial = -1;

    public SubItemData SubData;
	//data
	public ItemData itemData{get{return DataStore.GetItemData(ID);}}
	/// <summary>
	/// This and itemData above query DataStore on every read with the current ID; nothing is
	/// cached, so changing ID changes what they return.
	/// </summary>
	public EquipmentData equipmentData{get{return DataStore.GetEquipmentData(ID);}}

    public string getIdString()
    {
        // Two 8-digit uppercase hex fields joined, e.g. ID 10 and Serial -1 give 0000000AFFFFFFFF,
        // since a negative int formats as its two's-complement bits.
        return string.Format("{0:X8}{1:X8}", ID, Serial);
    }

    public ItemInfo clone()
	{
		// MemberwiseClone is shallow: the clone shares the same SubData object, so changing its
		// fields affects both copies.
		ItemInfo ret = this.MemberwiseClone() as ItemInfo;
		return ret;
    }

	public class Sorter : IComparer<ItemInfo>
	{
		/// <summary>
		/// Orders by ID, then by Serial, e.g. (5,2) before (5,7) before (6,-1); both arguments must
		/// be non-null.
		/// </summary>
		public int Compare(ItemInfo lhs, ItemInfo rhs)
		{
			if (lhs.ID < rhs.ID) return -1;
			if (lhs.ID > rhs.ID) return 1;
			return lhs.Serial.CompareTo(rhs.Serial);
		}
	}
}

//道具资料
public class ItemInfoTabData
{
	public int ID;
	//道具使用时发生的效果
	public int Function;
	//使用效果，数值从左依次作用
	public float[] Values;
	//战斗前不可使用的标记
	public int BFAmount;
	//效果音
	public string Sound;
	//效果
	public string Effect;
}

//钥匙数据
public class KeyTabData
{
	public int Idx;
	public int Chest;
}

public class LabelGameStringBinding : StringBinding
{
    /// <summary>
    /// Rebuilt by reflection on each read; of GlobalString's public properties, only readable
    /// static ones of type string contribute their names.
    /// </summary>
    public override string[] stringNames
    {
        get
        {
			List<string> names = new List<string>();
			Type type = typeof(GlobalString);
			var properties = type.GetProperties(); 
			foreach (var p in properties)
			{
				if (!p.CanRead) continue;
				if (!p.GetGetMethod().IsStatic) continue;
				if (!p.PropertyType.Equals(typeof(string))) continue;
				names.Add(p.Name);
			}
			return names.ToArray();
        }
    }
	
	public override string getString(string name) 
	{
		// Looks the text up by the same property name the list above exposes.
		return GlobalString.getString(name);
	}
}

public class LevelRewardTabData
{
	public int Level;
	public ItemGroup[] Item;
}

public class LimitedSaleSubData
{
	public string Name; // サブ名
	public int Num; // 絵記号等からリターンされる通しNo
	public ItemGroup[] SaleItem; // 販売商品と個数
	public int CoinType; // 割引価格獲得に使用するコイン
	public int Price; // 販売価格
	public int Quota; // 割引価格（販売価格の倍数）
	public byte Reset; // 繰り返しリセット（1：する、0：しない）
}

public class LimitedSaleInfo
{
	public int times; // 購入回数
	public long updateTime; // 最終更新日（EXC_TIMEフォーマット）
}

// UIボタンの長押し検知
public class LongPress : MonoBehaviour
{
	/// <summary>
	/// Seconds a press must be held before the actions fire.
	/// </summary>
	private const float MAX_TIME = 1.5f;
	
	public int Index = -1;
	/// <summary>
	/// Either or both actions may be set; each is invoked only if non-null.
	/// </summary>
	public Action Action;
	public Action<int> IntAction;
	
	private bool mIsSelect;
	private float mCurTime;
	void ClearSetting()
	{
		mIsSelect = false;
		mCurTime = 0f;
	}
	
	/// <summary>
	/// Only counts while pressed. Time accumulates per frame and the check runs before the add, so
	/// firing happens on the first frame after the total reaches 1.5 s, about 90 frames at 60 fps.
	/// After firing, ClearSetting disarms it, so one hold fires once until a new press.
	/// </summary>
	void Update()
	{
		if(!mIsSelect) return;
		
		if(mCurTime >= MAX_TIME)
		{
			if(Action != null) Action();
			// IntAction receives Index, which stays -1 unless set.
			if(IntAction != null) IntAction(Index);
			ClearSetting();
		}
		else
		{
			mCurTime += Time.deltaTime;
		}
	}
	
	/// <summary>
	/// Pressing arms the timer; releasing before the threshold resets it so nothing fires.
	/// </summary>
	void OnPress(bool pressed)
	{
		if (pressed) 
		{
			mIsSelect = true;
		}
		else
		{
			ClearSetting();
		}
	}
}

public class MailInfo
{
	public string _id;
	public string Title;
	public long SendTime;
	public int Content;
	public int Num;
	public eMailType Kind;
	public DateTime Expire;
	public string Desc;
}

public class MapBlock : MonoBehaviour
{
    public int row;
    public int col;
    public string transMap;
    public string eventData;
    public Vector2 trasnToBlock;
    public TransportType transport;

    /// <summary>
    /// Exit flags packed as bits: up 1, right 2, down 4, left 8. Setting 5 opens up and down only;
    /// getting rebuilds the number from the four bools, so up and right read back as 3.
    /// </summary>
    public int exitData
    {
        get { return GetExit(); }
        set
        {
            up = IsChecked(value, 1);
            down = IsChecked(value, 4);
            left = IsChecked(value, 8);
            right = IsChecked(value, 2);
        }
    }

    private bool IsChecked(int value, int dir)
    {
        // True only when every bit of dir is set in value.
        return (value & dir) == dir;
    }

    private int GetExit()
    {
        int exit = 0;
        // Plain assignment works here because exit is still 0.
        if (up) exit = 1;
        if (down) exit += 4;
        if (left) exit += 8;
        if (right) exit += 2;
        return exit;
    }

    public bool up;
    public bool down;
    public bool left;
    public bool right;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}

namespace MapPlayCommonDefine
{
    public class EnemyData
    {
        public EnemyDataFromServer dataFromServer;
        public bool isBoss = false;
        public Vector2 block;
        public int index;
        public int lineMode = 2;
    }

    public class MapBlockData
    {
        public int iExits;
        public bool IsOpen;
        public TransportType TransType;
        public string TransMap;
        public string TransEventData;
        public Vector2 transBlock;

        public int StoryIndex;
        public int TriggerEventID;
        public IList<EnemyData> enemys;
        public IList<EnemyData> boss;
        public IList<EnemyData> eliteEnemys;
        public IList<StoryTrigger> storys;
    }

    public class MapData
    {
        public UInt32 uiRowNum;
        public UInt32 uiColNum;
        public UInt32 uiStartRow;
        public UInt32 uiStartCol;
        public MapBlockData[,] oMapBlocks;
    }

    /// <summary>
    /// Map-play state lives in static fields; only the grid is held by a private, lazily created
    /// instance, which Clear discards.
    /// </summary>
    public class StaticDatas
    {
        public static IDictionary<int, NpcEventData> npcEventDatas;
        public static IDictionary<int, NpcEventData> triggerEventDatas;
        private MapData mapData = null;
        public static IList<TreasureSpawn> treasureSpawns;
        public static string SceneName;
        public static Vector2 playerPosition = Vector2.zero;
        public static MapPlayState playState = MapPlayState.None;
        public static bool smallMapZoomIn = true;
		public static IList<RollingBlock> rollingBlocks = new List<RollingBlock>();
		public static IList<Vector2> marshs = new List<Vector2>();
        public static QuestStageData questStageData = new QuestStageData();
        public static bool isPlay = false;
        public static List<MercenaryData> mercenaryDatas = new List<MercenaryData>();

        public static bool playStory = true;

        #region oMapData
        /// <summary>
        /// The first read builds the instance, whose constructor also replaces npcEventDatas,
        /// triggerEventDatas and treasureSpawns with new empty collections; those fields are null
        /// until then.
        /// </summary>
        public static MapData oMapData { get { return Instance.mapData; } }

        #endregion


        /// <summary>
        /// Builds a 9x9 grid starting at row 0, col 0, with every block's four lists created empty
        /// so later loops need no null checks.
        /// </summary>
        private StaticDatas()
        {
            mapData = new MapData()
            {
				uiRowNum = 9,
				uiColNum = 9,
				uiStartRow = 0,
				uiStartCol = 0
            };

            mapData.oMapBlocks = new MapBlockData[
				mapData.uiRowNum,
				mapData.uiColNum];

            for (int i = 0; i < mapData.uiRowNum; i++)
            {
                for (int j = 0; j < mapData.uiColNum; j++)
                {
                    mapData.oMapBlocks[i, j] = new MapBlockData();
                    mapData.oMapBlocks[i, j].enemys = new List<EnemyData>();
                    mapData.oMapBlocks[i, j].boss = new List<EnemyData>();
                    mapData.oMapBlocks[i, j].eliteEnemys = new List<EnemyData>();
                    mapData.oMapBlocks[i, j].storys = new List<StoryTrigger>();
                }
            }

            npcEventDatas = new Dictionary<int, NpcEventData>();
            triggerEventDatas = new Dictionary<int, NpcEventData>();
            treasureSpawns = new List<TreasureSpawn>();
        }

        /// <summary>
        /// Empties the event, rolling-block and marsh collections, resets play state and each
        /// block's exits, transport data and enemy lists, then drops the instance.
        /// </summary>
        public static void Clear()
        {
            if (npcEventDatas != null)
            {
                npcEventDatas.Clear();
            }

            if (rollingBlocks != null)
            {
                rollingBlocks.Clear();
            }

			if (marshs != null)
			{
				marshs.Clear();
			}

            playState = MapPlayState.None;

            // Reading oMapData here builds the instance if none exists, so the loop always has
            // blocks to reset.
            for (int i = 0; i < oMapData.uiRowNum; i++)
            {
                for (int j = 0; j < oMapData.uiColNum; j++)
                {
                    oMapData.oMapBlocks[i, j].iExits = 0;
                    oMapData.oMapBlocks[i, j].IsOpen = false;
                    oMapData.oMapBlocks[i, j].TransEventData = string.Empty;
                    oMapData.oMapBlocks[i, j].TransMap = string.Empty;
                    oMapData.oMapBlocks[i, j].transBlock = Vector2.zero;
                    oMapData.oMapBlocks[i, j].TriggerEventID = 0;
                    for (int k = 0; k < oMapData.oMapBlocks[i, j].enemys.Count; k++)
                    {
                        oMapData.oMapBlocks[i, j].enemys[k] = null;
                    }
                    oMapData.oMapBlocks[i, j].enemys.Clear();

                    for (int k = 0; k < oMapData.oMapBlocks[i, j].boss.Count; k++)
                    {
                        oMapData.oMapBlocks[i, j].boss[k] = null;
                    }
                    oMapData.oMapBlocks[i, j].boss.Clear();

                    for (int k = 0; k < oMapData.oMapBlocks[i, j].eliteEnemys.Count; k++)
                    {
                        oMapData.oMapBlocks[i, j].eliteEnemys[k] = null;
                    }
                    oMapData.oMapBlocks[i, j].eliteEnemys.Clear();
                }
            }
            // treasureSpawns is non-null here because the oMapData reads above ran the constructor
            // if needed.
            treasureSpawns.Clear();
			// With the instance gone, the next oMapData read builds a new grid and replaces the
			// event dictionaries and treasure list.
			instance = null;
        }

        private static StaticDatas instance = null;
        private static StaticDatas Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new StaticDatas();
                }

                return instance;
            }
        }
    }
}

public class MapPlayDataManager
{
    /// <summary>
    /// Keeps the previous questStageData when DataStore has no entry for stageID.
    /// </summary>
    public static void StartMapPlay(int stageID)
    {
        QuestStageData stageData = DataStore.GetQuestStageData(stageID);

        if (stageData != null)
        {
            MapPlayCommonDefine.StaticDatas.questStageData = stageData;
        }
    }

}

public class Marsh : MonoBehaviour
{
	// Use this for initialization
	void Start () {
	
	}

    /// <summary>
    /// Searches the entering collider's object and its parents for MapPlayPlayer; colliders without
    /// one are ignored.
    /// </summary>
    void OnTriggerEnter(Collider other) {
        var player = other.gameObject.GetComponentInParent<MapPlayPlayer>();
        if (player)
            player.OnTriggerEvent(this);
    }
}

public class MercenaryData
{
	public enum eMercenaryKind
	{
		MK_FRIEND, // フレンド
		MK_ADVENTURER, // プレイヤー
		
		MK_MAX,
	};

	public string accountID;		// アカウントID
	public string playerName;      // プレイヤーの表示名
	public long lastOnLineTimeSec;	// 最終ログイン日時（秒指定）
	private DateTime m_lastOnlineTime = DateTime.MinValue;
	/// <summary>
	/// Converted from lastOnLineTimeSec on first read and cached, with DateTime.MinValue marking
	/// not yet converted; later changes to lastOnLineTimeSec are not seen after that read, and a
	/// set value overrides it.
	/// </summary>
	public DateTime lastOnlineTime	// 最終ログイン日時
	{
		get {
			if (m_lastOnlineTime == DateTime.MinValue) {
				m_lastOnlineTime = Util.longToDateTime (lastOnLineTimeSec);
			}
			return m_lastOnlineTime;
		}
		set {
			m_lastOnlineTime = value;
		}
	}
	public CardInfo leaderInfo;
	public eMercenaryKind kind = eMercenaryKind.MK_FRIEND;
}

public class NpcEventCreator
{
    /// <summary>
    /// Picks the event class from EventKind; kinds without a case return null, so callers must
    /// check.
    /// </summary>
    public static INpcEventType Create(NpcEvent npcEvent)
    {
        switch (npcEvent.EventKind)
        { 
            case NpcEventKind.Talk:
                return new NpcTalkEvent(npcEvent);
            case NpcEventKind.ExitTrigger:
                return new ExitTriggerEvent(npcEvent);
            case NpcEventKind.GetItem:
                return new GetItemEvent(npcEvent);
            case NpcEventKind.Battle:
                return new BattleEvent(npcEvent);
            case NpcEventKind.MoveCamera:
                return new MoveCameraEvent(npcEvent);
            case NpcEventKind.ReplaceTile:
                return new ReplaceTileEvent(npcEvent);
		    case NpcEventKind.Guide:
                return new GuideEvent(npcEvent);
            default:
                break;
        }
        return null;
    }
}

public class NpcEventData
{
    public bool repeat = false;
    public int EventIndex = -1;

    /// <summary>
    /// Both lists start empty rather than null.
    /// </summary>
    public IList<INpcEventType> npcEvents = new List<INpcEventType>();
    public IList<NpcEvent> EventDatas = new List<NpcEvent>();

    public int X;
    public int Y;
}

//NPC对谈数据
public class NpcTalkData
{
	public int ID;
	public string TalkData;
}

//拠点対談データ
public class HomeNPCTalkData
{
	public int ID;
	public int[] NPCTalkIds;
}

/// <summary>
/// Caches loaded role prefabs, role textures, cutin sprites and effects in one dictionary per kind,
/// keyed by name. Each load method checks its cache first: on a hit it registers the object with
/// AssetManager under its path and calls back at once; on a miss it loads through AssetLoader and,
/// when addIntoPlatte is true, stores the result before calling back.
/// </summary>
public class PlayAssetPlatte
{
	Dictionary<string, GameObject> rolePrefabs = new Dictionary<string, GameObject>();

	public void loadRolePrefab(string name, bool addIntoPlatte, System.Action<GameObject> callback)
	{
		GameObject p = getRolePrefab(name);
		if (null == p)
		{
			AssetLoader.loadCharacter(name, true, delegate(GameObject obj)
			{
				if (addIntoPlatte)
					this.add<string, GameObject>(rolePrefabs, name, obj);
				// With addIntoPlatte false the object goes only to the callback, and the next call
				// loads it again.
				Util.trigger<GameObject>(callback, obj);
			});
		}
		else
		{
			string path = AssetLoader.getCharacterPath(name);
			Singleton<AssetManager>.instance.addAsset(path, p, false);
			Util.trigger<GameObject>(callback, p);
		}
	}

	public GameObject getRolePrefab(string name)
	{
		return this.get<string, GameObject>(rolePrefabs, name);
	}

	Dictionary<string, Texture2D> roleTextures = new Dictionary<string, Texture2D>();

	public void loadRoleTexture(string roleName, string textureName, bool addIntoPlatte, System.Action<Texture2D> callback)
	{
		// Textures are cached by textureName alone, so the same name under two roles maps to one
		// entry.
		Texture2D t = getRoleTexture(textureName);
		if (null == t)
		{
			AssetLoader.loadCharacterTexture(roleName, textureName, delegate(Texture2D tex)
			{
				if (addIntoPlatte)
					this.add<string, Texture2D>(roleTextures, textureName, tex);
				Util.trigger<Texture2D>(callback, tex);
			});
		}
		else
		{
			string path = AssetLoader.getCharacterTexturePath(roleName, textureName);
			Singleton<AssetManager>.instance.addAsset(path, t, false);
			Util.trigger<Texture2D>(callback, t);
		}
	}

	public Texture2D getRoleTexture(string name)
	{
		return this.get<string, Texture2D>(roleTextures, name);
	}
	
	Dictionary<string, Sprite> roleCutins = new Dictionary<string, Sprite>();

	public void loadRoleCutin(string name, bool addIntoPlatte, System.Action<Sprite> callback)
	{
		Sprite s = getRoleCutin(name);
		if (null == s)
		{
			AssetLoader.loadCutinSprite(name, delegate(Sprite sp)
			{
				if (addIntoPlatte)
					this.add<string, Sprite>(roleCutins, name, sp);
				Util.trigger<Sprite>(callback, sp);
			});
		}
		else
		{
			// The cutin hit path registers under the card texture path.
			string path = AssetLoader.getCardTexturePath(name);
			Singleton<AssetManager>.instance.addAsset(path, s, false);
			Util.trigger<Sprite>(callback, s);
		}
	}

	public Sprite getRoleCutin(string name)
	{
		return this.get<string, Sprite>(roleCutins, name);
	}

	Dictionary<string, GameObject> effects = new Dictionary<string, GameObject>();

	public void loadEffect(string name, bool addIntoPlatte, System.Action<GameObject> callback)
	{
		GameObject o = getEffect(name);
		if (null == o)
		{
			AssetLoader.loadEffect(name, delegate(GameObject obj)
			{
				if (addIntoPlatte)
					this.add<string, GameObject>(effects, name, obj);
				Util.trigger<GameObject>(callback, obj);
			});
		}
		else
		{
			string path = AssetLoader.getEffectPath(name);
			Singleton<AssetManager>.instance.addAsset(path, o, false);
			Util.trigger<GameObject>(callback, o);
		}
	}

	public GameObject getEffect(string name)
	{
		return this.get<string, GameObject>(effects, name);
	}

	void add<K, V>(Dictionary<K, V> table, K key, V obj) where V : UnityEngine.Object
	{
		// Indexer assignment overwrites the entry for an existing key instead of throwing.
		table[key] = obj;
	}
	
	V get<K, V>(Dictionary<K, V> table, K key) where V : UnityEngine.Object
	{
		V obj;
		// A missing key yields null rather than an exception, which the load methods treat as a
		// cache miss.
		if (table.TryGetValue(key, out obj))
			return obj;
		return null;
	}
}
