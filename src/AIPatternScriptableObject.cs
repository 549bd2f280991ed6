/*
 * Plain data classes for AI attack selection: a pattern holds HP-level rates and attack weight
 * sets, each splitting normal and skill attack weights plus per-sub-skill weights and cooldown
 * rounds.
 */
using UnityEngine;

public class SubSkillWeightData
{
	public int m_SkillWeight;//技能权值
	public int m_SkillCDRound;//技能进入CD后的CD回合数
}

public class AttackWeightData
{
	public int m_MasterSkillPos = -1;
	public int m_NormalAttackWeight;
	public int m_SkillAttackWeight;
	public SubSkillWeightData[] m_SubSkillWeightDatas;
}

public class AIPatternData
{
	public int m_AIPatternID;
	public int m_MasterSkillCDRound;//技能进入CD后的CD回合数
	public float[] m_HPLevelRate;
	public AttackWeightData[] m_AttackWeightDatas;
}
