using System.Collections;

namespace BattlePlayCommonDefine
{
	/// <summary>
	/// Turn order: roles by their speed (total agility plus the agility their effects add), fastest first.
	/// </summary>
	public class ActionOrderComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			return Agi(y as RoleData).CompareTo(Agi(x as RoleData));
		}

		static float Agi(RoleData data)
		{
			return data.m_CardInfo.TotalValues.Agi + data.TotalEffectValues.Agi;
		}
	}
}
