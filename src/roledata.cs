/*
 * Tracks one battle participant's state: reward values, HP and MP capped by their maximums,
 * formation and position flags, and active status effects keyed by effect ID. Every effect change
 * goes through AddEffect or a Remove or Clear method. Each of these ends by recomputing the cached
 * stat bonus summed from all effects, which MaxHP and MaxMP add to the card's totals. Each call to
 * CheckNeedToRemoveEffects ages every effect by one round and expires effects either by round
 * count or, for sleep and sick, by a rising random chance. ClearBattleEffects drops every effect
 * except the floor effect that outlasts battle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RoleData
{

    public string Name;
    // 打死可以得到的东西
    public int giveMoney = 0;
    public int giveExp = 0;
    public bool giveCard = false;
    // Character Info
    public CardInfo m_CardInfo;

    // 角色的HP;MP
    private int m_HP;
    private int m_MP;

    //角色编队的2D位置
    public uint m_RolePos;
    // 是否为玩家
    public bool bIsPlayer = false;
    //是否为佣兵
    public bool bIsMercenary = false;

    public bool isBoss;


    // 原始技能
    public SkillTableData[] roleSkillDatas;

    // Battle Attribute
    public bool m_InDefence = false;
    
    // 所在的行 : true:后排 false:前排
    public bool m_IsBackLine = false;

    //3D 位置
    public UnityEngine.Vector3 m_BattlePosition;

    //本回合已经行动
    public bool m_HadTakenAction = false;

    #region 效果相关

    /// <summary>
    /// Keyed by EffectID, so a role holds at most one effect of each type. Entries are only removed
    /// after enumeration ends, because the methods below collect IDs first; removing during a
    /// foreach over this dictionary throws.
    /// </summary>
    public Dictionary<int, EffectInfo> m_MyEffects = new Dictionary<int, EffectInfo>();

    /// <summary>
    /// Cached sum of the effect stat bonuses. It stays null until first read through
    /// TotalEffectValues and is rebuilt in place after every effect change.
    /// </summary>
    private CharacterValues totalEffectValues = null;

    #endregion

    #region 属性

    public int HP
    {
        get { return m_HP; }
        // Only the upper bound is enforced: values above MaxHP are cut to MaxHP, while zero or
        // negative values are stored as given. Because MaxHP depends on effects, removing an
        // HP-raising effect does not lower m_HP by itself.
        set
        {
            if (value > MaxHP)
            {
                m_HP = MaxHP;
            }
            else
            {
                m_HP = value;
            }
        }
    }

    public int MaxHP
    {
        // Card total plus effect bonus, rounded half away from zero. For example, 100 + 12.5 gives
        // 113, where default banker's rounding would give 112.
        get { return (int)System.Math.Round(m_CardInfo.TotalValues.HP + TotalEffectValues.HP, System.MidpointRounding.AwayFromZero); }
    }

    public int MP
    {
        get { return m_MP; }
        // Same one-sided clamp as HP, against MaxMP.
        set
        {
            if (value > MaxMP)
            {
                m_MP = MaxMP;
            }
            else
            {
                m_MP = value;
            }
        }
    }

    public int MaxMP
    {
        // Rounded the same way as MaxHP, so 50 + 0.5 gives 51.
        get { return (int)System.Math.Round(m_CardInfo.TotalValues.MP + TotalEffectValues.MP, System.MidpointRounding.AwayFromZero); }
    }

    /// <summary>
    /// 所有效果产生的当前上限增加值的和
    /// </summary>
    public CharacterValues TotalEffectValues
    {
        get
        {
            // The first read builds the cache. Later reads return the object that the effect
            // methods keep up to date.
            if (totalEffectValues == null)
            {
                RecalculateTotalEffectValues();
            }
            return totalEffectValues;
        }
    }

    #endregion

    #region 方法

    private void RecalculateTotalEffectValues()
    {
        // The existing object is reused and reset before summing, so the result reflects only the
        // current contents of m_MyEffects. With no effects the bonus is the reset value.
        if (totalEffectValues == null)
        {
            totalEffectValues = new CharacterValues();
        }

        totalEffectValues.Reset();
        // Each effect's contribution comes from RoleSkillEffectMgr and is derived from the card's
        // base, equipment and total values, not from the role's current HP or MP.
        foreach (KeyValuePair<int, EffectInfo> kvp in m_MyEffects)
        {
            //状态里面会引起基本属性变化的效果，按比例来
            totalEffectValues += RoleSkillEffectMgr.Instance.ChangeCharacterValueEffect(kvp.Value.data, m_CardInfo.BaseValues, m_CardInfo.EquipmentValues, m_CardInfo.TotalValues);
        }
    }

    /// <summary>
    /// Replaces any effect with the same ID and applies the exclusion rules between effect types.
    /// For burn it fixes the damage now from the attacker and skill, then recomputes the stat
    /// bonus.
    /// </summary>
    public void AddEffect(EffectData effect, RoleData attackerData, SkillTableData attackerSkillData)
    {
        // Removing the old entry first lets the Add below succeed. It also means re-applying an
        // effect restarts its round count at 0.
        if (m_MyEffects.ContainsKey(effect.EffectID))
        {
            m_MyEffects.Remove(effect.EffectID);
        }
        // Sleep and Sick are refused while Fine is active. The method returns before anything is
        // added or recomputed.
        if (effect.EffectID == (int)BattlePlayCommonDefine.eEffectType.e_Type_Sleep ||
            effect.EffectID == (int)BattlePlayCommonDefine.eEffectType.e_Type_Sick)
        {
            if (m_MyEffects.ContainsKey((int)BattlePlayCommonDefine.eEffectType.e_Type_Fine))
            {
                return;
            }
        }
        // Stun and CantBeHit replace each other. CantLowerHP removes CantLowerMP, but not the
        // other way round.
        if (effect.EffectID == (int)BattlePlayCommonDefine.eEffectType.e_Type_Stun)
        {
            m_MyEffects.Remove((int)BattlePlayCommonDefine.eEffectType.e_Type_CantBeHit);
        }
        else if (effect.EffectID == (int)BattlePlayCommonDefine.eEffectType.e_Type_CantBeHit)
        {
            m_MyEffects.Remove((int)BattlePlayCommonDefine.eEffectType.e_Type_Stun);
        }
        else if (effect.EffectID == (int)BattlePlayCommonDefine.eEffectType.e_Type_CantLowerHP)
        {
            m_MyEffects.Remove((int)BattlePlayCommonDefine.eEffectType.e_Type_CantLowerMP);
        }
        else if (RoleSkillEffectMgr.Instance.IsChgCharacterBaseValueEffect(effect))
        {
            m_MyEffects.Remove(effect.EffectID);
        }

        EffectInfo effectInfo = new EffectInfo();
        effectInfo.data = effect;
        effectInfo.passRounds = 0;

        // Burn damage is computed once, at apply time, from the attacker, the skill and this
        // target. It is scaled by the effect's percent slot and rounded half away from zero, so a
        // base of 151 with percent 0.5 gives 76.
        if (effect.EffectID == (int)BattlePlayCommonDefine.eEffectType.e_Type_Burn)
        {
            //河神 添加火烧效果时计算伤害
            float hurt = RoleSkillEffectMgr.Instance.GetMagicSkillBaseMK(attackerData, attackerSkillData, this, 0f);
            float percent = effect.EffectValues[(int)EffectValueUtil.eEffectValueData.ePercent];
            hurt *= percent;
            effectInfo.hurtValue = (int)System.Math.Round(hurt, System.MidpointRounding.AwayFromZero);
        }

        // Add cannot meet a duplicate key here, because any entry with this ID was removed at the
        // top of the method.
        m_MyEffects.Add(effect.EffectID, effectInfo);

        // Recomputing here makes MaxHP and MaxMP include the new effect's bonus right away.
        RecalculateTotalEffectValues();
    }

    /// <summary>
    /// Removing an absent ID does nothing to the dictionary, but the bonus is still recomputed.
    /// </summary>
    public void RemoveEffect(int EffectID)
    {
        m_MyEffects.Remove(EffectID);
        RecalculateTotalEffectValues();
    }

    public void RemoveAllBadEffects()
    {
        // IDs are gathered first and removed after the loop, because removing while enumerating
        // the dictionary throws.
        List<int> badEffectList = new List<int>();
        foreach (KeyValuePair<int, EffectInfo> kvp in m_MyEffects)
        {
            if (RoleSkillEffectMgr.Instance.IsBadStatusEffect(kvp.Value.data))
            {
                badEffectList.Add(kvp.Value.data.EffectID);
            }
        }

        foreach (int EffectID in badEffectList)
        {
            m_MyEffects.Remove(EffectID);
        }

        RecalculateTotalEffectValues();
    }

    /// <summary>
    /// 清除所有效果
    /// </summary>
    public void RemoveAllEffects()
    {
        m_MyEffects.Clear();

        RecalculateTotalEffectValues();
    }

    /// <summary>
    /// Compares each stored effect's own ID rather than looking up the key. Entries are stored
    /// under that ID, so this matches GetEffectInfo's key lookup.
    /// </summary>
    public bool EffectExists(BattlePlayCommonDefine.eEffectType type)
    {
        foreach (KeyValuePair<int, EffectInfo> kvp in m_MyEffects)
        {
            if (kvp.Value.data.EffectID == (int)type)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 检测此角色是否被某种 状态 所诅咒
    /// </summary>
    public EffectInfo GetEffectInfo(BattlePlayCommonDefine.eEffectType type)
    {
        // Returns null when the role does not have the effect.
        EffectInfo MyEffectInfo = null;
        if (m_MyEffects.TryGetValue((int)type, out MyEffectInfo))
        {
            return MyEffectInfo;
        }
        return null;
    }

    /// <summary>
    /// True as soon as any active effect counts as a bad status for RoleSkillEffectMgr. Returns
    /// false when there are no effects.
    /// </summary>
    public bool HasBadStatus()
    {
        foreach (KeyValuePair<int, EffectInfo> kvp in m_MyEffects)
        {
            if (RoleSkillEffectMgr.Instance.IsBadStatusEffect(kvp.Value.data))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The highest EffectID among base-value effects whose eValue slot is negative, or -1 when
    /// there are none. For example, ID 40 with value -5 and ID 55 with value +5 give 40.
    /// </summary>
    public int MaxBadChgCharacterValueEffectID
    {
        get
        {
            int maxEffectID = -1;
            foreach (KeyValuePair<int, EffectInfo> kvp in m_MyEffects)
            {
                if (RoleSkillEffectMgr.Instance.IsChgCharacterBaseValueEffect(kvp.Value.data)
                    && kvp.Value.data.EffectValues[(int)EffectValueUtil.eEffectValueData.eValue] < 0
                    && kvp.Value.data.EffectID > maxEffectID)
                {
                    maxEffectID = kvp.Value.data.EffectID;
                }
            }

            return maxEffectID;
        }
    }


    #region 检查哪些状态需要被清除

    /// <summary>
    /// 检查，根据回合数清除状态
    /// </summary>
    public void CheckNeedToRemoveEffects()
    {
        // Expired IDs are gathered here and removed after the loop, for the same enumeration
        // reason as above.
        List<int> needRemoveList = new List<int>();
        foreach (KeyValuePair<int, EffectInfo> kvp in m_MyEffects)
        {
            // Every effect ages by one round on each call, including effects this method never
            // expires. Changing a field of the EffectInfo object does not modify the dictionary,
            // so it is allowed inside the loop.
            kvp.Value.passRounds++;
            // These IDs expire by the eRound slot. With eRound 2, the first call raises passRounds
            // to 1 and keeps the effect, and the second call reaches 2 and removes it. An eRound
            // of 0 or 1 removes the effect on the first call.
            if ((kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_TauntHurt)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_Thorn)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_Fine)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_Counter)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_PairAtk_ShunQin)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_PairAtk_CheZai)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_PairAtk_JianMo)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_Back_PairAtk_ShunQin)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_Back_PairAtk_CheZai)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_Back_PairAtk_JianMo)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_PairAtk_HaiNan)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_Back_PairAtk_HaiNan)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_PairAtk_DiJu)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_Back_PairAtk_DiJu)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_PairAtk_HePei)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_Back_PairAtk_HePei)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_PairAtk_BuDuiXiLie)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_Back_PairAtk_BuDuiXiLie)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_PairAtk_XinChao)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_Back_PairAtk_XinChao)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_PairAtk_XiuXian)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_Back_PairAtk_XiuXian)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_PairAtk_DuiXiTong)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_Back_PairAtk_DuiXiTong)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_PairAtk_DanZiRen)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_Back_PairAtk_DanZiRen)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_Vanish)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_Stun)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_CantBeHit)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_CantLowerHP)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_CantLowerMP)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_CutOff)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_UnSteal)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_BearMark)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_SubValueChg_HP)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_SubValueChg_MP)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_SubValueChg_Attack)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_SubValueChg_Defence)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_SubValueChg_MagicDefence)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_SubValueChg_Math)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_SubValueChg_Enchant)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_SubValueChg_Action)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_SubValueChg_Pierce)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_AddValueChg_HP)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_AddValueChg_MP)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_AddValueChg_Attack)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_AddValueChg_Defence)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_AddValueChg_MagicDefence)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_AddValueChg_Math)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_AddValueChg_Enchant)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_AddValueChg_Action)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_AddValueChg_Pierce)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_ForceBack)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_NoBack)
                 || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_NoBack_Kantuck)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_Inactive)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_InactiveSkill)
                )
            {
                //以回合数判断
                if (kvp.Value.passRounds >= (int)kvp.Value.data.EffectValues[(int)EffectValueUtil.eEffectValueData.eRound])
                {
                    needRemoveList.Add(kvp.Key);
                }
            }
            else if ((kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_Assist)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_Back_Assist)
                )
            {
                // Assist effects use the eValue slot as their round limit instead of eRound.
                if (kvp.Value.passRounds >= (int)kvp.Value.data.EffectValues[(int)EffectValueUtil.eEffectValueData.eValue])
                {
                    needRemoveList.Add(kvp.Key);
                }
            }
            else if ((kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_Sleep)
                || (kvp.Key == (int)BattlePlayCommonDefine.eEffectType.e_Type_Sick)
                )
            {
                //睡眠和定身以比例来判断
                int percent = UnityEngine.Random.Range(1, 101);
                // Random.Range with int bounds excludes the upper bound, so percent runs from 1 to
                // 100 and "percent <= 30" is a 30% chance. The removal chance rises from 30% to
                // 50% to 70%, then stays at 90% from the fourth round on.
                if (kvp.Value.passRounds == 1)
                {
                    if (percent <= 30)
                    {
                        needRemoveList.Add(kvp.Key);
                    }
                }
                else if (kvp.Value.passRounds == 2)
                {
                    if (percent <= 50)
                    {
                        needRemoveList.Add(kvp.Key);
                    }
                }
                else if (kvp.Value.passRounds == 3)
                {
                    if (percent <= 70)
                    {
                        needRemoveList.Add(kvp.Key);
                    }
                }
                else
                {
                    if (percent <= 90)
                    {
                        needRemoveList.Add(kvp.Key);
                    }
                }
            }
        }

        // Effects that match none of the lists, burn among them, are never expired here. They stay
        // until a Remove or Clear method drops them.
        foreach (int EffectID in needRemoveList)
        {
            m_MyEffects.Remove(EffectID);
        }

        // Recomputed after the removals so MaxHP and MaxMP no longer include the expired effects.
        RecalculateTotalEffectValues();
    }

    /// <summary>
    /// 清除战斗中状态，保留战斗后持续的状态
    /// </summary>
    public void ClearBattleEffects()
    {
        List<int> needRemoveList = new List<int>();
        foreach (KeyValuePair<int, EffectInfo> kvp in m_MyEffects)
        {
            // Only the FloorTaidu effect survives. Every other entry, good or bad, is removed.
            if (kvp.Value.data.EffectID != (int)BattlePlayCommonDefine.eEffectType.e_Type_FloorTaidu)
            {
                needRemoveList.Add(kvp.Key);
            }
        }

        foreach (int EffectID in needRemoveList)
        {
            m_MyEffects.Remove(EffectID);
        }

        RecalculateTotalEffectValues();
    }

    #endregion

    #endregion
}
