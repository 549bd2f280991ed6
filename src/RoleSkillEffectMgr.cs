/// <summary>
/// 角色buff(效果，技能效果，技能，药水)的计算类
/// 包含角色属性(攻击力，防御力，移动速度...)的变化计算
/// 移动类的计算类
/// </summary>

using UnityEngine;
using System;
/// <summary>
/// Battle rules for skills and effects: it classifies effect IDs, decides whether a role can be a
/// skill's target, rolls status resistance, turns stat effects into stat deltas and computes the
/// base physical and magic amounts with their multipliers. Besides the shared instance it holds no
/// state, so each method depends only on its arguments and, in ResistBadStatus, on Unity's random
/// generator.
/// </summary>
public class RoleSkillEffectMgr
{
	//-----------------------
	//singleton
	private static RoleSkillEffectMgr _instance = null;
	
	
	/// <summary>
	/// Public, so code can create instances besides Instance; with no instance fields they all
	/// behave the same.
	/// </summary>
	public RoleSkillEffectMgr()
	{
		
	}
	
	public static RoleSkillEffectMgr Instance
	{
		get{
			// Created on the first read of Instance and returned unchanged on every later read.
			if( _instance == null )
			{
				_instance = new RoleSkillEffectMgr();
			}
			return _instance;
		}
	}
	
	
	/// <summary>
	/// An effect is harmful if it is one of the seven listed status ailments, or a stat-change
	/// effect whose first value is negative. For example, ET_CHG_STR with EffectValues[0] of -10 is
	/// bad, and with 10 or 0 it is not. SkillIsBadToTarget builds on this test.
	/// </summary>
	public bool IsBadStatusEffect(EffectData effect)
	{
	    //==================
        if( effect.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_POISON ||
            effect.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_PALSY ||
            effect.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_SLEEP ||
            effect.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_CHAOS ||
            effect.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_SILENCE ||
            effect.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_SLOW_DOWN ||
            effect.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_WEAK 
        )
        {
            return true;
        }
        //==================
        if( IsChgCharacterBaseValueEffect(effect) )
        {
            // Only a strictly negative first value marks a stat change as a debuff;
            // ResistBadStatus applies the same sign test.
            if( effect.EffectValues[0] < 0)
                return true;
        }
        //==================
        return false;
    }
    
    /// <summary>
    /// Casts the raw ID to the enum, so callers holding an EffectData and callers holding a type
    /// share one list.
    /// </summary>
    public bool IsShowAffectValueMsgEffect(EffectData effect)
    {
	    //==================
        return IsShowAffectValueMsgEffectType((BattlePlayCommonDefine.eEffectType)effect.EffectID);
    }
    
    /// <summary>
    /// True only for ET_HURT, ET_RECOVER and ET_RECOVER_RATE; every other type returns false.
    /// </summary>
    public bool IsShowAffectValueMsgEffectType(BattlePlayCommonDefine.eEffectType type)
    {
	    //==================
        if(
            type == BattlePlayCommonDefine.eEffectType.ET_HURT || //魔法，物理吸收类技能的吸取到的道具产生的伤害值
            type == BattlePlayCommonDefine.eEffectType.ET_RECOVER || //治疗性技能等产生的HP恢复
            type == BattlePlayCommonDefine.eEffectType.ET_RECOVER_RATE //背包道具治疗性技能等产生的HP恢复，按HP比值
        )
        {
            return true;
        }
        //==================
        return false;
    }
    
    
    
    /// <summary>
    /// 改变角色基本属性的Effect判断
    /// 有些Effect可以被Dispel
    /// </summary>
    public bool IsChgCharacterBaseValueEffect(EffectData effect)
    {
	    //==================
        return IsChgCharacterBaseValueEffectType( (BattlePlayCommonDefine.eEffectType)effect.EffectID );
    }
    
