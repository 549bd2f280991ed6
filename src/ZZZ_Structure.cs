//
//綜合結構
//
public enum eBuyMonthCardResult
{
    /// <summary>
    /// This is the only member and it starts at 1, so the default value 0 has no name.
    /// </summary>
    BMC_HAD_BOUGHT = 1, //重複購買
}

public enum eCardJob
{
    Fighter = 0,
    Warrior = 1,
    Wizard = 2,
    Thief = 3,
    /// <summary>
    /// ExpMaterial is 9, which leaves 4 to 8 unnamed after Thief at 3.
    /// </summary>
    ExpMaterial = 9,
}

/// <summary>
/// eCardResource and eEquipmentResource share the values 0 to 4 and differ only at 3: Tavern here,
/// EquipmentStore there.
/// </summary>
public enum eCardResource
{
    None = 0,
    Stage = 1,
    Activities = 2,
    Tavern = 3,
    FreeText = 4,
}

public enum eEquipmentResource
{
    None = 0,
    Stage = 1,
    Activities = 2,
    EquipmentStore = 3,
    FreeText = 4,
}

public enum eFRIEND
{
    /// <summary>
    /// Friend invite results, with success at 0 and the refusal reasons at 1 to 4.
    /// </summary>
    INVITE_SUCCESS = 0,
    TARGET_FRIEND_FULL = 1,
    SELF_FRIEND_FULL = 2,
    INVITATION_CANCELED = 3,
    INVITATION_DUPLICATE = 4,
}

public enum eFrameSpKind
{
    card = 0,
    item = 1,
    fragment = 2,
}

public enum eFriendListStatus
{
    /// <summary>
    /// Starts at 1. IServerProvider.friendPage takes it to choose which list to fetch.
    /// </summary>
    FRIEND_INVITED = 1,
    FRIEND_ACCEPTED = 2,
}

public enum eGetMonthCardBounusResult
{
    /// <summary>
    /// Failure reasons for claiming the month card bonus, numbered from 1, with no 0 member.
    /// </summary>
    GMCB_NO_CARD = 1,
    GMCB_EXPIRE_CARD = 2,
    GMCB_HAD_GOT_TODAY = 3,
}

public enum eMailType
{
    MT_NORMAL = 0,
    MT_QUEST_CLEAR_PRESENT = 1,
    MT_PERFECT_QUEST_CLEAR_PRESENT = 2,
    MT_SMALL_MONTH_CARD = 3,
    MT_BIG_MONTH_CARD = 4,
}

public enum eMonthCardKind
{
    /// <summary>
    /// MC_SMALL is 1 and MC_BIG is 2. IServerProvider.getMonthCardBonus takes the kind as a plain
    /// int.
    /// </summary>
    MC_SMALL = 1,
    MC_BIG = 2,
}

public enum eNewbieChapter
{
    NBS_STORY_INTRO = 1,
    NBS_CHOOSE_ROLE = 2,
    NBS_FIRST_BATTLE = 3,
    NBS_SET_NAME = 4,
    NBS_FIRST_DWAW_CARD = 5,
    NBS_EDIT_TEAM = 6,
    NBS_ENHANCE_CARD = 7,
    /// <summary>
    /// No chapter has the value 8: NBS_ENHANCE_CARD is 7 and this one is 9.
    /// </summary>
    NBS_SECOND_BATTLE = 9,
    NBS_EQUIPMENT = 10,
    NBS_ENHANCE_EQUIPMENT = 11,
    NBS_SHIP_SYSTEM_BUY = 12,
    NBS_SHIP_JOB = 13,
    NBS_TOWN_SYSTEM_EXPLORE = 14,
    NBS_THIRD_BATTLE = 15,
    NBS_CARD_REFINE = 16,
    NBS_CARD_RANK_UP = 17,
    NBS_SHIP_SYSTEM_TAKE = 18,
    NBS_SHIP_SYSTEM_ENHANCE = 19,
    NBS_TOWN_SYSTEM_TAVERN = 20,
    NBS_TOWN_SYSTEM_SMITH = 21,
    NBS_CARD_GIVE_PRESENT = 22,
    NBS_OPEN_FRIENDSHIP_STAGE = 23,
    NBS_ENTER_FRIENDSHIP_STAGE = 24,
    /// <summary>
    /// NBS_FINISH is 99, far above the last step, which is 24.
    /// </summary>
    NBS_FINISH = 99,
}

public enum eQUEST_STATE
{
    PLAYED = 1,
    CLEARED = 2,
}

public enum eSHIP_UPDATE_RESULT
{
    /// <summary>
    /// Ship upgrade results, from 1 to 3.
    /// </summary>
    SUCCESS = 1,
    BIG_SUCCESS = 2,
    SUPER_SUCCESS = 3,
}

public enum eShipAddAttributeType
{
    AABT_HP = 1,
    AABT_STR = 2,
    AABT_INT = 3,
    AABT_AGI = 4,
}

public enum eShopCoinType
{
    /// <summary>
    /// Shop currency types, from GameCoin at 0 to PirateCoin at 2.
    /// </summary>
    GameCoin = 0,
    StoreCoin = 1,
    PirateCoin = 2,
}

public enum eUnlockConditionType
{
    /// <summary>
    /// Unlock condition kinds, numbered 1 to 5.
    /// </summary>
    UCT_PLAYER_LEVEL = 1,
    UCT_GAME_COIN = 2,
    UCT_PIRVATE_COIN = 3,
    UCT_CONSUME_ITEM = 4,
    UCT_CLEAR_STAGE = 5,
}
