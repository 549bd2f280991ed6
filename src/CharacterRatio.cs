/*
 * Holds a single float Ratio, zero after construction.
 */
using UnityEngine;

public class CharacterRatio
{
	public float Ratio;

	public CharacterRatio()
	{

	}

}