    /// <summary>
    /// Membership test over the stat-change types, in flat and percentage forms. ResistBadStatus
    /// lists the same types in its switch and ChangeCharacterValueEffect has a case for each. A
    /// type added here without a case there gets an empty delta, and in ResistBadStatus it is
    /// rolled against zero resistance.
    /// </summary>
    public bool IsChgCharacterBaseValueEffectType(BattlePlayCommonDefine.eEffectType type)
    {
	    //==================
        if(
            type == BattlePlayCommonDefine.eEffectType.ET_CHG_HP_RATE ||
            type == BattlePlayCommonDefine.eEffectType.ET_CHG_STR_RATE ||
            type == BattlePlayCommonDefine.eEffectType.ET_CHG_INT_RATE ||
            type == BattlePlayCommonDefine.eEffectType.ET_CHG_AGI_RATE ||
            
            type == BattlePlayCommonDefine.eEffectType.ET_CHG_SKILL_PENETRATE_RATE ||
            type == BattlePlayCommonDefine.eEffectType.ET_CHG_ARMOR_BREAK_RATE ||
            type == BattlePlayCommonDefine.eEffectType.ET_CHG_CRI_RATE ||
            type == BattlePlayCommonDefine.eEffectType.ET_CHG_DODGE_RATE ||
            type == BattlePlayCommonDefine.eEffectType.ET_CHG_CRI_RESIST_RATE ||
            type == BattlePlayCommonDefine.eEffectType.ET_CHG_HIT_RATE ||
            
            type == BattlePlayCommonDefine.eEffectType.ET_CHG_POISON_RESIST_RATE ||
            type == BattlePlayCommonDefine.eEffectType.ET_CHG_PARALYSIS_RESIST_RATE ||
            type == BattlePlayCommonDefine.eEffectType.ET_CHG_SLEEP_RESIST_RATE ||
            type == BattlePlayCommonDefine.eEffectType.ET_CHG_CHAOS_RESIST_RATE ||
            type == BattlePlayCommonDefine.eEffectType.ET_CHG_SILENCE_RESIST_RATE ||
            type == BattlePlayCommonDefine.eEffectType.ET_CHG_SLOW_RESIST_RATE ||
            type == BattlePlayCommonDefine.eEffectType.ET_CHG_WEAK_RESIST_RATE ||
            
            type == BattlePlayCommonDefine.eEffectType.ET_CHG_AC_RATE ||
            type == BattlePlayCommonDefine.eEffectType.ET_CHG_MR_RATE ||
            type == BattlePlayCommonDefine.eEffectType.ET_CHG_MP_RATE ||
            //-------------------
            type == BattlePlayCommonDefine.eEffectType.ET_CHG_HP ||
            type == BattlePlayCommonDefine.eEffectType.ET_CHG_STR ||
            type == BattlePlayCommonDefine.eEffectType.ET_CHG_INT ||
            type == BattlePlayCommonDefine.eEffectType.ET_CHG_AGI ||
            //-------------------
            type == BattlePlayCommonDefine.eEffectType.ET_CHG_SKILL_PENETRATE ||
            type == BattlePlayCommonDefine.eEffectType.ET_CHG_ARMOR_BREAK ||
            type == BattlePlayCommonDefine.eEffectType.ET_CHG_CRI ||
            type == BattlePlayCommonDefine.eEffectType.ET_CHG_DODGE ||
            type == BattlePlayCommonDefine.eEffectType.ET_CHG_CRI_RESIST ||
            type == BattlePlayCommonDefine.eEffectType.ET_CHG_HIT ||
            //-------------------
            type == BattlePlayCommonDefine.eEffectType.ET_CHG_POISON_RESIST ||
            type == BattlePlayCommonDefine.eEffectType.ET_CHG_PARALYSIS_RESIST ||
            type == BattlePlayCommonDefine.eEffectType.ET_CHG_CHAOS_RESIST ||
            type == BattlePlayCommonDefine.eEffectType.ET_CHG_SILENCE_RESIST ||
            type == BattlePlayCommonDefine.eEffectType.ET_CHG_SLOW_RESIST ||
            type == BattlePlayCommonDefine.eEffectType.ET_CHG_WEAK_RESIST ||
            //-------------------
            type == BattlePlayCommonDefine.eEffectType.ET_CHG_AC ||
            type == BattlePlayCommonDefine.eEffectType.ET_CHG_MR ||
            type == BattlePlayCommonDefine.eEffectType.ET_CHG_MP ||
            type == BattlePlayCommonDefine.eEffectType.ET_CHG_SLEEP_RESIST 
        )
        {
            return true;
        }
        
        return false;
    }
    //===========================================
    
    
    //獲得治療技能效果量
    public int GetEffectValueOfRecoverByRate(RoleData targetData , SkillTableData userSkillData)
    {
        // Adds MaxHP times value/100 for every ET_RECOVER_RATE slot of the skill, so two such
        // slots add together; other effect types contribute nothing, and a skill without one
        // yields 0.
        float effectValue = 0;
        foreach(EffectData iter in userSkillData.effectDatas)
        {
            if(iter.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_RECOVER_RATE)
            {
                effectValue += (float)(targetData.MaxHP) * (float)(iter.EffectValues[0] / 100);
                //効果の値１
			}
		}
        // Rounds half away from zero, so a sum of 262.5 becomes 263, where Math.Round's default
        // banker's rounding would give 262.
        int intEffectValue = (int)System.Math.Round((Double)effectValue, MidpointRounding.AwayFromZero); //四捨五入
        return intEffectValue;
    }
    //===========================================
    
    public bool RoleCanBeSkillTargetExists(RoleData[] datas , SkillTableData currentSkillData)
    {
        // True as soon as any role in datas qualifies; an empty array gives false, and null
        // entries never qualify because RoleCanBeSkillTarget returns false for null.
        foreach(RoleData iter in datas)
        {
            if( RoleCanBeSkillTarget( iter , currentSkillData) )
                return true;
        }
        return false;   
    }
    
