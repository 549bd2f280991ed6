/*
 * Plain records read from skill tables: each skill's cut-in effect names, message templates per
 * effect id, skill rows with cost, targeting and matchup fields, and the effects a skill applies.
 * They only hold data; no member here computes anything.
 */
using UnityEngine;

public class CutinEffectSetting
{
	public int		SkillID;
	public string	TextEffect;
	public string	BGEffect;
    public string   SceneEffect;
}

public class EffectMsgTabData
{
	public int		EffectID;	
	public string	EffectToOneMsgFirst;
	public string	EffectToOneMsgNonFirst;
	public string	EffectToAllMsgFirst;
	public string	EffectToAllMsgNonFirst;
	public string	GotEffectMsg;
}

public class SkillTableData
{
	public int				ID;						// 技能Id	
	public string			Name;
	public string			IconSet;				// 圖檔位置
	public string			Icon;					// 圖檔名稱
	public string			Intro;					// 簡短說明
	public SkillTableType	SkillType;				// 技能類別
	public SkillKindType	SkillKind;				// 技能種類
	public int				MPCost;					// 施展技能需要的MP
	public int				MoveType;				// 命中瞬發/飛行
	public bool				Cutin;					//瞬發時是否有CutIn	
	public SkillTargetType 	Target;
	public SkillAmountType	Amount;
	public string			SkillRdyAction;			// 前置動作 --> 暫時用不上
	public string			SkillAtkAciton;			// 戰技動作
	public byte				AgainstType;			// 相剋類型
	public byte				AgainstTypeIntensity;	// 相剋強度
	public byte				Property;				// 戰技屬性(火、水、光等)
	/// <summary>
	/// Each element pairs one effect id with its values, so a skill can carry several effects.
	/// </summary>
	public EffectData[]		effectDatas;			// 效果

	public string			SkillText;				// Cut-in 01/3/10聲優長CD存檔
}


public class EffectData
{
	public int 		EffectID;	// 技能效果 
	public float[] 	EffectValues;	// 技能效果影響數值
}
