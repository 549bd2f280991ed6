/// <summary>
/// Holds twenty float character stats and the arithmetic used to combine them. GetMultiple,
/// GetMultiplePR and the + operator each return a new object and leave their inputs unchanged, so
/// values stay as floats through scaling and addition. The i-prefixed properties round them to
/// whole numbers only when they are read.
/// </summary>
public class CharacterValues
{
	public float HP;
	public float MP;
	public float Str;
	public float Int;
	public float Agi;
	public float PoisonResistance;
	public float ParalysisResistance;
	public float SleepResistance;
	public float ChaosResistance;
	public float SilenceResistance;
	public float SlowResistance;
	public float WeakResistance;
	public float Cri;
	public float Dodge;
	public float AC;
	public float MR;
	public float SkillPenetrate;
	public float ArmorBreak;
	public float CriResistance;
	public float HitRate;

	/// <summary>
	/// Rounds half away from zero rather than to even, so 2.5 reads as 3 and -2.5 as -3. The int
	/// cast then only drops the zero fraction of an already whole value.
	/// </summary>
	public int iHP { get { return (int)System.Math.Round(HP, System.MidpointRounding.AwayFromZero); } }
	public int iMP { get { return (int)System.Math.Round(MP, System.MidpointRounding.AwayFromZero); } }
	public int iStr { get { return (int)System.Math.Round(Str, System.MidpointRounding.AwayFromZero); } }
	public int iInt { get { return (int)System.Math.Round(Int, System.MidpointRounding.AwayFromZero); } }
	public int iAgi { get { return (int)System.Math.Round(Agi, System.MidpointRounding.AwayFromZero); } }
	public int iPoisonResistance { get { return (int)System.Math.Round(PoisonResistance, System.MidpointRounding.AwayFromZero); } }
	public int iParalysisResistance { get { return (int)System.Math.Round(ParalysisResistance, System.MidpointRounding.AwayFromZero); } }
	public int iSleepResistance { get { return (int)System.Math.Round(SleepResistance, System.MidpointRounding.AwayFromZero); } }
	public int iChaosResistance { get { return (int)System.Math.Round(ChaosResistance, System.MidpointRounding.AwayFromZero); } }
	public int iSilenceResistance { get { return (int)System.Math.Round(SilenceResistance, System.MidpointRounding.AwayFromZero); } }
	public int iSlowResistance { get { return (int)System.Math.Round(SlowResistance, System.MidpointRounding.AwayFromZero); } }
	public int iWeakResistance { get { return (int)System.Math.Round(WeakResistance, System.MidpointRounding.AwayFromZero); } }
	public int iCri { get { return (int)System.Math.Round(Cri, System.MidpointRounding.AwayFromZero); } }
	public int iDodge { get { return (int)System.Math.Round(Dodge, System.MidpointRounding.AwayFromZero); } }
	public int iAC { get { return (int)System.Math.Round(AC, System.MidpointRounding.AwayFromZero); } }
	public int iMR { get { return (int)System.Math.Round(MR, System.MidpointRounding.AwayFromZero); } }
	public int iSkillPenetrate { get { return (int)System.Math.Round(SkillPenetrate, System.MidpointRounding.AwayFromZero); } }
	public int iArmorBreak { get { return (int)System.Math.Round(ArmorBreak, System.MidpointRounding.AwayFromZero); } }
	/// <summary>
	/// Reads CriResistance; the property name is spelled differently from the field it rounds.
	/// </summary>
	public int iCirResistance { get { return (int)System.Math.Round(CriResistance, System.MidpointRounding.AwayFromZero); } }
	public int iHitRate { get { return (int)System.Math.Round(HitRate, System.MidpointRounding.AwayFromZero); } }

	/// <summary>
	/// Starts every stat at zero through Reset, the same path used to clear an instance that is
	/// reused.
	/// </summary>
	public CharacterValues()
	{
		Reset();
	}