    /// <summary>
    /// ロールが、実行技能の目標になるかどうかを確認する
    /// </summary>
    /// <param name="data"></param>
    /// <param name="currentSkillData"></param>
    /// <returns></returns>
	public bool RoleCanBeSkillTarget(RoleData data, SkillTableData currentSkillData)
    {
        // A null slot never qualifies as a target.
        if(data == null)
            return false;
        
        // ret only ever changes from false to true and the loop never breaks, so the role
        // qualifies if any one effect accepts it. For example, a skill with ET_HEAL and
        // ET_CURE_POISON still targets a poisoned role at full HP.
        bool ret = false;
        foreach(EffectData effectData in currentSkillData.effectDatas)
        {
            // IDs of zero or below mark unused effect slots; a skill whose slots are all unused
            // targets nobody.
            if( effectData.EffectID <= 0 ) //EffectDataがEffectNoneだったら、
            {								//Skillの１０つのEffectは空っぽ、
                continue;
            }
            else if( effectData.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_RESURRECT ) //復活ｽｷﾙハ
            {
                // Resurrection accepts only roles with HP at or below zero, the reverse of every
                // other branch.
                if(data.HP <= 0)
                {
                    ret = true;
                }
            }
            else if( data.HP > 0 )
            {
                // Every effect from here on needs a living role; these two IDs refuse only a role
                // that already has ET_CHAOS.
                if( effectData.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_PALSY ||//猛毒ｽｷﾙのEFFECT
                    effectData.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_CHAOS_POISON ) //猛毒ｽｷﾙのEFFECT
                {
                    if(!data.EffectExists(BattlePlayCommonDefine.eEffectType.ET_CHAOS))
                    {
                        ret = true;
                    }
                }
                else if( effectData.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_HEAL || //治療のｽｷﾙ
                    effectData.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_RECOVER_RATE ) //治療のｽｷﾙ
                {
                    // Healing effects need missing HP, so a role at full HP is not accepted by
                    // them.
                    if(data.HP < data.MaxHP)
                    {
                        ret = true;
                    }
                }
                else if( effectData.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_CURE_POISON ) //毒解除のｽｷﾙ
                {
                    // Each cure effect is accepted only when the role currently has the matching
                    // ailment, checked through EffectExists.
                    if( data.EffectExists(BattlePlayCommonDefine.eEffectType.ET_POISON) )
                    {
                        ret = true;
                    }
                }
                else if( effectData.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_CURE_PALSY ) //麻痹解除のｽｷﾙ
                {
                    if( data.EffectExists(BattlePlayCommonDefine.eEffectType.ET_PALSY) )
                    {
                        ret = true;
                    }
                }
                else if( effectData.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_CURE_SLEEP ) //睡眠解除のｽｷﾙ
                {
                    if( data.EffectExists(BattlePlayCommonDefine.eEffectType.ET_SLEEP) )
                    {
                        ret = true;
                    }
                }
                else if( effectData.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_CURE_CHAOS ) //混乱解除のｽｷﾙ
                {
                    if( data.EffectExists(BattlePlayCommonDefine.eEffectType.ET_CHAOS) )
                    {
                        ret = true;
                    }
                }
                else if( effectData.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_CURE_SILENCE ) //封解除のｽｷﾙ
                {
                    if( data.EffectExists(BattlePlayCommonDefine.eEffectType.ET_SILENCE) )
                    {
                        ret = true;
                    }
                }
                else if( effectData.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_CURE_SLOW ) //遲緩解除のｽｷﾙ
                {
                    if( data.EffectExists(BattlePlayCommonDefine.eEffectType.ET_SLOW_DOWN) )
                    {
                        ret = true;
                    }
                }
                else if( effectData.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_CURE_WEAK ) //虛弱解除のｽｷﾙ
                {
                    if( data.EffectExists(BattlePlayCommonDefine.eEffectType.ET_WEAK) )
                    {
                        ret = true;
                    }
                }
                else if( effectData.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_CURE_ALL )
                {
                    // Cure-all leaves the decision to the role's own HasBadStatus check.
                    if( data.HasBadStatus() )
                    {
                        ret = true;
                    }
                }
                else 
                {
                    // Any other effect, including damage and buffs, accepts any living role.
                    ret = true;
                }
            }
        }
        
        // False when no effect accepted the role, including a dead role facing only non-resurrect
        // effects.
        return ret;
	}

    
    public bool SkillHasSomeEffect(SkillTableData skillData , BattlePlayCommonDefine.eEffectType type)
    {
        // Linear scan that stops at the first slot carrying the ID.
        foreach(EffectData effectData in skillData.effectDatas)
        {
            if(effectData.EffectID == (int)type )
            {
                return true;
            }
        }
        return false;
    }
    
    public int EffectPosInSkill(SkillTableData skillData , BattlePlayCommonDefine.eEffectType type)
    {
        // Returns the index of the first slot holding the type.
        for(int i = 0 ; i < skillData.effectDatas.Length ; i++)
        {
            if(skillData.effectDatas[i].EffectID == (int)type )
            {
                return i;
            }
        }
        // -1 when no slot matches, so check the result before using it as an index.
        return -1;
    }
    
