/*
 * Holds a byte Type, zero by default, and an integer ExpToNextLevel array.
 */
using System;

#region Data
public class CardExpData
{
	public byte Type;
	public int[] ExpToNextLevel;

	public CardExpData()
	{
		Type = 0;
	}
}
#endregion