	public void Reset()
	{
		HP = 0;
		MP = 0;
		Str = 0;
		Int = 0;
		Agi = 0;
		PoisonResistance = 0;
		ParalysisResistance = 0;
		SleepResistance = 0;
		ChaosResistance = 0;
		SilenceResistance = 0;
		SlowResistance = 0;
		WeakResistance = 0;
		Cri = 0;
		Dodge = 0;
		AC = 0;
		MR = 0;
		SkillPenetrate = 0;
		ArmorBreak = 0;
		CriResistance = 0;
		HitRate = 0;
	}

	/// <summary>
	/// Scales all twenty stats on a copy, so the caller's object keeps its values. With HP 100 and
	/// Dodge 10, a multiple of 0.5 returns HP 50 and Dodge 5.
	/// </summary>
	public CharacterValues GetMultiple(float multiple)
	{
		CharacterValues v = Clone();
		v.HP *= multiple;
		v.MP *= multiple;
		v.Str *= multiple;
		v.Int *= multiple;
		v.Agi *= multiple;
		v.PoisonResistance *= multiple;
		v.ParalysisResistance *= multiple;
		v.SleepResistance *= multiple;
		v.ChaosResistance *= multiple;
		v.SilenceResistance *= multiple;
		v.SlowResistance *= multiple;
		v.WeakResistance *= multiple;
		v.Cri *= multiple;
		v.Dodge *= multiple;
		v.AC *= multiple;
		v.MR *= multiple;
		v.SkillPenetrate *= multiple;
		v.ArmorBreak *= multiple;
		v.CriResistance *= multiple;
		v.HitRate *= multiple;
		return v;
	}

	/// <summary>
	/// MemberwiseClone copies every field, and since all fields are floats the copy shares no state
	/// with the original.
	/// </summary>
	public CharacterValues Clone()
	{
		CharacterValues clone = this.MemberwiseClone() as CharacterValues;
		return clone;
	}
	/// <summary>
	/// Scales only HP, MP, Str, Int and Agi; the resistances and combat stats are carried over
	/// unchanged from the clone. With HP 100, Str 20 and Dodge 10, a PR of 1.5 gives HP 150, Str 30
	/// and Dodge 10.
	/// </summary>
	public CharacterValues GetMultiplePR(float PR)
	{
		CharacterValues v = Clone();
		v.HP = HP * PR;
		v.MP = MP * PR;
		v.Str = Str * PR;
		v.Int = Int * PR;
		v.Agi = Agi * PR;
		return v;
	}

	/// <summary>
	/// Builds a fresh object holding the field-wise sum, so a + b never changes either operand. A
	/// null operand throws NullReferenceException when its fields are read.
	/// </summary>
	public static CharacterValues operator +(CharacterValues objA, CharacterValues objB)
	{
		return new CharacterValues()
		{
			HP = (objA.HP + objB.HP),
			MP = (objA.MP + objB.MP),
			Str = (objA.Str + objB.Str),
			Int = (objA.Int + objB.Int),
			Agi = (objA.Agi + objB.Agi),
			PoisonResistance = (objA.PoisonResistance + objB.PoisonResistance),
			ParalysisResistance = (objA.ParalysisResistance + objB.ParalysisResistance),
			SleepResistance = (objA.SleepResistance + objB.SleepResistance),
			ChaosResistance = (objA.ChaosResistance + objB.ChaosResistance),
			SilenceResistance = (objA.SilenceResistance + objB.SilenceResistance),
			SlowResistance = (objA.SlowResistance + objB.SlowResistance),
			WeakResistance = (objA.WeakResistance + objB.WeakResistance),
			Cri = (objA.Cri + objB.Cri),
			Dodge = (objA.Dodge + objB.Dodge),
			AC = (objA.AC + objB.AC),
			MR = (objA.MR + objB.MR),
			SkillPenetrate = (objA.SkillPenetrate + objB.SkillPenetrate),
			ArmorBreak = (objA.ArmorBreak + objB.ArmorBreak),
			CriResistance = (objA.CriResistance + objB.CriResistance),
			HitRate = (objA.HitRate + objB.HitRate)
		};
	}
}
