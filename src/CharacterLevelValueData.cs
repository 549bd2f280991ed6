/*
 * Growth per level; CardInfo adds (Lv - 1) times each value to the matching base stat.
 */
#region Data

public class CharacterLevelValueData
{
		public int		ID;

		// 中攻基本能力
		public float	HPGrow;
		public float	StrGrow;
		public float	IntGrow;
		public float	AgiGrow;
	
		// ＭＰ
		public int		MP;

		public CharacterLevelValueData()
		{
		}
}
#endregion
