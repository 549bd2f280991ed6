/*
 * Plain record tying a login-day threshold to the item groups it grants.
 */
using UnityEngine;

public class DailyLoginRewardTabData
{
	public int Days;    //要求登入達到此日數可領取獎勵
	public ItemGroup[] Item;
}
