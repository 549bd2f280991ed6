//--------Item表EffectType--------
public enum ItemEffectType
{
    /// <summary>
    /// Values 0 to 16 match the IET_ members of BattlePlayCommonDefine.eItemEffectType by name and
    /// number. That enum also has IET_RECOVER_SP at 17.
    /// </summary>
    IET_NONE = 0,
    IET_RECOVER_HP_RATE = 1,
    IET_RECOVER_MP_RATE = 2,
    IET_REBORN = 3,
    IET_REMOVE_POISON = 4,
    IET_REMOVE_PALSY = 5,
    IET_REMOVE_SLEEP = 6,
    IET_REMOVE_CHAOS = 7,
    IET_REMOVE_SILENCE = 8,
    IET_REMOVE_SLOW_DOWN = 9,
    IET_REMOVE_WEAK = 10,
	IET_GET_MONEY = 11,
	IET_ADD_SP = 12,
	IET_ADD_ROLE = 13,
	IET_REMOVE_ALL_NEGATIVE_STATUS = 14,
    IET_ADD_CONTEST_PT = 15,
    IET_ADD_EXPLORE_PT = 16,
}
//--------Item表EffectType End--------
