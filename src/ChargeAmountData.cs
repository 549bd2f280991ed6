/*
 * Plain records for charge-amount tiers with their rewards and quota, plus claim counters.
 */
using UnityEngine;

public class ChargeAmountSubData
{
	public string Name;
	public int Charge;
	public ItemGroup[] Reward;
	public int Quota;
}

public class ChargeAmountInfo
{
    public int remainTimes;
    public int gotTimes;
}
