using System.Collections;

/// <summary>
/// Orders roles by their current HP, lowest first.
/// </summary>
public class HPOrderComparer : IComparer
{
	public int Compare(object x, object y)
	{
		return (x as RoleData).HP.CompareTo((y as RoleData).HP);
	}
}
