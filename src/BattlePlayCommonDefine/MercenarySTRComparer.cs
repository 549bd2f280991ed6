using System.Collections.Generic;

namespace BattlePlayCommonDefine
{
	/// <summary>
	/// Orders mercenaries by their leader's total strength, highest first; equal strength compares as
	/// 0, so the sort leaves no fixed order between them.
	/// </summary>
	public class MercenarySTRComparer : IComparer<MercenaryData>
	{
		#region IComparer[MercenaryData] implementation

		int IComparer<MercenaryData>.Compare (MercenaryData dataA, MercenaryData dataB)
		{
				if (dataA.leaderInfo.TotalValues.Str < dataB.leaderInfo.TotalValues.Str) {
						return 1;
				} else if (dataA.leaderInfo.TotalValues.Str > dataB.leaderInfo.TotalValues.Str) {
						return -1;
				} 
				return 0;
		}

		#endregion
	}
}
