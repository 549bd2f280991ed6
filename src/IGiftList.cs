/*
 * Declares a gift list built from ItemInfo entries; RenewList updates one by index, and OnSelect
 * reports an index with GiftData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public interface IGiftList {

    event Action<int, GiftData> OnSelect;

    void SetActive(bool isActive);
    void ChangeBackground(string filename);

    void CreateData(System.Collections.Generic.List<ItemInfo> list);
    void RenewList(int idx, ItemInfo info);

}
