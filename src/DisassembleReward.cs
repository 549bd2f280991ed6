/// <summary>
/// Plain record mapping an index to the array of reward IDs it yields.
/// </summary>
public class DisassembleReward
{
	public int Idx;
	public int[] RewardID;
}
