using System.Collections.Generic;

namespace BattlePlayCommonDefine
{
	/// <summary>
	/// Orders mercenaries by their leader's total HP, highest first; equal HP compares as
	/// 0, so the sort leaves no fixed order between them.
	/// </summary>
	public class MercenaryHPComparer : IComparer<MercenaryData>
	{
		#region IComparer[MercenaryData] implementation

		int IComparer<MercenaryData>.Compare (MercenaryData dataA, MercenaryData dataB)
		{
				if (dataA.leaderInfo.TotalValues.HP < dataB.leaderInfo.TotalValues.HP) {
						return 1;
				} else if (dataA.leaderInfo.TotalValues.HP > dataB.leaderInfo.TotalValues.HP) {
						return -1;
				} 
				return 0;
		}

		#endregion
	}
}
