using System.Collections.Generic;

namespace BattlePlayCommonDefine
{
	/// <summary>
	/// Orders mercenaries by their last online time, most recent first; equal times compare as 0,
	/// so the sort leaves no fixed order between them.
	/// </summary>
	public class MercenaryLastOnlineTimeComparer : IComparer<MercenaryData>
	{
		#region IComparer[MercenaryData] implementation

		int IComparer<MercenaryData>.Compare (MercenaryData dataA, MercenaryData dataB)
		{
				if (dataA.lastOnlineTime < dataB.lastOnlineTime) {
						return 1;
				} else if (dataA.lastOnlineTime > dataB.lastOnlineTime) {
						return -1;
				} 
				return 0;
		}

		#endregion
	}
}
