/*
 * Live rank repository: the attempt count is read from the player's remaining PvP times, the rank
 * list is an empty list that no member adds to, team members and own rank return null, and
 * StartBattle does nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PvpPlayerRank {
	public string accountID;
	public string Name;
	public int	Prestige;
	public int Rank;
	public int Score;
}

/// <summary>
/// Pvp rank repository.
/// </summary>
public class PvpRankRepository : IPvpRankRepository {
	private IList<PvpPlayerRank> pvpPlayerRanks = new List<PvpPlayerRank>();
	public PvpRankRepository(){}

	#region IPvpRankRepository implementation
	public System.Collections.Generic.IList<PvpPlayerRank> GetPlayerPvpRanks ()
	{
		return pvpPlayerRanks;
	}

	public IList<CardInfo> GetTeamMembers ()
	{
		return null;
	}

	public int GetPvpCount ()
	{
        return DataStore.player.PVPRemainTimes;
	}

	public PvpPlayerRank GetRolePvpRank ()
	{
		return null;
	}

	public void StartBattle (System.Action onStart)
	{
		// nothing
	}
	#endregion
}
