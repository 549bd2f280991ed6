/*
 * Plain record of daily login progress: the last gain marker and the login count.
 */
using UnityEngine;

public class DailyRewardData
{
	public int LastGain;	//用來判斷是否當天第一次登入
	public int Day;			//第幾次登入
}
