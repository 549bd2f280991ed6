/*
 * Reads trial buff definitions and the player's crystal count straight from DataStore on each
 * call, without caching.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrialBuffRepository : ITrialBuffRepository
{
    public Dictionary<int, TrialBuffData> GetBuffDatas()
    {
        // Returns the store's own dictionary, so callers see whatever it holds at call time.
        return DataStore.buffEffectStore;
    }

    public void AddBuff(int id)
    {

    }

    public TrialBuffData GetBuffData(int id)
    {
        TrialBuffData buffData;
        // Returns null for an unknown ID, which SelectBuff treats as not affordable.
        if (DataStore.buffEffectStore.TryGetValue(id, out buffData))
        {
            return buffData;
        }
        return null;
    }

    public int GetPlayerCrystal()
    {
        return DataStore.player.Crystal;
    }
}
