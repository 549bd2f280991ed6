/// <summary>
/// Table row of integer base stats: HP, Str, Int, Agi, seven resistances, Cri, Dodge, AC, MR and
/// MP. CardInfo copies these values or grows them by level.
/// </summary>
public class CharacterBaseValueData
{
		public int		ID;

		// 中攻基本能力
		public int		BaseHP;
		public int		BaseStr;
		public int		BaseInt;
		public int		BaseAgi;
		
		// 状态异常体制
		public int		PoisonResistance;
		public int		ParalysisResistance;
		public int		SleepResistance;
		public int		ChaosResistance;
		public int		SilenceResistance;
		public int		SlowResistance;
		public int		WeakResistance;

		// 命中率回避率
		public int		BaseCri;
		public int		BaseDodge;

		// 防御能力
		public int		BaseAC;
		public int		BaseMR;

		// ＭＰ
		public int		MP;
}
