/*
 * Buff picker view: it reports the chosen buff ID and shows crystals, messages and buff data.
 */
using System.Collections.Generic;
using System;

public interface ITrialBuffView {
    event Action<int> OnSelectBuff;

    void SetCrystalCount(int count);
    void ShowMessage(string s);
    void Close();
    void AddDatas(Dictionary<int, TrialBuffData> datas);
}
