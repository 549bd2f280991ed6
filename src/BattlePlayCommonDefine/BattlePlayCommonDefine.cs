/*
 * Shared battle enums: target sides, battle states, status and stat effect kinds, item effect
 * kinds, jump reward kinds and the commands a role can take. Some enums end in a _MAX member whose
 * value equals the number of members before it. Later eEffectType members, and IET_RECOVER_SP, get
 * their values implicitly, so their position in the source sets their numbers.
 */
namespace BattlePlayCommonDefine
{
    public enum eActionTargetType : int
    {
        AT_PARTNER = 0,
        AT_ENEMY = 1,
        /// <summary>
        /// AT_MAX is 2, the number of sides listed above it, and is not a side itself.
        /// </summary>
        AT_MAX = 2
    }

    public enum eBattleState : int
    {
        BS_INIT = 0,
        BS_CHOOSE_ACTIVE_ROLE = 1,
        BS_PLAYER_CHOOSE_ACTION = 2,
        BS_ROLE_ACTION = 3,
        BS_BATTLE_END = 4,
        /// <summary>
        /// BS_INIT through BS_BATTLE_END are 0 to 4, and BS_MAX is 5, their count.
        /// </summary>
        BS_MAX = 5
    }

    public enum eEffectType : int
    {
        ET_NONE = 0,
        ET_POISON = 1,
        ET_PALSY = 2,
        ET_SLEEP = 3,
        ET_CHAOS = 4,
        ET_SILENCE = 5,
        ET_SLOW_DOWN = 6,
        ET_SPEED_UP = 7,
        ET_WEAK = 8,
        ET_RECOVER = 9,
        ET_POWER_UP = 10,
        ET_HURT = 11,
        /// <summary>
        /// No member has the value 12: ET_HURT is 11 and ET_RECOVER_RATE is 13, so casting 12 to
        /// this enum gives an unnamed value.
        /// </summary>
        ET_RECOVER_RATE = 13,
        ET_REBORN = 14,
        ET_REMOVE_POISON = 15,
        ET_REMOVE_PALSY = 16,
        ET_REMOVE_SLEEP = 17,
        ET_REMOVE_CHAOS = 18,
        ET_REMOVE_SILENCE = 19,
        ET_REMOVE_SLOW_DOWN = 20,
        ET_REMOVE_WEAK = 21,
        ET_REMOVE_ALL_NEGATIVE_STATUS = 22,
        /// <summary>
        /// The rate members 23 to 39 and the flat members 40 to 56 list the same stats in the same
        /// order, so each flat member is its rate member plus 17, for example ET_CHG_HIT_RATE 32
        /// and ET_CHG_HIT 49. The AC, MR and MP pairs sit apart, at 57 to 62.
        /// </summary>
        ET_CHG_HP_RATE = 23,
        ET_CHG_STR_RATE = 24,
        ET_CHG_INT_RATE = 25,
        ET_CHG_AGI_RATE = 26,
        ET_CHG_SKILL_PENETRATE_RATE = 27,
        ET_CHG_ARMOR_BREAK_RATE = 28,
        ET_CHG_CRI_RATE = 29,
        ET_CHG_DODGE_RATE = 30,
        ET_CHG_CRI_RESIST_RATE = 31,
        ET_CHG_HIT_RATE = 32,
        ET_CHG_POISON_RESIST_RATE = 33,
        ET_CHG_PARALYSIS_RESIST_RATE = 34,
        ET_CHG_SLEEP_RESIST_RATE = 35,
        ET_CHG_CHAOS_RESIST_RATE = 36,
        ET_CHG_SILENCE_RESIST_RATE = 37,
        ET_CHG_SLOW_RESIST_RATE = 38,
        ET_CHG_WEAK_RESIST_RATE = 39,
        ET_CHG_HP = 40,
        ET_CHG_STR = 41,
        ET_CHG_INT = 42,
        ET_CHG_AGI = 43,
        ET_CHG_SKILL_PENETRATE = 44,
        ET_CHG_ARMOR_BREAK = 45,
        ET_CHG_CRI = 46,
        ET_CHG_DODGE = 47,
        ET_CHG_CRI_RESIST = 48,
        ET_CHG_HIT = 49,
        ET_CHG_POISON_RESIST = 50,
        ET_CHG_PARALYSIS_RESIST = 51,
        ET_CHG_SLEEP_RESIST = 52,
        ET_CHG_CHAOS_RESIST = 53,
        ET_CHG_SILENCE_RESIST = 54,
        ET_CHG_SLOW_RESIST = 55,
        ET_CHG_WEAK_RESIST = 56,
        ET_CHG_AC_RATE = 57,
        ET_CHG_MR_RATE = 58,
        ET_CHG_AC = 59,
        ET_CHG_MR = 60,
        ET_CHG_MP_RATE = 61,
        ET_CHG_MP = 62,
        /// <summary>
        /// From here on, each value is one more than the one before: ET_RESURRECT is 64, ET_HEAL
        /// 66, ET_CURE_ALL 74 and e_Type_Sleep 84. Inserting or reordering a member renumbers every
        /// member after it.
        /// </summary>
        ET_RECOVER_BY_MAX_HP_PERC = 63, ET_RESURRECT, ET_CHAOS_POISON, ET_HEAL, ET_CURE_POISON, ET_CURE_PALSY,
        ET_CURE_SLEEP, ET_CURE_CHAOS, ET_CURE_SILENCE, ET_CURE_SLOW, ET_CURE_WEAK, ET_CURE_ALL,
        ET_MAX_HP_DAMAGE, ET_CHG_MOVE_SPEED_RATE, ET_HOLD, ET_CHG_MOVE_SPEED_RATE_TO_CONTROL_BY_DIFF, ET_CHG_MOVE_SPEED_RATE_TO_ENEMY_BY_DIFF, ET_REMOVE_BLIND,
        ET_REMOVE_ALL_BAD_EFFECT, ET_REMOVE_HOLD, ET_REMOVE_STUN, e_Type_Sleep, e_Type_Sick, e_Type_Fine,
        e_Type_Stun, e_Type_CantBeHit, e_Type_CantLowerHP, e_Type_CantLowerMP, e_Type_Burn, e_Type_TauntHurt,
        e_Type_Thorn, e_Type_Counter, e_Type_PairAtk_ShunQin, e_Type_PairAtk_CheZai, e_Type_PairAtk_JianMo, e_Type_Back_PairAtk_ShunQin,
        e_Type_Back_PairAtk_CheZai, e_Type_Back_PairAtk_JianMo, e_Type_PairAtk_HaiNan, e_Type_Back_PairAtk_HaiNan, e_Type_PairAtk_DiJu, e_Type_Back_PairAtk_DiJu,
        e_Type_PairAtk_HePei, e_Type_Back_PairAtk_HePei, e_Type_PairAtk_BuDuiXiLie, e_Type_Back_PairAtk_BuDuiXiLie, e_Type_PairAtk_XinChao, e_Type_Back_PairAtk_XinChao,
        e_Type_PairAtk_XiuXian, e_Type_Back_PairAtk_XiuXian, e_Type_PairAtk_DuiXiTong, e_Type_Back_PairAtk_DuiXiTong, e_Type_PairAtk_DanZiRen, e_Type_Back_PairAtk_DanZiRen,
        /// <summary>
        /// The SubValueChg and AddValueChg groups list the same nine stats in the same order, so
        /// each Add member is its Sub member plus nine, for example e_Type_SubValueChg_HP 121 and
        /// e_Type_AddValueChg_HP 130.
        /// </summary>
        e_Type_Vanish, e_Type_CutOff, e_Type_UnSteal, e_Type_BearMark, e_Type_SubValueChg_HP, e_Type_SubValueChg_MP,
        e_Type_SubValueChg_Attack, e_Type_SubValueChg_Defence, e_Type_SubValueChg_MagicDefence, e_Type_SubValueChg_Math, e_Type_SubValueChg_Enchant, e_Type_SubValueChg_Action,
        e_Type_SubValueChg_Pierce, e_Type_AddValueChg_HP, e_Type_AddValueChg_MP, e_Type_AddValueChg_Attack, e_Type_AddValueChg_Defence, e_Type_AddValueChg_MagicDefence,
        e_Type_AddValueChg_Math, e_Type_AddValueChg_Enchant, e_Type_AddValueChg_Action, e_Type_AddValueChg_Pierce, e_Type_ForceBack, e_Type_NoBack,
        e_Type_NoBack_Kantuck, e_Type_Inactive, e_Type_InactiveSkill, e_Type_Assist, e_Type_Back_Assist, e_Type_FloorTaidu,
    }

