/*
 * Test rank repository with fixed data: ten generated players, a player entry ranked 1, and a
 * static attempt count starting at 5. StartBattle lowers that count by one, never below 0, before
 * calling onStart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Test pvp rank repository.
/// </summary>
public class TestPvpRankRepository : IPvpRankRepository {
	private IList<PvpPlayerRank> pvpPlayerRanks = new List<PvpPlayerRank>();

	public static int PvpCount = 5;

	#region IPvpRankRepository implementation
	public System.Collections.Generic.IList<PvpPlayerRank> GetPlayerPvpRanks ()
	{
		// Each call appends ten more entries to the same list, so a second call returns twenty.
		// Here i=0 gives rank 10 and prestige 20, and i=9 gives rank 1 and prestige 200.
		for (int i =0; i < 10; i++) {
			pvpPlayerRanks.Add(new PvpPlayerRank{ Rank = 10-i, Prestige = (i+1) * 20, Name = string.Format("玩家({0})",i)});
		}
		return pvpPlayerRanks;
	}

	public IList<CardInfo> GetTeamMembers ()
	{
		return null;
	}

	public int GetPvpCount ()
	{
		return PvpCount;
	}

	public PvpPlayerRank GetRolePvpRank ()
	{
		return  new PvpPlayerRank{ Name = DataStore.player.Name, Score = 10, Prestige = 20, Rank = 1};
	}

	public void StartBattle (System.Action onStart)
	{
        PvpCount = System.Math.Max(0, PvpCount - 1);

		if (onStart != null) {
			onStart ();	
		}
	}
	#endregion
	public TestPvpRankRepository(){}
}
