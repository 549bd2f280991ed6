using System.Collections.Generic;

namespace BattlePlayCommonDefine
{
	/// <summary>
	/// Orders mercenaries by their leader's total intelligence, highest first; equal intelligence compares as
	/// 0, so the sort leaves no fixed order between them.
	/// </summary>
	public class MercenaryINTComparer : IComparer<MercenaryData>
	{
		#region IComparer[MercenaryData] implementation

		int IComparer<MercenaryData>.Compare (MercenaryData dataA, MercenaryData dataB)
		{
				if (dataA.leaderInfo.TotalValues.Int < dataB.leaderInfo.TotalValues.Int) {
						return 1;
				} else if (dataA.leaderInfo.TotalValues.Int > dataB.leaderInfo.TotalValues.Int) {
						return -1;
				} 
				return 0;
		}

		#endregion
	}
}
