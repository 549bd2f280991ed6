/*
 * Pairs an item ID with a count; the constructor starts both at zero.
 */
using UnityEngine;

public class ItemGroup
{
	public int ID;
	public int Num;

	public ItemGroup()
	{
		ID = 0;
		Num = 0;
	}
}
