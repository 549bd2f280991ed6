/*
 * Plain record of item group IDs, a reward group and the BfImage name.
 */
using UnityEngine;

public class InfinityStageData
{
	public int[] ItemGroup;
	public int RewardGroup;
	public string BfImage;
}
