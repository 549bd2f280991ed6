/*
 * Holder of tuning values with built-in defaults, which the empty constructor keeps.
 */
using UnityEngine;

public class ServerConfig
{
	/// <summary>
	/// Several values are written as products, such as 10 * 60 = 600 and 2*3600 = 7200. The latter
	/// matches the figures in the nearby comments.
	/// </summary>
	public int ExploreApRecoverTime = 10 * 60;

	//maxExploreApChargeCount3
	public int MaxExploreApChargeCount = 3;

	public int ApRecoverTime = 10 * 60;

	//energyChargeCount3
	public int EnergyChargeCount = 3;

	//tavernUpdateSeconds7200
	public int TavernUpdateSeconds = 2*3600;

	//equipUpdateSeconds7200
	public int EquipUpdateSeconds = 2*3600;

	public int arenaPointRevoerTime = 1*3600;

	/// <summary>
	/// Holds eight entries, indexed 0 through 7, rising from 100 to 5000.
	/// </summary>
	public int[] upgradeBasicExp = {100,200,500,1000,1500,2000,3000,5000};

	public float upgradeExpDiscontRatio = 0.4f;

	public double upgradeSkillRate = 0.05;

	//moneyDrawCost5
	public int moneyDrawCost = 5;

	//friendDrawCost200
	public int friendDrawCost = 200;

	//restoreStaminaCost1
	public int restoreStaminaCost = 1;

	public int restoreArenaCost = 1;

	//maxCardNum200
	public int maxCardNum = 200;

	//maxItemNum200
	public int maxItemNum = 200;

	public int extendCardCost = 1;

	public int extendItemCost = 1;

	//eachAddCardNum5
	public int eachAddCardNum = 5;

	//eachAddItemNum5
	public int eachAddItemNum = 5;

	//continueCost1
	public int continueCost = 1;
	
	/// <summary>
	/// Six entries, all set to 10.
	/// </summary>
	public int[] facilityLockLv = {10,10,10,10,10,10};

	public ServerConfig()
	{
	}

}
