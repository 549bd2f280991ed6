/*
 * Plain record of a consumption tier: its name, the amount required and the item rewards.
 */
using UnityEngine;

public class ConsumeSubData
{
	public string Name;
	public int Consume;
	public ItemGroup[] Reward;
}