    public bool SkillIsBadToTarget(SkillTableData skilldata)
    {
        // True at the first slot that IsBadStatusEffect reports as bad or that deals max-HP
        // damage; otherwise false, including for a skill with only empty slots.
        foreach(EffectData effect in skilldata.effectDatas)
        {
            if( IsBadStatusEffect(effect) )
            {
                return true;
            }
            else if(effect.EffectID == (int)BattlePlayCommonDefine.eEffectType.ET_MAX_HP_DAMAGE)
            {//最大HPダメージの場合
                return true;
            }
        }
        return false;
    }
    
    
    /// <summary>
    /// 厄運効果のレジスト判定
    /// </summary>
    /// <param name="targetInfo"></param>
    /// <param name="effect"></param>
    /// <returns></returns>
    public bool ResistBadStatus(CardInfo targetInfo, EffectData effect)
    {
        // Both values stay 0 for effect types outside the switch, so resistance is 0, and because
        // the roll is at least 1 the method then always returns true.
        int effectValue = 0;    //厄運技能の値
        int characterValue = 0; //対象の抗性
        
        // For the seven status ailments, the first effect value is set against the matching
        // resistance in the target's card totals.
        switch ((BattlePlayCommonDefine.eEffectType)effect.EffectID)
        {
            case BattlePlayCommonDefine.eEffectType.ET_POISON:
                // The cast to int drops any fraction of the effect value.
                effectValue= (int)effect.EffectValues[0];
                characterValue = targetInfo.TotalValues.iPoisonResistance;
                break;
            case BattlePlayCommonDefine.eEffectType.ET_PALSY:
                effectValue= (int)effect.EffectValues[0];
                characterValue = targetInfo.TotalValues.iParalysisResistance;
                break;
            case BattlePlayCommonDefine.eEffectType.ET_SLEEP:
                effectValue= (int)effect.EffectValues[0];
                characterValue = targetInfo.TotalValues.iSleepResistance;
                break;
            case BattlePlayCommonDefine.eEffectType.ET_CHAOS:
                effectValue= (int)effect.EffectValues[0];
                characterValue = targetInfo.TotalValues.iChaosResistance;
                break;
            case BattlePlayCommonDefine.eEffectType.ET_SILENCE:
                effectValue= (int)effect.EffectValues[0];
                characterValue = targetInfo.TotalValues.iSilenceResistance;
                break;
            case BattlePlayCommonDefine.eEffectType.ET_SLOW_DOWN:
                effectValue= (int)effect.EffectValues[0];
                characterValue = targetInfo.TotalValues.iSlowResistance;
                break;
            case BattlePlayCommonDefine.eEffectType.ET_WEAK:
                effectValue= (int)effect.EffectValues[0];
                characterValue = targetInfo.TotalValues.iWeakResistance;
                break;
            case BattlePlayCommonDefine.eEffectType.ET_CHG_HP_RATE:
            case BattlePlayCommonDefine.eEffectType.ET_CHG_STR_RATE:
            case BattlePlayCommonDefine.eEffectType.ET_CHG_INT_RATE:
            case BattlePlayCommonDefine.eEffectType.ET_CHG_AGI_RATE:
            case BattlePlayCommonDefine.eEffectType.ET_CHG_SKILL_PENETRATE_RATE:
            case BattlePlayCommonDefine.eEffectType.ET_CHG_ARMOR_BREAK_RATE:
            case BattlePlayCommonDefine.eEffectType.ET_CHG_CRI_RATE:
            case BattlePlayCommonDefine.eEffectType.ET_CHG_DODGE_RATE:
            case BattlePlayCommonDefine.eEffectType.ET_CHG_CRI_RESIST_RATE:
            case BattlePlayCommonDefine.eEffectType.ET_CHG_HIT_RATE:
            case BattlePlayCommonDefine.eEffectType.ET_CHG_POISON_RESIST_RATE:
            case BattlePlayCommonDefine.eEffectType.ET_CHG_PARALYSIS_RESIST_RATE:
            case BattlePlayCommonDefine.eEffectType.ET_CHG_SLEEP_RESIST_RATE:
            case BattlePlayCommonDefine.eEffectType.ET_CHG_CHAOS_RESIST_RATE:
            case BattlePlayCommonDefine.eEffectType.ET_CHG_SILENCE_RESIST_RATE:
            case BattlePlayCommonDefine.eEffectType.ET_CHG_SLOW_RESIST_RATE:
            case BattlePlayCommonDefine.eEffectType.ET_CHG_WEAK_RESIST_RATE:
            case BattlePlayCommonDefine.eEffectType.ET_CHG_HP:
            case BattlePlayCommonDefine.eEffectType.ET_CHG_STR:
            case BattlePlayCommonDefine.eEffectType.ET_CHG_INT:
            case BattlePlayCommonDefine.eEffectType.ET_CHG_AGI:
            case BattlePlayCommonDefine.eEffectType.ET_CHG_SKILL_PENETRATE:
            case BattlePlayCommonDefine.eEffectType.ET_CHG_ARMOR_BREAK:
            case BattlePlayCommonDefine.eEffectType.ET_CHG_CRI:
            case BattlePlayCommonDefine.eEffectType.ET_CHG_DODGE:
            case BattlePlayCommonDefine.eEffectType.ET_CHG_CRI_RESIST:
            case BattlePlayCommonDefine.eEffectType.ET_CHG_HIT:
            case BattlePlayCommonDefine.eEffectType.ET_CHG_POISON_RESIST:
            case BattlePlayCommonDefine.eEffectType.ET_CHG_PARALYSIS_RESIST:
            case BattlePlayCommonDefine.eEffectType.ET_CHG_SLEEP_RESIST:
            case BattlePlayCommonDefine.eEffectType.ET_CHG_CHAOS_RESIST:
            case BattlePlayCommonDefine.eEffectType.ET_CHG_SILENCE_RESIST:
            case BattlePlayCommonDefine.eEffectType.ET_CHG_SLOW_RESIST:
            case BattlePlayCommonDefine.eEffectType.ET_CHG_WEAK_RESIST:
            case BattlePlayCommonDefine.eEffectType.ET_CHG_AC_RATE:
            case BattlePlayCommonDefine.eEffectType.ET_CHG_MR_RATE:
            case BattlePlayCommonDefine.eEffectType.ET_CHG_AC:
            case BattlePlayCommonDefine.eEffectType.ET_CHG_MR:
            case BattlePlayCommonDefine.eEffectType.ET_CHG_MP_RATE:
            case BattlePlayCommonDefine.eEffectType.ET_CHG_MP:
                // For stat changes only a negative first value is a debuff. Its chance comes from
                // EffectValues[2], and the target's resistance counts as 0, so the third value
                // alone sets the roll.
                if(effect.EffectValues[0] < 0) //厄運状態
                {
                    effectValue= (int)effect.EffectValues[2];
                    characterValue = 0;
                }
                else
                {
                    // A non-negative stat change is not a debuff, so it returns false without
                    // rolling.
                    Debug.LogWarning("This is not a bad status skill!");
                    return false;
                }
                break;
        }
        
        // Clamped to 0..100 so it acts as a percentage; for example, an effect value of 70 against
        // a resistance of 30 gives 40.
        int resistance = (effectValue - characterValue);
        if(resistance < 0)
        {
            resistance = 0;
        }
        else if(resistance > 100)
        {
            resistance = 100;
        }
        // Random.Range with int bounds excludes the upper bound, so the roll is 1 to 100. With
        // resistance 40, rolls 1 to 40 (40 in 100) return false and rolls 41 to 100 return true.
        // Resistance 100 always returns false, and 0 always returns true.
        int hitCount = UnityEngine.Random.Range(1, 101);
        if(hitCount <= resistance)
        {
            return false;
        }
        return true;
    } //bool ResistBadStatus()

