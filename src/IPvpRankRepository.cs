/*
 * Supplies PVP rankings, team members, the player's own rank and a count, and starts battles with
 * a callback.
 */
using System;
using System.Collections.Generic;

public interface IPvpRankRepository {
    IList<PvpPlayerRank> GetPlayerPvpRanks();
    IList<CardInfo> GetTeamMembers();
    PvpPlayerRank GetRolePvpRank();
    void StartBattle(Action onStart);

    int GetPvpCount();
}
