/*
 * Holds a byte Rank and an integer Idx; no logic.
 */
using UnityEngine;

public class CardMaterialTabData
{
	public byte Rank;
	public int Idx;

	public CardMaterialTabData()
	{
		
	}
}