    /// <summary>
    /// Effectが適用されていたら、角色属性を変更する
    /// 
    /// TotalValues属下の要素しか支援しない
    /// </summary>
    /// <returns></returns>
    public CharacterValues ChangeCharacterValueEffect(EffectData effect , CharacterValues baseValues , CharacterValues equipmentValues , CharacterValues totalValues)
    {
        // Returns a fresh delta with at most the one stat the effect touches set, not new totals;
        // effect types without a case return it untouched. A negative effect value produces a
        // negative change.
        CharacterValues valuesChg = new CharacterValues();
        switch ((BattlePlayCommonDefine.eEffectType)effect.EffectID)
        {
            //移動速度
            case BattlePlayCommonDefine.eEffectType.ET_SLOW_DOWN:
                // Slow and weak subtract a percentage of the current total, taken from
                // EffectValues[2]; speed-up and power-up add the percentage found in
                // EffectValues[1].
                valuesChg.Agi = -(totalValues.Agi * effect.EffectValues[2] / 100);
                break;
            case BattlePlayCommonDefine.eEffectType.ET_SPEED_UP:
                valuesChg.Agi = totalValues.Agi * effect.EffectValues[1] / 100;
                break;

            //攻擊力
            case BattlePlayCommonDefine.eEffectType.ET_WEAK:
                valuesChg.Str = -(totalValues.Str * effect.EffectValues[2] / 100); ;
                break;
            case BattlePlayCommonDefine.eEffectType.ET_POWER_UP:
                valuesChg.Str = totalValues.Str * effect.EffectValues[1] / 100;
                break;

            //以下は回復スキルの効果のＥｆｆｅｃｔについての実装
            case BattlePlayCommonDefine.eEffectType.ET_CHG_HP_RATE:
                // Percentage changes scale the base value: base Str 200 with ET_CHG_STR_RATE of 10
                // gives 200 × 10 × 0.01 = 20, and a value of -10 gives -20.
                valuesChg.HP = baseValues.HP * effect.EffectValues[0] * 0.01f;
                break;            
            case BattlePlayCommonDefine.eEffectType.ET_CHG_STR_RATE:
                valuesChg.Str = baseValues.Str * effect.EffectValues[0] * 0.01f;
                break;
            case BattlePlayCommonDefine.eEffectType.ET_CHG_INT_RATE:
                valuesChg.Int = baseValues.Int * effect.EffectValues[0] * 0.01f;
                break;
            case BattlePlayCommonDefine.eEffectType.ET_CHG_AGI_RATE:
                valuesChg.Agi = baseValues.Agi * effect.EffectValues[0] * 0.01f;
                break;
            case BattlePlayCommonDefine.eEffectType.ET_CHG_SKILL_PENETRATE_RATE:
                // Skill penetrate, armor break, crit resistance and hit rate percentages scale the
                // equipment values instead of the base values, so they give 0 when equipment
                // provides none of that stat.
                valuesChg.SkillPenetrate= equipmentValues.SkillPenetrate * effect.EffectValues[0] * 0.01f;
                break;
            case BattlePlayCommonDefine.eEffectType.ET_CHG_ARMOR_BREAK_RATE:
                valuesChg.ArmorBreak = equipmentValues.ArmorBreak * effect.EffectValues[0] * 0.01f;
                break;
            case BattlePlayCommonDefine.eEffectType.ET_CHG_CRI_RATE:
                valuesChg.Cri = baseValues.Cri * effect.EffectValues[0] * 0.01f;
                break;
            case BattlePlayCommonDefine.eEffectType.ET_CHG_DODGE_RATE:
                valuesChg.Dodge = baseValues.Dodge * effect.EffectValues[0] * 0.01f;
                break;
            case BattlePlayCommonDefine.eEffectType.ET_CHG_CRI_RESIST_RATE:
                valuesChg.CriResistance = equipmentValues.CriResistance * effect.EffectValues[0] * 0.01f;
                break;
            case BattlePlayCommonDefine.eEffectType.ET_CHG_HIT_RATE:
                valuesChg.HitRate = equipmentValues.HitRate * effect.EffectValues[0] * 0.01f;
                break;
            case BattlePlayCommonDefine.eEffectType.ET_CHG_POISON_RESIST_RATE:
                valuesChg.PoisonResistance = baseValues.PoisonResistance * effect.EffectValues[0] * 0.01f;
                break;
            case BattlePlayCommonDefine.eEffectType.ET_CHG_PARALYSIS_RESIST_RATE:
                valuesChg.ParalysisResistance = baseValues.ParalysisResistance * effect.EffectValues[0] * 0.01f;
                break;
            case BattlePlayCommonDefine.eEffectType.ET_CHG_SLEEP_RESIST_RATE:
                valuesChg.SleepResistance = baseValues.SleepResistance * effect.EffectValues[0] * 0.01f;       
                break;
            case BattlePlayCommonDefine.eEffectType.ET_CHG_CHAOS_RESIST_RATE:
                valuesChg.ChaosResistance = baseValues.ChaosResistance * effect.EffectValues[0] * 0.01f;     
                break;
            case BattlePlayCommonDefine.eEffectType.ET_CHG_SILENCE_RESIST_RATE:
                valuesChg.SilenceResistance = baseValues.SilenceResistance * effect.EffectValues[0] * 0.01f;     
                break;
            case BattlePlayCommonDefine.eEffectType.ET_CHG_SLOW_RESIST_RATE:
                valuesChg.SlowResistance = baseValues.SlowResistance * effect.EffectValues[0] * 0.01f;          
                break;
            case BattlePlayCommonDefine.eEffectType.ET_CHG_WEAK_RESIST_RATE:
                valuesChg.WeakResistance = baseValues.WeakResistance * effect.EffectValues[0] * 0.01f;          
                break;
            case BattlePlayCommonDefine.eEffectType.ET_CHG_HP:
                // Flat changes copy the first effect value unchanged, so ET_CHG_HP of 50 gives an
                // HP delta of 50 whatever the role's stats.
                valuesChg.HP = effect.EffectValues[0];
                break;
            case BattlePlayCommonDefine.eEffectType.ET_CHG_STR:
                valuesChg.Str = effect.EffectValues[0];
                break;
            case BattlePlayCommonDefine.eEffectType.ET_CHG_INT:
                valuesChg.Int = effect.EffectValues[0];               
                break;
            case BattlePlayCommonDefine.eEffectType.ET_CHG_AGI:
                valuesChg.Agi = effect.EffectValues[0];               
                break;
            case BattlePlayCommonDefine.eEffectType.ET_CHG_SKILL_PENETRATE:
                valuesChg.SkillPenetrate= effect.EffectValues[0];               
                break;
            case BattlePlayCommonDefine.eEffectType.ET_CHG_ARMOR_BREAK:
                valuesChg.ArmorBreak = effect.EffectValues[0];               
                break;
            case BattlePlayCommonDefine.eEffectType.ET_CHG_CRI:
                valuesChg.Cri = effect.EffectValues[0];               
                break;                
            case BattlePlayCommonDefine.eEffectType.ET_CHG_DODGE:
                valuesChg.Dodge = effect.EffectValues[0];               
                break;
            case BattlePlayCommonDefine.eEffectType.ET_CHG_CRI_RESIST:
                valuesChg.CriResistance = effect.EffectValues[0];               
                break;
            case BattlePlayCommonDefine.eEffectType.ET_CHG_HIT:
                valuesChg.HitRate = effect.EffectValues[0];               
                break;
            case BattlePlayCommonDefine.eEffectType.ET_CHG_POISON_RESIST:
                valuesChg.PoisonResistance = effect.EffectValues[0];               
                break;
            case BattlePlayCommonDefine.eEffectType.ET_CHG_PARALYSIS_RESIST:
                valuesChg.ParalysisResistance = effect.EffectValues[0];               
                break;
            case BattlePlayCommonDefine.eEffectType.ET_CHG_SLEEP_RESIST:
                valuesChg.SleepResistance = effect.EffectValues[0];               
                break;
            case BattlePlayCommonDefine.eEffectType.ET_CHG_CHAOS_RESIST:
                valuesChg.ChaosResistance = effect.EffectValues[0];               
                break;
            case BattlePlayCommonDefine.eEffectType.ET_CHG_SILENCE_RESIST:
                valuesChg.SilenceResistance = effect.EffectValues[0];               
                break;
            case BattlePlayCommonDefine.eEffectType.ET_CHG_SLOW_RESIST:
                valuesChg.SlowResistance = effect.EffectValues[0];               
                break;
            case BattlePlayCommonDefine.eEffectType.ET_CHG_WEAK_RESIST:
                valuesChg.WeakResistance = effect.EffectValues[0];               
                break;
            case BattlePlayCommonDefine.eEffectType.ET_CHG_AC_RATE:
                // AC, MR and MP percentages scale the base values, like the core stats above.
                valuesChg.AC = baseValues.AC * effect.EffectValues[0] * 0.01f;               
                break;
            case BattlePlayCommonDefine.eEffectType.ET_CHG_MR_RATE:
                valuesChg.MR = baseValues.MR * effect.EffectValues[0] * 0.01f;               
                break;
            case BattlePlayCommonDefine.eEffectType.ET_CHG_AC:
                valuesChg.AC = effect.EffectValues[0];               
                break;
            case BattlePlayCommonDefine.eEffectType.ET_CHG_MR:
                valuesChg.MR = effect.EffectValues[0];               
                break;
            case BattlePlayCommonDefine.eEffectType.ET_CHG_MP_RATE:
                valuesChg.MP = baseValues.MP * effect.EffectValues[0] * 0.01f;               
                break;
            case BattlePlayCommonDefine.eEffectType.ET_CHG_MP:
                valuesChg.MP = effect.EffectValues[0];               
                break;
                
        }
        return valuesChg;   
    }
    
    
    /// <summary>
    /// 指定した属性と攻撃対象の属性が合致する場合、属性補正値を返す
    /// </summary>
    /// <returns></returns>
    public float GetRestraintIntensity(RoleData attackerData , RoleData beAttackedRoleData)
    {
        // Applies only when an attacker is given and its Restraint equals the defender's card ID;
        // in every other case it returns 1, leaving the amount unchanged. beAttackedRoleData is
        // read without a null check, so it must be set whenever an attacker is given.
        if(attackerData != null)
        {
            if( attackerData.m_CardInfo.data.Restraint == beAttackedRoleData.m_CardInfo.ID)
            {
                // RestraintIntensity is a percentage and the float divisor keeps the fraction, so
                // 150 returns 1.5.
                return attackerData.m_CardInfo.data.RestraintIntensity / 100f;
            }
        }
        return 1f;
    } //GetRestraintIntensity
    
