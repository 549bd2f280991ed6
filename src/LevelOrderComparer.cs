using System.Collections;

/// <summary>
/// Orders roles by their level, highest first.
/// </summary>
public class LevelOrderComparer : IComparer
{
	public int Compare(object x, object y)
	{
		return (y as RoleData).m_CardInfo.Lv.CompareTo((x as RoleData).m_CardInfo.Lv);
	}
}
