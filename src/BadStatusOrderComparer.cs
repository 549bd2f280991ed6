using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Orders roles by how many bad status effects they carry, most first.
/// </summary>
public class BadStatusOrderComparer : IComparer
{
	public int Compare(object x, object y)
	{
		return Count(y as RoleData).CompareTo(Count(x as RoleData));
	}

	static int Count(RoleData data)
	{
		int count = 0;
		foreach (KeyValuePair<int, EffectInfo> kvp in data.m_MyEffects)
			if (RoleSkillEffectMgr.Instance.IsBadStatusEffect(kvp.Value.data))
				count++;
		return count;
	}
}