    /// <summary>
    /// 指定した技が攻撃対象の職業には指定の強度で効くとき属性補正値を返す
    /// </summary>
    /// <returns></returns>
    public float GetJobAgainstIntensity(SkillTableData currentSkillData, RoleData beAttackedRoleData)
    {
        float retnFloat = 1f;
        // When the defender's Job equals the skill's AgainstType, intensities 1 to 4 map to 1.25,
        // 1.50, 1.75 and 2.00; any other intensity, or a job mismatch, keeps 1.
        if( beAttackedRoleData.m_CardInfo.data.Job == currentSkillData.AgainstType )
        { //攻撃対象の職業が指定の場合
            switch(currentSkillData.AgainstTypeIntensity)
            {
                case 1:
                    retnFloat = 1.25f;
                    break;
                case 2:
                    retnFloat = 1.50f;
                    break;
                case 3:
                    retnFloat = 1.75f;
                    break;
                case 4:
                    retnFloat = 2.00f;
                    break;
                default:
                    break;
            }
        }
        return retnFloat;
    } //GetJobAgainstIntensity

    /// <summary>
    /// 指定した属性(poison,cs,stun等の状態異常)と攻撃対象の状態が合致する場合、属性補正値を返す
    /// </summary>
    /// <returns></returns>
    public float GetSkillPropertyAgainstIntensity(RoleData targetData, SkillTableData currentSkillData)
    {
        float retnFloat = 1f;
        // Property values 1 to 4 pair with ET_POISON, ET_WEAK, ET_SLOW_DOWN and ET_PALSY on the
        // target. A match gives 1.5; any other property, or a target without that ailment, gives
        // 1.
        switch(currentSkillData.Property)
        {
            case 1:
                if( targetData.EffectExists(BattlePlayCommonDefine.eEffectType.ET_POISON) )
                    retnFloat = 1.5f;
                break;
            case 2:
                if( targetData.EffectExists(BattlePlayCommonDefine.eEffectType.ET_WEAK) )
                    retnFloat = 1.5f;
                break;
            case 3:
                if( targetData.EffectExists(BattlePlayCommonDefine.eEffectType.ET_SLOW_DOWN) )
                    retnFloat = 1.5f;
                break;
            case 4:
                if( targetData.EffectExists(BattlePlayCommonDefine.eEffectType.ET_PALSY) )
                    retnFloat = 1.5f;
                break;
        }
        return retnFloat;
    } //GetSkillPropertyAgainstIntensity
    
