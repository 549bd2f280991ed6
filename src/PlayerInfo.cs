/*
 * Holds the client-side state of one player account and derives many values from it on each read,
 * not on update. Stamina, exploration points, countdowns and daily counters compare stored
 * timestamps with DataStore.serverTime and the level table, so their values change as server time
 * advances without any update call. Items and cards live in dictionaries keyed by serial. AddItem
 * packs items into stacks of up to 255 and gives new stacks the lowest free serial, while a new
 * card gets a serial one above the highest in use. The Get*Info lookups hand out clones, so
 * changes must be written back through ModifyCardInfo or made on objects from the GetReal*
 * methods. Rewards enter through AddReward, which routes each item by category to chests,
 * equipment or plain stacks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Bonus stats for the infinite battle that count only on the server date of updateTime;
/// PlayerInfo.InfiniteBattleBuffEffect zeroes them when they are read on a later date.
/// </summary>
public class TrialBuffEffect
{
    public int HP;
    public int INT;
    public int AGI;
    public float STR;
    /// <summary>
    /// Compared by calendar date through Util.longToDateTime. The stale reset clears the stats but
    /// not this time, so the object stays stale until its owner sets a new updateTime.
    /// </summary>
    public long updateTime;
}

public class PlayerInfo
{
    public event System.Action onChanged;

    /// <summary>
    /// Raises onChanged for any subscribers; with none attached the null check makes this a no-op.
    /// </summary>
    public void notifyChanged()
    {
        if (onChanged != null)
            onChanged();
    }

    //Stamina
    public long APRefillTime;
    /// <summary>
    /// Added on top of the time-based stamina in SP, so SP can exceed MaxSP.
    /// </summary>
    public uint BonusAP;
    public string accountID
    {
        get;
        private set;
    }

    public string Name
    {
        get;
        private set;
    }

    public byte Gender
    {
        get;
        private set;
    }

    public uint Level
    {
        get;
        private set;
    }

    public uint Exp
    {
        get;
        private set;
    }

    public uint SP
    {
        get
        {
            // Stamina is derived, not stored. It starts from MaxSP, loses one point for each whole
            // recoverTime still left until APRefillTime, and loses one more for a partial
            // interval. Example: MaxSP 100, recoverTime 300 and apRefillSeconds 700 give 100 - 2 =
            // 98, the remainder of 100 takes it to 97, and then BonusAP is added. Once the refill
            // time has passed, apRefillSeconds is 0 and SP is MaxSP + BonusAP.
            int currentMaxAP = (int)MaxSP;
            long recoverTime = DataStore.serverConfig.ApRecoverTime;
            long tempSeconds = apRefillSeconds;
            if (tempSeconds > 0)
            {
                currentMaxAP -= (int)(apRefillSeconds / recoverTime);

                // A partly elapsed interval has not yet restored its point, so it counts as
                // missing; the clamp to 0 applies only in this branch.
                if (tempSeconds % recoverTime != 0)
                {
                    currentMaxAP--;
                    if (currentMaxAP < 0)
                        currentMaxAP = 0;
                }
            }

            return (uint)currentMaxAP + BonusAP;
        }
    }

    public uint MaxSP
    {
        get
        {
            // The cap comes from the level table row for the current Level; a level with no row
            // gives 0.
            PlayerBaseData data = DataStore.GetPlayerBaseData(Level);
            return data != null ? data.StaminaMax : 0;
        }
    }

    public long apRefillSeconds
    {
        get
        {
            // Remaining time until the stamina pool is full again. It is never negative: a refill
            // time that has already passed reads as 0.
            long time = APRefillTime - DataStore.serverTime;
            if (time > 0) return time;
            return 0;
        }
    }

    public long equipUpdateTime;
    public int EquipUpdateSeconds
    {
        get
        {
            // Same countdown pattern as apRefillSeconds but narrowed to int; it reads 0 once
            // equipUpdateTime is reached.
            int seconds = (int)(equipUpdateTime - DataStore.serverTime);
            if (seconds > 0)
                return seconds;
            return 0;
        }
    }

    public long tavernUpdateTime;
    public int TavernUpdateSeconds
    {
        get
        {
            // Countdown to tavernUpdateTime, clamped at 0 like EquipUpdateSeconds.
            int seconds = (int)(tavernUpdateTime - DataStore.serverTime);
            if (seconds > 0)
                return seconds;
            return 0;
        }
    }

    //探索AP
    public long EPRefillTime{get;set;}
    public int ExploreChargeCount;
    public uint BonusEP;

    public long epRefillSeconds
    {
        get
        {
            // Countdown to EPRefillTime; it feeds ExploreAP the way apRefillSeconds feeds SP.
            long time = EPRefillTime - DataStore.serverTime;
            if (time > 0) return time;
            return 0;
        }
    }

    public uint MaxEP
    {
        get
        {
            PlayerBaseData data = DataStore.GetPlayerBaseData(Level);
            return data != null ? data.EpMax : 0;
        }
    }

    public int ExploreAP
    {
        get
        {
            // Same arithmetic as SP, using ExploreApRecoverTime and BonusEP, but the result stays
            // an int. Example: MaxEP 10, recoverTime 600 and epRefillSeconds 1500 give 10 - 2 - 1
            // = 7, then BonusEP is added.
            int currentMaxAP = (int)MaxEP;
            long recoverTime = DataStore.serverConfig.ExploreApRecoverTime;
            long tempSeconds = epRefillSeconds;
            if (tempSeconds > 0)
            {
                currentMaxAP -= (int)(tempSeconds / recoverTime);

                if (tempSeconds % recoverTime != 0)
                {
                    currentMaxAP--;
                    if (currentMaxAP < 0)
                        currentMaxAP = 0;
                }
            }

            currentMaxAP += (int)BonusEP;

            return currentMaxAP;
        }
    }

    public bool CheckExploreStageOpen(long StageTime)
    {
        // A stage stays open until 43200 serverTime units after StageTime, and the bound is
        // inclusive; that is twelve hours when those units are seconds.
        if (DataStore.serverTime <= StageTime + 60 * 60 * 12)
            return true;

        return false;
    }

    /// <summary>
    /// Both start as fresh instances, so they are not null unless replaced.
    /// </summary>
    public ExploreStage Explore = new ExploreStage();
    public RecoverTimeInfo RecoverTimes = new RecoverTimeInfo();

    //竞技场挑战
    public int pvpRemainTimes;
    public long PVPRemainTimeUpdateTime;

    public int PVPRemainTimes
    {
        get
        {
            // Reads the update time from DataStore.player rather than from this instance. When the
            // last update fell on an earlier server date, constant table entry 30 is returned
            // instead of the stored count. The setter does not touch PVPRemainTimeUpdateTime, so
            // callers must set both for a new count to read back.
            if (Util.longToDateTime(DataStore.serverTime).Date != Util.longToDateTime(DataStore.player.PVPRemainTimeUpdateTime).Date)
                return DataStore.GetConstantTabData(30);

            return pvpRemainTimes;
        }
        set
        {
            pvpRemainTimes = value;
        }
    }

    public List<int> GotRankQualifications = new List<int>();
    public List<int> GotRankPresents = new List<int>();
    public Dictionary<int, long> PVPGotDailyPresents = new Dictionary<int, long>();

    //无限战场
    private int score;
    public long scoreUpdateTime;
    public int Score
    {
        get
        {
            // Daily score: a read on any server date other than that of scoreUpdateTime yields 0
            // without clearing the field. Setting Score does not move scoreUpdateTime.
            if (Util.longToDateTime(scoreUpdateTime).Date != Util.longToDateTime(DataStore.serverTime).Date)
                return 0;
            return score;
        }
        set
        {
            score = value;
        }
    }

    public int Prestige;

    public int GotLastFinalRankPresentTime;
    public int LastFinalRank;
    public long LastFinalRankUpdateTime;

    public PvpPlayerRank selfdataTmp = null;

    private int crystal;

    public int Crystal
    {
        get
        {
            // Same daily rule as Score, keyed on CrystalUpdateTime.
            if (Util.longToDateTime(CrystalUpdateTime).Date != Util.longToDateTime(DataStore.serverTime).Date)
                return 0;
            return crystal;
        }
        set
        {
            crystal = value;
        }
    }

    public long CrystalUpdateTime;


    private TrialBuffEffect trialBuffEffect = new TrialBuffEffect();
    public TrialBuffEffect InfiniteBattleBuffEffect
    {
        get
        {
            // On the same server date the stored effect is returned as it is. On any other date
            // its four stats are zeroed in place and the same object is returned, so a reference a
            // caller kept also sees the reset. updateTime is left unchanged.
            if (Util.longToDateTime(trialBuffEffect.updateTime).Date == Util.longToDateTime(DataStore.serverTime).Date)
                return trialBuffEffect;

            trialBuffEffect.HP = 0;
            trialBuffEffect.INT = 0;
            trialBuffEffect.AGI = 0;
            trialBuffEffect.STR = 0;
            return trialBuffEffect;
        }
        set
        {
            trialBuffEffect = value;
        }
    }

    public int PvpChargeCount;
    public int EnergyChargeCount;

    private int infiniteBattleTopFloor;
    public long InfiniteBattleTopFloorUpdateTime;

    public int InfiniteBattleTopFloor
    {
        get
        {
            // The top floor counts only on the date of InfiniteBattleTopFloorUpdateTime; on other
            // days it reads as 0, and the setter does not move that time.
            if (Util.longToDateTime(InfiniteBattleTopFloorUpdateTime).Date == Util.longToDateTime(DataStore.serverTime).Date)
                return infiniteBattleTopFloor;
            return 0;
        }
        set
        {
            infiniteBattleTopFloor = value;
        }
    }
    public UpdatedItemData InfiniteBattleExtraReward = new UpdatedItemData();
    /// <summary>
    /// Three slots, each null until assigned.
    /// </summary>
    public UpdatedItemData[] InfiniteBattleRewards = new UpdatedItemData[3];

    private int infiniteBattleRemainContines;
    public long InfiniteBattleRemainContinesUpdateTime;
    public int InfiniteBattleRemainContines
    {
        get
        {
            // On a new server date the remaining count falls back to constant table entry 36
            // rather than 0.
            if (Util.longToDateTime(InfiniteBattleRemainContinesUpdateTime).Date == Util.longToDateTime(DataStore.serverTime).Date)
                return infiniteBattleRemainContines;


            return DataStore.GetConstantTabData(36); ;
        }
        set
        {
            infiniteBattleRemainContines = value;
        }
    }

    public event DelegateDefine.DelegateIntReturnVoid onShipChanged;

    /// <summary>
    /// Holds -1 until first assigned. GetCurrentShip treats 0 as the default ship, which has no
    /// ShipInfo.
    /// </summary>
    private int m_CurrentShipID = -1;
    /// <summary>
    /// 当前船的唯一编号，0是默认船
    /// 临时算法，所有卡片改变都重新计算api信赖
    /// </summary>
    public int ActiveShip
    {
        get { return m_CurrentShipID; }
        set
        {
            // Changing the ship changes the stats of every team card. Each occupied slot's card is
            // cloned, its ship and total values are recomputed, and the clone is written back over
            // the stored card. Empty slots (0) give null from GetCardInfo and are skipped.
            // onShipChanged fires only after all cards are updated, so handlers read the new
            // values.
            m_CurrentShipID = value;
            for (int i = 0; i < Team.Length; i++)
            {
                CardInfo info = this.GetCardInfo(Team[i]);
                if (info != null)
                {
                    info.ResetShipValues();
                    info.ResetTotalValues();
                    ModifyCardInfo(info.Serial, info);
                }
            }
            if (onShipChanged != null)
                onShipChanged(m_CurrentShipID);
        }
    }
    /// <summary>
    /// Inventory keyed by item serial, one entry per stack; AddItem decides how stacks fill.
    /// </summary>
    private Dictionary<int, ItemInfo> mItems = new Dictionary<int, ItemInfo>();
    public Dictionary<int, ItemInfo> Items
    {
        get { return mItems; }
        set { mItems = value; }
    }

    /// <summary>
    /// Player Charge 购买钻石商品的购买次数记录
    /// </summary>
    public Dictionary<int, int> PurchaseProducts = new Dictionary<int, int>();

    /// <summary>
    /// VIP 当前总充值额
    /// </summary>
    public int TotalCharge{get;set;}

    /// <summary>
    /// 当前VIP等级
    /// </summary>
    public int VIPLv
    {
        get
        {
            // Recomputed from TotalCharge on every read, so it follows any change to TotalCharge
            // at once.
            return DataStore.GetVIPLv(TotalCharge);
        }
    }

    /// <summary>
    /// 获取某个商品购买的次数
    /// </summary>
    /// <param name="shopInfo"></param>
    /// <returns></returns>
    public int GetPuchaseProductNum(int shopInfo)
    {
        // Number of purchases recorded for a product id; an id never bought reads as 0.
        if (PurchaseProducts.ContainsKey(shopInfo))
            return PurchaseProducts[shopInfo];
        else
            return 0;
    }

    /// <summary>
    /// 检测该物品是否可以购买
    /// </summary>
    /// <param name="idx"></param>
    /// <param name="limitPurchaseAmount"></param>
    /// <returns></returns>
    public bool CheckPurchaseProducts(int idx ,int limitPurchaseAmount )
    {
        //如果缺省值为0的话，返回真
        if (limitPurchaseAmount == 0 )
            return true;

        //还没购买过
        if (!PurchaseProducts.ContainsKey(idx))
            return true;

        //还没达到上限
        if (PurchaseProducts[idx] < limitPurchaseAmount)
            return true;
        
        //已经达到购买上限
        return false;
    }

    //已通关的最大主线章节
    private int clearMainStageID;

    /// <summary>
    /// Plain wrapper over clearMainStageID with no checks.
    /// </summary>
    public int ClearMainStageID
    {
        get
        {
            return clearMainStageID;
        }
        set
        {
            clearMainStageID = value;
        }
    }

    public int LastClearTagNum;
    public int LastClearTagIdx;

    public uint DrawTimes;
    public bool FirstDrawCard;

    //渔币
    public uint GameCoin;

    //金币
    public uint StoreCoin;

    //海盗币
    public uint PirateCoin;

    //小月卡信息
    public MonthCardData SmallMonthCardInfo { get; set; }

    //巨大月卡信息
    public MonthCardData HugeMonthCardInfo { get; set; }

    //是否有小月卡
    public bool hasSmallMonthCard
    {
        get
        {
            if (SmallMonthCardInfo == null)
                return false;

            // Expiry is inclusive: the card still counts when expireTime equals the current server
            // time. A null info means no card.
            return SmallMonthCardInfo.expireTime >= DataStore.serverTime;
        }
    }

    //是否有巨大月卡
    public bool hasHugeMonthCard
    {
        get
        {
            if (HugeMonthCardInfo == null)
                return false;

            return HugeMonthCardInfo.expireTime >= DataStore.serverTime;
        }
    }


    //限时活动数据
    //获得限时活动每日充值额度
    public int ActivityDailyChargeNum { get; set; }

    //获得活动额度刷新时间
    public int ActivityDailyChargeLastUpdateTime { get; set; }

    // 累计登录天数信息
    private Dictionary<int, int> mAccumulationDays = new Dictionary<int, int>();
    /// <summary>
    /// The getters of these activity tables hand out the live dictionaries, so edits through them
    /// change this player directly, and each setter replaces a whole table.
    /// </summary>
    public Dictionary<int, int> AccumulationDays
    {
        get { return mAccumulationDays; }
        set { mAccumulationDays = value; }
    }

    // 累计登录天数领奖信息
    private Dictionary<int, List<int>> mAccumulationDaysReward = new Dictionary<int, List<int>>();
    public Dictionary<int, List<int>> AccumulationDaysReward
    {
        get { return mAccumulationDaysReward; }
        set { mAccumulationDaysReward = value; }
    }

    //限时购简易信息
    private Dictionary<int, Dictionary<int, LimitedSaleInfo>> mLimitedSaleNum = new Dictionary<int, Dictionary<int, LimitedSaleInfo>>();
    public Dictionary<int, Dictionary<int, LimitedSaleInfo>> LimitedSaleExchangeNum
    {
        get { return mLimitedSaleNum; }
        set { mLimitedSaleNum = value; }
    }

    // 累计充值数额信息
    private Dictionary<int, int> mAccumulationChargeNum = new Dictionary<int, int>();
    public Dictionary<int, int> AccumulationChargeNum
    {
        get { return mAccumulationChargeNum; }
        set { mAccumulationChargeNum = value; }
    }

    // 累计充值领取信息
    private Dictionary<int, List<int>> mAccumulationChargeReward = new Dictionary<int, List<int>>();
    public Dictionary<int, List<int>> AccumulationChargeReward
    {
        get { return mAccumulationChargeReward; }
        set { mAccumulationChargeReward = value; }
    }

    //获取含权充值数额信息
    private Dictionary<int, Dictionary<int, ChargeAmountInfo>> mChargeAmount = new Dictionary<int, Dictionary<int, ChargeAmountInfo>>();
    /// <summary>
    /// Two-level map whose inner values are ChargeAmountInfo records; the setter replaces it as a
    /// whole.
    /// </summary>
    public Dictionary<int, Dictionary<int, ChargeAmountInfo>> ChargeAmount
    {
        get { return mChargeAmount; }
        set { mChargeAmount = value; }
    }

    // 累计资源消耗数额信息
    public Dictionary<int, int> mAccumulationConsumeNum = new Dictionary<int, int>();
    public Dictionary<int, int> AccumulationConsumeNum
    {
        get { return mAccumulationConsumeNum; }
        set { mAccumulationConsumeNum = value; }
    }

    // 累计资源消耗领取信息
    private Dictionary<int, List<int>> mAccumulationConsumeReward = new Dictionary<int, List<int>>();
    public Dictionary<int, List<int>> AccumulationConsumeReward
    {
        get { return mAccumulationConsumeReward; }
        set { mAccumulationConsumeReward = value; }
    }

    // 累计登录天数信息
    private Dictionary<int, int> mAccumulationLoginNum = new Dictionary<int, int>();
    public Dictionary<int, int> AccumulationLoginNum
    {
        get { return mAccumulationLoginNum; }
        set { mAccumulationLoginNum = value; }
    }

    // 累计登录天数领奖信息
    private Dictionary<int, List<int>> mAccumulationLoginReward = new Dictionary<int, List<int>>();
    public Dictionary<int, List<int>> AccumulationLoginReward
    {
        get { return mAccumulationLoginReward; }
        set { mAccumulationLoginReward = value; }
    }

    //=============================
    private int _newbie;  //新手教程步骤
    public int newbie
    {
        get { return _newbie; }
        set { _newbie = value; }
    }
    public List<int> ignoreNewbieSteps = new List<int>();
    /// <summary>
    /// 是否进了新手第一场战斗
    /// </summary>    
    public bool HadNewbieFirstBattle{get;set;}

    /// <summary>
    /// 是否第一次充值
    /// </summary>
    public bool HadFirstCharge{get{return TotalCharge>0;}}
    //=============================

    /// <summary>
    /// 船信息
    /// </summary>
    private Dictionary<int, ShipInfo> m_Ships = new Dictionary<int, ShipInfo>();
    /// <summary>
    /// 船信息
    /// </summary>
    public Dictionary<int, ShipInfo> Ships
    {
        get { return m_Ships; }
        set { m_Ships = value; }
    }
    /// <summary>
    /// 通过船ID获得船信息
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public ShipInfo GetShip(int id)
    {
        ShipInfo info;
        // Unknown ids give null instead of throwing.
        if (m_Ships.TryGetValue(id, out info))
            return info;
        return null;
    }
    /// <summary>
    /// 是否拥有船
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool HasShip(int id)
    {
        return m_Ships.ContainsKey(id);
    }
    /// <summary>
    /// 获得当前船
    /// </summary>
    /// <returns></returns>
    public ShipInfo GetCurrentShip()
    {
        // ActiveShip 0 means the default ship, which has no entry, so the result is null. Any
        // other id, including the initial -1, goes through GetShip and gives null when absent.
        if (ActiveShip == 0)
            return null;
        return GetShip(ActiveShip);
    }
    /// <summary>
    /// 增加船信息
    /// </summary>
    /// <param name="info"></param>
    public void AddShip(ShipInfo info)
    {
        // Replaces any ship with the same Index, so adding a ship twice keeps the newer object.
        if (m_Ships.ContainsKey(info.Index))
            m_Ships.Remove(info.Index);
        m_Ships.Add(info.Index, info);
    }
    /// <summary>
    /// 删除船只
    /// </summary>
    /// <param name="index"></param>
    public void DelShip(int index)
    {
        // Removing an unknown index does nothing.
        m_Ships.Remove(index);
    }


    //雇佣信息
    public int BeMercenaryCount;
    public int GotMercenaryPirateCoin;
    private List<MercenaryData> m_FriendDatas = new List<MercenaryData>();
    public List<MercenaryData> FriendDatas
    {
        get { return m_FriendDatas; }
        set { m_FriendDatas = value; }
    }

    public void AddQuestInfo(QuestInfo data)
    {
        // Keeps the first QuestInfo for an ID; later ones with the same ID are ignored, not
        // merged. To replace a record, call DelQuestInfo first.
        if (!_questHistory.ContainsKey(data.ID))
        {
            _questHistory.Add(data.ID, data);
        }

    }

    public void DelQuestInfo(int id)
    {
        _questHistory.Remove(id);
    }

    public QuestInfo GetQuestInfo(int id)
    {
        QuestInfo questInfo = null;
        // TryGetValue leaves questInfo null on a miss, so unknown ids return null.
        _questHistory.TryGetValue(id,out questInfo);
        return questInfo;
    }

    /// <summary>
    /// 修改
    /// </summary>
    /// <param name="id"></param>
    public void QuestClear(int id)
    {
        // Every owned card is told about the cleared stage, not just team members.
        foreach (var v in this.Cards)
        {
            v.Value.StageCleared(id);
        }
    }

    //活动任务
    private Dictionary<int, QuestInfo> _questHistory = new Dictionary<int, QuestInfo>();
    public Dictionary<int,QuestInfo> questHistory
    {
        get { return _questHistory; }
        set { _questHistory = value; }
    }

    public long LastGotShipItemTime;
    public DateTime LastGotShipItemDateTime
    {
        get
        {
            // Converts the stored long through Util.longToDateTime on every read.
            return Util.longToDateTime(LastGotShipItemTime);
        }
    }

    public bool HadClearedStage(int id)
    {
        QuestInfo questInfo = null;
        _questHistory.TryGetValue(id, out questInfo);
        // A stage counts as cleared only when its quest record exists and is in the CLEARED state;
        // a missing record reads as not cleared.
        if (questInfo != null)
        {
            if (questInfo.state == eQUEST_STATE.CLEARED)
                return true;
        }

        return false;
    }

    private List<PlayerSpecialStageData> m_SpecialStageList = new List<PlayerSpecialStageData>();
    public List<PlayerSpecialStageData> SpecialStage
    {
        get { return m_SpecialStageList; }
        set { m_SpecialStageList = value; }
    }

    public void AddSpecialStage(PlayerSpecialStageData data)
    {
        // Contains uses the type's Equals, so that decides whether two records for the same stage
        // can both be stored. GetSpecialStage returns the first match.
        if (!m_SpecialStageList.Contains(data))
            m_SpecialStageList.Add(data);
    }

    public PlayerSpecialStageData GetSpecialStage(int stageID)
    {
        // Find returns the first record whose stage matches, or null when none does.
        return m_SpecialStageList.Find((t) => t.stage == stageID);
    }

    public int InviteCodeNum;
    public bool EnterInviteCode;
    public List<int> inviteCodeReward = new List<int>();

    //天数循环登陆
    public int DailyLoginNum;
    public DailyRewardData DailyReward;

    /// <summary>
    /// 图鉴相关
    /// </summary>
    public Dictionary<int, byte> CardBook = new Dictionary<int, byte>();

    public List<uint> CardBookReward = new List<uint>();

    public IllustrationKind GetCardBookKind(int cardID)
    {
        // The kind is stored as a byte. Its decimal string is parsed back into IllustrationKind,
        // so a stored 2 becomes the enum member with value 2. Cards absent from the book read as
        // Never.
        if (CardBook.ContainsKey(cardID))
            return (IllustrationKind)(Enum.Parse(typeof(IllustrationKind), CardBook[cardID].ToString()));
        else
            return IllustrationKind.Never;
    }

    public void UpdateCardBook(int cardID, IllustrationKind kind)
    {
        if (kind==IllustrationKind.Never)
        {
            Util.LogError( "UpdateCardBook kind[Never] is Error:" + cardID);
            return;
        }

        // Only two cases change the book: a card not in it is added, and a Meet entry is
        // overwritten with the new kind. Any other existing kind is left as it is. Never is
        // rejected above because it stands for an absent entry.
        IllustrationKind old = GetCardBookKind(cardID);
        switch (old)
        {
            case IllustrationKind.Never:
                CardBook.Add(cardID, (byte)kind);
                break;
            case IllustrationKind.Meet:
                CardBook[cardID] = (byte)kind;
                break;
            default:
                break;
        }
    }

    public uint GetAllPointNum()
    {
        uint allPoint = 0;
        // Sums DictionaryPoint over every card definition in DataStore.cardData whose book kind
        // for DataStore.player is Own; Meet entries add nothing.
        foreach (var card in DataStore.cardData)
        {
            IllustrationKind kind = DataStore.player.GetCardBookKind(card.Value.ID);
            if (kind == IllustrationKind.Own)
            {
                allPoint += card.Value.DictionaryPoint;
            }
        }
        return allPoint;
    }

    /// <summary>
    /// 检测某个数值的奖励是否已经领取过
    /// </summary>
    /// <param name="point"></param>
    /// <returns></returns>
    public bool CheckHadGotCardBookReward(uint  point)
    {
        // Linear search through the point values already claimed.
        if (CardBookReward.Contains(point))
            return true;

        return false;
    }

    /// <summary>
    /// 检测是否为登陆奖励
    /// </summary>
    /// <returns></returns>
    public bool CheckGotLoginReward()
    {
        DateTime time = Util.longToDateTime(DataStore.serverTime);
        // Compares day-of-year numbers only, not full dates. DailyReward must be non-null before
        // this is called.
        if (DataStore.player.DailyReward.LastGain == time.DayOfYear)
            return true;

        return false;
    }

    public int[] LevelReward;

    public bool CheckHadGotLevelReward(int lv)
    {
        // A null LevelReward means no level rewards have been claimed yet.
        if (null == LevelReward)
            return false;

        for (int i = 0; i < LevelReward.Length; ++i)
        {
            if (LevelReward[i] == lv)
                return true;
        }

        return false;
    }

    /// <summary>
    /// 设置队长名字
    /// </summary>
    /// <param name="name"></param>
    public void SetPlayerName(string name)
    {
        Name = name;
    }

    /// <summary>
    /// 设置队长性别
    /// </summary>
    /// <param name="gender"></param>
    public void SetPlayerGender(byte gender)
    {
        Gender = gender;
    }

    /// <summary>
    /// 增加队长经验值
    /// </summary>
    /// <param name="addexp"></param>
    public void AddPlayerExp(uint addexp)
    {
        Exp += addexp;

        //检测是否可以升级
        PlayerBaseData data = DataStore.GetPlayerBaseData(Level);
        // Levels up while the current level's ExpRequired is met, carrying the excess over; the
        // recursive call with 0 then checks the next level. Example: Level 1 needs 100 and Level 2
        // needs 150, so Exp 0 plus 300 reaches Level 2 with 200 left, then Level 3 with 50 left,
        // and stops once 50 is under Level 3's requirement. When the level has no table row,
        // levelling stops and Exp keeps growing.
        if (null != data && data.ExpRequired <= Exp)
        {
            Level++;
            Exp -= data.ExpRequired;

            AddPlayerExp(0);
        }
    }

    /// <summary>
    /// 获取本级升级所需要的经验值
    /// </summary>
    /// <returns></returns>
    public uint GetNextLvExp()
    {
        // Returns 0 when the current level has no table row.
        PlayerBaseData data = DataStore.GetPlayerBaseData(Level);
        if (null != data)
        {
            return data.ExpRequired;
        }

        return 0;
    }

    /// <summary>
    /// 获取队长总经验值
    /// </summary>
    /// <returns></returns>
    public uint GetCurTotalExp()
    {
        // Adds DataStore.GetCurLvTotalExp(Level) to the progress within the current level.
        return Exp + DataStore.GetCurLvTotalExp(Level);
    }


    /// <summary>
    /// 获取队长下级总经验值
    /// </summary>
    /// <returns></returns>
    public uint GetCurNextTotalExp()
    {
        // Same base as GetCurTotalExp, with this level's full requirement in place of Exp; this is
        // the total at which the next level-up happens.
        return GetNextLvExp() + DataStore.GetCurLvTotalExp(Level);
    }

    /// <summary>
    /// 设置队长等级
    /// </summary>
    /// <param name="level"></param>
    public void SetPlayerLv(uint level)
    {
        // Direct assignment with no table lookup; progress within the level is discarded.
        Level = level;
        Exp   = 0;
    }

    /// <summary>
    /// 增加游戏币
    /// </summary>
    /// <param name="addcoin"></param>
    public void AddGameCoin(uint addcoin)
    {
        // Saturating add: the amount is cut to the headroom below uint.MaxValue, so the sum never
        // wraps. Example: GameCoin 4294967290 plus 10 stops at 4294967295.
        uint max = uint.MaxValue - GameCoin;   
        if (addcoin > max)
            addcoin = max;

        GameCoin += addcoin;
    }

    /// <summary>
    /// 减去游戏币
    /// </summary>
    /// <param name="coin"></param>
    public void MinusGameCoin(uint coin)
    {
        // Subtraction floors at 0 instead of failing, so spending more than the balance empties
        // it. Check the balance first if a purchase must be refused.
        if (GameCoin <= coin)
        {
            GameCoin = 0;
        }
        else
        {
            GameCoin -=coin;
        }
    }

    /// <summary>
    /// 增加海盗币
    /// </summary>
    /// <param name="addcoin"></param>
    public void AddPirateCoin(uint addcoin)
    {
        // Same saturating add as AddGameCoin.
        uint max = uint.MaxValue - PirateCoin;
        if (addcoin > max)
            addcoin = max;

        PirateCoin += addcoin;
    }

    /// <summary>
    /// 减海盗币
    /// </summary>
    /// <param name="coin"></param>
    public void MinusPirateCoin(uint coin)
    {
        // Same floor-at-zero subtraction as MinusGameCoin.
        if (PirateCoin <= coin)
        {
            PirateCoin = 0;
        }
        else
        {
            PirateCoin -=coin;
        }
    }

    /// <summary>
    /// 增加魔石
    /// </summary>
    /// <param name="addcoin"></param>
    public void AddStoreCoin(uint addcoin)
    {
        // Same saturating add as AddGameCoin.
        uint max = uint.MaxValue - StoreCoin;
        if (addcoin > max)
            addcoin = max;

        StoreCoin += addcoin;
    }

    /// <summary>
    /// 减去魔石
    /// </summary>
    /// <param name="coin"></param>
    public void MinusStoreCoin(uint coin)
    {
        // Same floor-at-zero subtraction as MinusGameCoin.
        if (StoreCoin <= coin)
        {
            StoreCoin = 0;
        }
        else
        {
            StoreCoin -=coin;
        }
    }

    /// <summary>
    /// Cards keyed by serial. GetCardInfo hands out clones of these, GetRealCardInfo the stored
    /// objects.
    /// </summary>
    private Dictionary<int, CardInfo> mCards = new Dictionary<int, CardInfo>();
    public Dictionary<int, CardInfo> Cards
    {
        get { return mCards; }
        set { mCards = value; }
    }
    //卡片信息序列值(已生成数量，也为下一个可用serial值)
    public int CardSerial { get; private set; }

    //根据serial获取物品信息,返回clone值
    public ItemInfo GetItemInfo(int serial)
    {
        // -1 stands for no item and returns null without a lookup. The clone means the caller's
        // edits do not reach the inventory; GetRealItemInfo gives the stored object for that.
        if (serial == -1)
            return null;

        ItemInfo value;
        if (mItems.TryGetValue(serial, out value))
            return value.clone();

        return null;
    }

    public ItemInfo GetItemInfoByID(int itemID)
    {
        if (itemID == -1)
            return null;

        // Returns a clone of the first stack with this ID in dictionary enumeration order; with
        // several stacks, which one comes back is not fixed.
        foreach (var v in mItems)
        {
            if (v.Value.ID == itemID)
                return v.Value.clone();
        }

        return null;
    }

    //根据serial获取物品信息， 返回原值
    public ItemInfo GetRealItemInfo(int serial)
    {
        if (serial == -1)
            return null;

        ItemInfo value;
        // Returns the stored object itself, so changes to it update the inventory directly.
        if (mItems.TryGetValue(serial, out value))
            return value;

        return null;
    }

    //获取新的物品index
    public int GetNewItemIndex()
    {
        // Finds the smallest positive serial not in use, so serials freed by DelItem are reused.
        // Example: serials 1, 2 and 4 give 3. Each probe is one dictionary lookup, so the cost
        // grows with the number of stacks.
        int idx = 1;
        while (mItems.ContainsKey(idx))
            idx++;

        return idx;
    }

    public void AddReward(ItemGroup[] group)
    {
        // Each group entry goes through the single-item overload, so chests inside a group are
        // opened as well.
        for (int i = 0; i < group.Length; ++i)
            AddReward(group[i].ID, group[i].Num);
    }

    //增加获得物品
    public void AddReward(int itemID, int num = 0)
    {
        ItemData itemData = DataStore.GetItemData(itemID);
        if (null == itemData)
        {
            Util.Log("Reward Item ID: {0} is null", itemID);
            return;
        }

        // Chests go to AddLuckyBag. Equipment goes to AddEquipment, which adds one piece whatever
        // num is. Every category except Card becomes plain stacks through AddItem. Unknown ids are
        // logged and dropped.
        switch (itemData.Category)
        {

            case (int)eITEM_BIG_TYPE.Chest:
                AddLuckyBag(itemID, num);
                break;
            case (int)eITEM_BIG_TYPE.Equipment:
                AddEquipment(itemID);
                break;
            case (int)eITEM_BIG_TYPE.Card:
                break;
            default:
                AddItem(itemID, num);
                break;
        }
    }
    /// <summary>
    /// 基于给定物品ID与数量，创建一个新的ItemInfo
    /// </summary>
    /// <param name="id">给定物品ID</param>
    /// <param name="num">数量</param>
    /// <returns></returns>
    private ItemInfo CreateNewItemInfo(int id, int num)
    {
        // The serial comes from GetNewItemIndex, so it stays unique only if each new item is added
        // before the next is created, as AddItem does.
        return new ItemInfo()
        {
            Serial = GetNewItemIndex(),
            ID = id,
            Num = num
        };
    }
    /// <summary>
    /// 增加物品
    /// </summary>
    /// <param name="ID"></param>
    /// <param name="Num"></param>
    public void AddItem(int ID, int Num)
    {
        foreach (var v in mItems)
        {
            // Stacks hold at most 255. The first pass tops up this ID's stacks that are not full,
            // in dictionary order. Changing Num on the values is allowed during the foreach
            // because the dictionary itself is not modified.
            if (v.Value.ID != ID || v.Value.Num >= 255)
                continue;
            int delta = 255 - v.Value.Num;


            if (delta >= Num)
            {
                v.Value.Num += Num;
                return;
            }
            else
            {
                v.Value.Num += delta;
                Num -= delta;
            }
        }

        // Whatever is left goes into new stacks of up to 255 each, added only after the
        // enumeration has ended. Example: one stack at 250 and Num 300: 5 tops it up to 255, then
        // new stacks of 255 and 40 are created. A Num of 0 or less creates nothing.
        while (Num > 0)
        {
            int num = Math.Min(Num, 255);
            ItemInfo item = CreateNewItemInfo(ID, num);
            mItems.Add(item.Serial, item);
            Num -= num;
        }
    }

    public void AddItem(ItemInfo newItem)
    {
        // On a serial clash the existing entry is kept, the clash is logged and the new item is
        // dropped. No 255 cap or merging applies here.
        if (mItems.ContainsKey(newItem.Serial))
        {
            Debug.Log("PlayerInfo AddItem error, key had existed, serial=" + newItem.Serial + " ID=" + newItem.ID);
            return;
        }
        mItems.Add(newItem.Serial, newItem);
    }

    public void AddLuckyBag(int ID, int Num)
    {
        ChestData data = DataStore.GetChestData(ID);

        if (data == null) return;

        // Chests with Open equal to 1 are unpacked at once. Their contents go through AddReward,
        // which can unpack nested chests too, and Num is not used, so the contents are added once.
        // Other chests are stored as items with their count. A chest type other than GiftBox or
        // LuckyBag adds nothing.
        if (data.Open == 1)
        {
            ItemGroup[] group;
            switch (data.Type)
            {
                case ChestType.GiftBox:
                    group = data.GetGiftBox();
                    break;
                case ChestType.LuckyBag:
                    group = data.GetLuckyBag();
                    break;
                default:
                    return;
            }

            AddReward(group);
        }
        else
        {
            AddItem(ID, Num);
        }
    }

    //删除物品
    public bool DelItem(int serial, int count = -1)
    {
        // A count of -1 removes the whole stack. Otherwise the stack must hold at least count:
        // fewer leaves it unchanged and returns false, more reduces it, and an exact match removes
        // the entry.
        if (count == -1)
            return mItems.Remove(serial);

        ItemInfo item = null;
        if (!mItems.TryGetValue(serial, out item) || item == null)
            return false;

        if (item.Num < count)
            return false;
        else if (item.Num > count)
        {
            item.Num -= count;
            return true;
        }
        else
        {
            return mItems.Remove(serial);
        }
    }
    //根据ID删物品
    public bool DelItemByID(int id, int count)
    {
        // Consumes count across this ID's stacks in dictionary order. Emptied stacks are collected
        // and removed after the loop because the dictionary cannot change during enumeration.
        // Example: stacks of 3 and 4 with count 5: the 3 is emptied and count drops to 2, then the
        // 4 becomes 2 and the call returns true.
        List<int> delSerials = new List<int>();
        bool complete = false;
        foreach (var i in mItems)
        {
            if (i.Value.ID != id)
                continue;

            if (i.Value.Num > count)
            {
                i.Value.Num -= count;
                complete = true;
                break;
            }
            else
            {
                count -= i.Value.Num;
                delSerials.Add(i.Key);
                if(count == 0)
                {
                    complete = true;
                    break;
                }
                continue;
            }
        }

        for (int i = 0, max = delSerials.Count; i < max; i++)
            mItems.Remove(delSerials[i]);

        // false means fewer than count were held; stacks emptied along the way have still been
        // removed.
        return complete;
    }

    //根据serial找卡
    public CardInfo GetCardInfo(int serial)
    {
        CardInfo value;
        // Only positive serials are looked up, so 0 for an empty team slot and -1 both give null.
        // The result is a clone; write changes back with ModifyCardInfo.
        if (serial > 0 && mCards.TryGetValue(serial, out value))
            return value.clone();

        return null;
    }

    public CardInfo GetRealCardInfo(int serial)
    {
        CardInfo value;
        if (serial > 0 && mCards.TryGetValue(serial, out value))
            return value;

        return null;
    }

    //修改卡片信息
    public bool ModifyCardInfo(int serial, CardInfo info)
    {
        // Replaces the stored card only when the serial already exists; it never adds one. The
        // passed object is stored as is, not cloned as AddCard does.
        if (serial == 0)
            return false;

        if (mCards.ContainsKey(serial))
        {
            mCards[serial] = info;
            return true;
        }

        return false;
    }

    public bool AddCard(CardInfo cardInfo)
    {
        // A null card or ID 0 is rejected. A clone is stored, so the caller's object stays
        // independent; an existing serial is overwritten.
        if (cardInfo == null || cardInfo.ID == 0)
            return false;

        if (mCards.ContainsKey(cardInfo.Serial))
        {
            mCards[cardInfo.Serial] = cardInfo.clone();
            return true;
        }

        mCards.Add(cardInfo.Serial, cardInfo.clone());

        return true;
    }
    /// <summary>
    /// 增加一张卡片ID，返回克隆值
    /// </summary>
    /// <param name="ID"></param>
    /// <returns></returns>
    public CardInfo AddCard(int ID)
    {
        CardInfo card   = new CardInfo();
        card.ID         = ID;
        // The new serial is one above the highest in use, and skills and totals are set before
        // storing. One clone is stored and another returned, so the caller cannot change the
        // stored card through the return value.
        card.Serial     = GetCardNewSerial();
        card.CheckLearnSkill();
        card.ResetTotalValues();
        mCards.Add(card.Serial, card.clone());

        return card.clone();
    }

    public bool DelCard(int serial)
    {
        // Non-positive serials are never removed and return false.
        return (serial> 0)? mCards.Remove(serial):false;
    }

    /// <summary>
    /// One above the highest serial in use, and 1 when there are no cards. Freed serials below the
    /// maximum are not reused.
    /// </summary>
    public int GetCardNewSerial()
    {
        // Scans every card on each call, so the cost grows with the card count.
        int serial = 0;
        foreach (var v in mCards)
        {
            if (serial < v.Value.Serial)
                serial = v.Value.Serial;
        }

        return serial + 1;
    }

    public int GetItemNum(int ID)
    {
        // Sums Num over every stack with this ID, since AddItem may split one ID across several
        // stacks.
        int num = 0;
        foreach (var v in mItems)
             if(v.Value.ID == ID)
                 num += v.Value.Num;

        return num;
    }

    //增加装备
    public void AddEquipment(int itemID)
    {
        AddItem(itemID, 1);
    }

    /// <summary>
    /// Six slots holding card serials; 0 marks an empty slot.
    /// </summary>
    public int[] Team = new int[6];

    public bool IsTeamMember(int serial)
    {
        // -1 is never a member, and empty slots (0) are skipped, so serial 0 never matches.
        if (serial == -1)
            return false;

        for (int i = 0; i < Team.Length; i++)
        {
            if(Team[i] != 0)
            {
                if(Team[i] == serial)
                   return true;    
            }
        }

        return false;
    }

    public int GetMemberPos(int serial)
    {
        // Returns the index of the first slot holding serial, or -1.
        for (int i = 0; i < Team.Length; i++)
        {
            if(Team[i] != -1 && Team[i] == serial)
               return i;   
        }

        return -1;
    }

    public List<int> GotQuestClearClearPresents = new List<int>();

    public List<int> GotPerfectQuestClearClearPresents = new List<int>();

    /// <summary>
    /// Skips any slot whose card is missing, including an empty slot holding 0, and refreshes the
    /// rest. Unlike the ActiveShip setter it does not recompute total values.
    /// </summary>
    public void ModifyCardFormatData()
    {
        for (int i = 0; i < Team.Length; i++)
        {
            //格式信赖
            CardInfo info = DataStore.player.GetCardInfo(Team[i]);
            if (info == null)
            {
                continue;             
            }
            // Works on a clone and writes it back, since GetCardInfo does not hand out the stored
            // card.
            info.ResetShipValues();
            info.ResetFriendshipValues();
           ModifyCardInfo(Team[i], info);
        }
    }

    public void ModifyCardFriendship(int serial)
    {
        // Clones the card, refreshes its friendship and total values and writes it back; unknown
        // or non-positive serials do nothing.
        CardInfo info = DataStore.player.GetCardInfo(serial);
        if (info == null)
        {
            return;
        }
        info.ResetFriendshipValues();
        info.ResetTotalValues();
        ModifyCardInfo(serial, info);
    }

    public void GetFormatFriendshipChat()
    {
        if (DataStore.player.Team == null)
            return;

        BetterList<CardInfo> l = new BetterList<CardInfo>();

        for (int i = 0; i < Team.Length; i++)
        {
            // Empty slots are skipped before any lookup.
            if(Team[i]==0)
                continue;

            if (l.size == 0)
                l.Add(GetCardInfo(Team[i]));
            else
            {
                CardInfo c = GetCardInfo(Team[i]);
                if (c == null)
                {
                    continue;
                }

                // Keeps only the team cards with the highest FriendshipPoint, with ties all kept:
                // a higher value clears the list, an equal one joins it, a lower one is ignored.
                if (l[0].FriendshipPoint == c.FriendshipPoint)
                    l.Add(c);
                else if (l[0].FriendshipPoint < c.FriendshipPoint)
                {
                    l.Clear();
                    l.Add(c);
                }
            }
        }

        if (l.size == 0)
            return;

        int idx = l.size - 1;

        if (idx > 0)
            idx = UnityEngine.Random.Range(0, idx);
    }

    public RecommendSaleInfo RecommendSaleEvent;
    public long LastGotChickenTime;
    public int BuyRebornTimes;

    public List<RecommendSaleInfo> RecommendSaleList
    {
        get { return mRecommendSaleList; }
        set { mRecommendSaleList = value; }
    }
    public bool CheckRecommendTimeUp(RecommendSaleInfo setData, out TimeSpan span)
    {
        span = new TimeSpan();
        DateTime cur = Util.longToDateTime(DataStore.serverTime);
        // span is the end time minus the current server time and goes negative after the end; time
        // is up when it is zero or less.
        span = setData.GetEndTime().Subtract(cur);
        if (span.TotalSeconds <= 0)
            return true;

        return false;
    }

    private List<RecommendSaleInfo> mRecommendSaleList = new List<RecommendSaleInfo>();

    #region  友情 派遣 委托
    public void AddInvitedData(MercenaryData data)
    {
        // Adds with no duplicate check; DelInvitedData removes only the first equal entry.
        m_BeInvitedList.Add(data);
    }

    public void DelInvitedData(MercenaryData data)
    {
        m_BeInvitedList.Remove(data);
    }

    public event DelegateDefine.DelegateMercenaryDataReturnVoid onAddFriend;
    public event DelegateDefine.DelegateMercenaryDataReturnVoid onDelFriend;

    private List<MercenaryData> m_BeInvitedList = new List<MercenaryData>();
    public List<MercenaryData> BeInvitedList
    {
        get { return m_BeInvitedList; }
        set { m_BeInvitedList = value; }
    }

    public void AddFriendData(MercenaryData data)
    {
        // The list changes before onAddFriend fires, so handlers already see the friend in
        // FriendDatas.
        m_FriendDatas.Add(data);
        if (onAddFriend != null)
            onAddFriend(data);
    }
    public void DelFriendData(MercenaryData data)
    {
        // Same order on removal; onDelFriend fires even when data was not in the list.
        m_FriendDatas.Remove(data);
        if (onDelFriend != null)
            onDelFriend(data);
    }
    #endregion

    /// <summary>
    /// 得到当前队伍中的main角色ID
    /// </summary>
    /// <returns></returns>
    public int GetMainPlayerIDinTeam()
    {
        for (int i = 0; i < Team.Length; i++)
        {
            // Walks the team in slot order and returns the first card whose ID is in the listed
            // set. With no match, 1014003 is returned as the default.
            CardInfo info = DataStore.player.GetCardInfo(Team[i]);
            if (info == null)
                continue;
            
            switch (info.ID)
            {

                case 1014003:
                case 1014004:
                case 1015003:
                case 1015004:
                case 1016003:
                case 1016004:
                    return info.ID;
            }
        }

        return 1014003;
    }
    /// <summary>
    /// 检查是否队长
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool CheckIsLead(int id)
    {
        // Checks four fixed card IDs.
        return (id == 1014003 || id == 1015003 || id == 1014004 || id == 1015004);
    }

    /// <summary>
    /// 玩家所能拥有的好友上限
    /// </summary>
    public int MaxFriendNum
    {
        get
        {
            // Starts from 20, but both branches overwrite it. With VIP open, the count comes from
            // DataStore.GetVIPFuncNum(20, 5); otherwise constant table entry 60 is passed as a
            // third argument.
            int num = 20;
            if (DataStore.OpenVIP)
            {
                num = DataStore.GetVIPFuncNum(20, 5);
            }
            else
            {
                int friendAdd = DataStore.GetConstantTabData(60);
                num = DataStore.GetVIPFuncNum(20, 5, friendAdd);
            }

            return num;

        }
    }

    /// <summary>
    /// 获得关卡剩余可挑战次数
    /// </summary>
    /// <param name="stageID"></param>
    /// <returns></returns>
    public int GetStageChallengeCount(int stageID)
    {
        // An unknown stage starts from 0.
        int count = 0;
        QuestStageData stageData = DataStore.GetQuestStageData(stageID);
        if (stageData != null)
        {
            count = stageData.DailyCount;
        }
        
        QuestInfo questInfo = DataStore.player.GetQuestInfo(stageID);
        if (questInfo != null)
        {
            // Times counts only if its RefreshTime is on today's server date. Example: DailyCount
            // 5 and Times 2 refreshed today give 3; the same record from yesterday gives 5.
            if(Util.longToDateTime(questInfo.RefreshTime).Date == Util.longToDateTime(DataStore.serverTime).Date)
                count -= questInfo.Times;
        }

        return count;
    }

    private List<PvpReportInfoData> mPvpReportInfoList = new List<PvpReportInfoData>();
    public List<PvpReportInfoData> PvpReportInfoList
    {
        get { return mPvpReportInfoList; }
        set { mPvpReportInfoList = value; }
    }
    public bool HasNewPvpReport()
    {
        string master = Preferences.pvpReportAcc;
        string createTime = Preferences.pvpReportTime;

        // Walks from the newest report back, skipping reports with no master and the player's own.
        // The first remaining report decides: it is old if it matches the account and createTime
        // saved by SetLocalPvpReportList, and new otherwise. With no such report the result is
        // false.
        for (int i = PvpReportInfoList.Count - 1; i >= 0; --i)
        {
            if (PvpReportInfoList[i].master == null || PvpReportInfoList[i].master == accountID) continue;

            if (PvpReportInfoList[i].master == master && PvpReportInfoList[i].createTime.ToString() == createTime)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        return false;
    }

    public void SetLocalPvpReportList()
    {
        // Saves the newest report not by this account as the seen marker. A null master is not
        // skipped here and is saved as an empty string. createTime is stored in its ToString form
        // so HasNewPvpReport can compare strings.
        for (int i = PvpReportInfoList.Count - 1; i >= 0; --i)
        {
            if (PvpReportInfoList[i].master == accountID) continue;

            Preferences.pvpReportAcc = PvpReportInfoList[i].master == null ? string.Empty : PvpReportInfoList[i].master;
            Preferences.pvpReportTime = PvpReportInfoList[i].createTime.ToString();
            break;
        }
    }
}
