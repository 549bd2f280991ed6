/// <summary>
/// Data type codes zero to nine, with ERROR set to minus one.
/// </summary>
public enum DataType : int {
    ERROR = -1,
    PLAYER_INFO = 0,
    CARD_LIST = 1,
    ITEM_LIST = 2,
    TEAM_LIST = 3,
    ACTIVE_TEAM = 4,
    TOWN_INFO = 5,
    GUARD_LIST = 6,
    QUEST_LIST = 7,
    EVENT_LIST = 8,
    SHIP_LIST = 9,
}