	// 跟Item表EffectType同義
    public enum eItemEffectType : int
    {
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
		/// <summary>
		/// IET_RECOVER_SP gets the next implicit value, 17. The three ET_ names are aliases for IET
		/// members (3, 1 and 14). They do not equal the eEffectType members of the same names,
		/// where ET_REBORN is 14, ET_RECOVER 9 and ET_REMOVE_ALL_NEGATIVE_STATUS 22, so casting
		/// between the two enums does not match by name.
		/// </summary>
		IET_RECOVER_SP, ET_REBORN = IET_REBORN, ET_RECOVER = IET_RECOVER_HP_RATE, ET_REMOVE_ALL_NEGATIVE_STATUS = IET_REMOVE_ALL_NEGATIVE_STATUS,
    }

	public enum eJumpRewardType
	{
		JRT_MONEY = 0,
		JRT_EXP = 1,
		JRT_CARD = 2
	}

    public enum eRoleActionCommands : int
    {
        RAC_ATTACK = 0,
        RAC_USE_SKILL = 1,
        RAC_DEFENCE = 2,
        RAC_USE_ITEM = 3,
		RAC_USE_MERCENARY_SKILL = 4,
        /// <summary>
        /// RAC_MAX is 5, the number of commands listed above it.
        /// </summary>
        RAC_MAX = 5
    }
}
