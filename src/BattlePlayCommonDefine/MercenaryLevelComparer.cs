using System.Collections.Generic;

namespace BattlePlayCommonDefine
{
	/// <summary>
	/// Orders mercenaries by their leader's level, highest first; equal levels compare as
	/// 0, so the sort leaves no fixed order between them.
	/// </summary>
	public class MercenaryLevelComparer : IComparer<MercenaryData>
	{
		#region IComparer[MercenaryData] implementation

		int IComparer<MercenaryData>.Compare (MercenaryData dataA, MercenaryData dataB)
		{
				if (dataA.leaderInfo.Lv < dataB.leaderInfo.Lv) {
						return 1;
				} else if (dataA.leaderInfo.Lv > dataB.leaderInfo.Lv) {
						return -1;
				} 
				return 0;
		}

		#endregion
	}
}
