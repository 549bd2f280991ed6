/*
 * Pairs a hint text with the player level it is tied to.
 */
using UnityEngine;

public class LoadingHintData
{
	public int PlayerLevel;
	public string Text;
}