    /// <summary>
    /// ダメージもしくは回復の最小値を取得する(物理計算部分)
    /// </summary>
    /// <returns></returns>
    public float GetBodySkillBaseCK(RoleData attackerData , SkillTableData attackerSkillData , RoleData beAttackedRoleData , float inputStr = 0)
    {
        // With a null attacker, restraint is 1, armor break is 0 and no weapon is added, so the
        // result rests on inputStr and the defender-side multipliers alone.
        float restraintIntensity = GetRestraintIntensity(attackerData , beAttackedRoleData);
        
        float attackerStr = inputStr;
        float armorBreakValue = 0;//アーマーブレークの加算値
        
        if(attackerData != null)
        {
            // A present attacker replaces inputStr with its card total plus its active effect
            // totals, so inputStr is used only when attackerData is null.
            attackerStr = attackerData.m_CardInfo.TotalValues.Str + attackerData.TotalEffectValues.Str;
            armorBreakValue = attackerData.m_CardInfo.TotalValues.ArmorBreak + attackerData.TotalEffectValues.ArmorBreak;
        }
        
        float equipStr = 0;
        if( attackerData != null )
        {
            // Only players add the weapon in equipment slot 0, valued by its level and rank;
            // enemies and an empty slot add 0.
            if( attackerData.bIsPlayer ) //プレイヤーの場合、武器倍率値で補正
            {
                ItemInfo weapon = attackerData.m_CardInfo.GetEquipItem(0);
                int effectValue = 0;
                if(weapon != null )
                {
                    effectValue = CardDataController.GetEquipEffectValue(weapon.equipmentData , weapon.SubData.Level , weapon.SubData.RankValue);
                    equipStr = effectValue;
                }
            }
        }
        
        float beAttackedAC = 0;


        // Defense is read only for skills without ET_RECOVER or ET_RECOVER_RATE, so heals keep the
        // attacker's full armor break bonus.
        if( !SkillHasSomeEffect(attackerSkillData , BattlePlayCommonDefine.eEffectType.ET_RECOVER) && 
            !SkillHasSomeEffect(attackerSkillData , BattlePlayCommonDefine.eEffectType.ET_RECOVER_RATE )
        )
        {
            beAttackedAC = beAttackedRoleData.m_CardInfo.TotalValues.AC + beAttackedRoleData.TotalEffectValues.AC;
        }
        
        // Defense only cancels the armor break bonus and is floored at 0, so it can never push
        // this factor below 1.
        float subACValue = armorBreakValue - beAttackedAC; //攻撃側のアーマブレイクから相手の護盾の値を減算したもの
        if(subACValue < 0 )
            subACValue = 0;


        float jobAgainstIntensity = GetJobAgainstIntensity(attackerSkillData , beAttackedRoleData);

        float badEffectBoostIntensity = GetSkillPropertyAgainstIntensity(beAttackedRoleData , attackerSkillData);
        
        // Example: Str 100 plus a weapon value of 20, with armor break 30 against AC 10, gives 120
        // × 1.2 = 144 before the job, ailment and restraint multipliers.
        float retnValue = (attackerStr + equipStr) * //攻撃力の値 + 装備の値
                          (1 + subACValue / 100) *  //アーマブレイクの値
                          jobAgainstIntensity *  //職業倍率値
                          badEffectBoostIntensity *  //状態異常倍率値
                          restraintIntensity;
        
        return retnValue;
    } //GetBodySkillBaseCK()

