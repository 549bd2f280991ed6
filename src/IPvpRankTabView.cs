/*
 * Shows PVP rank entries together with the player's own entry; events report team views and
 * challenges with string and int arguments.
 */
using System;
using System.Collections.Generic;

public interface IPvpRankTabView {
    event Action<string, string> OnViewTeamMember;
    event Action<string, int, string> OnChallenge;

    void AddPvpPlayerRank(IList<PvpPlayerRank> playerRanks, PvpPlayerRank selfdata);
    void SetRolePvpRank(PvpPlayerRank pvpPlayerRank);
}
