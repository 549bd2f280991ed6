/// <summary>
/// Plain data: an experience amount, the item amount it needs, and a finish time.
/// </summary>
public class RecommendTeachInfo
{
	public int Exp;
	public int ItemAmountNeeded;
	public long FinishTime;
}