    /// <summary>
    /// ダメージもしくは回復の最小値を取得する(魔法計算部分)
    /// </summary>
    /// <returns></returns>
    public float GetMagicSkillBaseMK(RoleData attackerData , SkillTableData attackerSkillData , RoleData beAttackedRoleData , float inputInt = 0 )
    {
        // Follows the same steps as GetBodySkillBaseCK, with Int, skill penetrate and MR in place
        // of Str, armor break and AC; inputInt is used only when attackerData is null.
        float restraintIntensity = GetRestraintIntensity(attackerData , beAttackedRoleData);
        
        float equipInt = 0;
        if( attackerData != null )
        {
            if( attackerData.bIsPlayer ) //プレイヤーの場合、武器倍率値で補正
            {
                // The same weapon value the physical path adds to Str is added to Int here, so one
                // weapon raises both amounts.
                ItemInfo weapon = attackerData.m_CardInfo.GetEquipItem(0);
                int effectValue = 0;
                if(weapon != null )
                {
                    effectValue = CardDataController.GetEquipEffectValue(weapon.equipmentData , weapon.SubData.Level , weapon.SubData.RankValue);
                    equipInt = effectValue;
                }
            }
        }

        float jobAgainstIntensity = GetJobAgainstIntensity(attackerSkillData , beAttackedRoleData);

        float badEffectBoostIntensity = GetSkillPropertyAgainstIntensity(beAttackedRoleData , attackerSkillData);

        float attackerInt = inputInt;//精神力
        float attackerSkillPenetrate = 0;//魔法突破の加算値
        if(attackerData != null)
        {
            attackerInt = attackerData.m_CardInfo.TotalValues.Int + attackerData.TotalEffectValues.Int;
            attackerSkillPenetrate = attackerData.m_CardInfo.TotalValues.SkillPenetrate + attackerData.TotalEffectValues.SkillPenetrate;
        }

        float beAttackedMR = 0; //対象の護符値(魔法防御力)
        
        // Heals skip MR, so they keep the full penetrate bonus.
        if( !SkillHasSomeEffect(attackerSkillData , BattlePlayCommonDefine.eEffectType.ET_RECOVER) && 
            !SkillHasSomeEffect(attackerSkillData , BattlePlayCommonDefine.eEffectType.ET_RECOVER_RATE )
        )
        {
            beAttackedMR = beAttackedRoleData.m_CardInfo.TotalValues.MR + beAttackedRoleData.TotalEffectValues.MR;
        }
        
        // Penetrate 50 against MR 60 is floored at 0 and gives a factor of 1, while 80 against 30
        // gives 1.5.
        float subMRValue = attackerSkillPenetrate - beAttackedMR; //魔法突破力から相手の魔法防御力を減算したもの
        if(subMRValue < 0 )
            subMRValue = 0;


        // Example: Int 200 with no weapon and a penetrate surplus of 20 gives 200 × 1.2 = 240
        // before the job, ailment and restraint multipliers.
        float retnValue = (attackerInt + equipInt) * //精神力の値 + 装備の値
                          (1 + subMRValue / 100) * //魔法突破の値
                          jobAgainstIntensity * //職業倍率値
                          badEffectBoostIntensity * //状態異常倍率値
                          restraintIntensity;
        
        return retnValue;
    } //GetMagicSkillBaseMK()
} //end of RoleSkillEffectMgr Class
