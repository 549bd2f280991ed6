/*
 * Plain record holding a single buff percentage value.
 */
using UnityEngine;

public class FriendEffectData
{
	public int BuffPercent;
}
