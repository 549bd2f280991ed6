/*
 * Reads store data from DataStore tables for the presenter. It returns shelved shop items sorted
 * by descending Idx, all VIP rows in table order, and the two gacha costs from constant entries 1
 * and 2.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreRepository : IStoreRepository
{
    public StoreRepository() {}
    public List<ShopInfoData> GetShopInfoList()
    {
        List<ShopInfoData> list = new List<ShopInfoData>();
        foreach (KeyValuePair<int, ShopInfoData> iter in DataStore.shopInfoDataTab)
        {
            // Only entries with Shelf equal to 1 are listed.
            if (iter.Value.Shelf == 1)//0時關閉或尚未開啟，1時優可以顯示
            {
                list.Add(iter.Value);
            }
        }
        // Sorts descending, so Idx values 3, 7 and 5 come out as 7, 5 and 3.
        list.Sort((a, b) => {
            if (a.Idx > b.Idx) { return -1; }
            if (a.Idx < b.Idx) { return 1; }
            return 0;
        });
        return list;
    }

    public List<VIPTabData> GetVIPInfoData()
    {
        List<VIPTabData> ret = new List<VIPTabData>();
        foreach (KeyValuePair<int, VIPTabData> iter in DataStore.vipDataTab)
        {
            ret.Add(iter.Value);
        }
        return ret;
    }

    public int GetGacha1Cost()
    {
        return DataStore.GetConstantTabData(1);
    }
    public int GetGacha2Cost()
    {
        return DataStore.GetConstantTabData(2);
    }

}
