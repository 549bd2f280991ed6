/*
 * Gives the crystal balance, buff lookup by ID and adding a buff.
 */
using System.Collections.Generic;

public interface ITrialBuffRepository {
    int GetPlayerCrystal();
    TrialBuffData GetBuffData(int id);
    Dictionary<int, TrialBuffData> GetBuffDatas();
    void AddBuff(int id);
}
