/*
 * Supplies player level, explore AP and max value, with an event carrying AP as int.
 */
using System;

public interface IExploreRepository {

    event System.Action<int> OnUpdateExploreAp;

    uint GetPlayerLv();
    int GetExploreAP();
    uint GetPlayerMaxSp();
}
