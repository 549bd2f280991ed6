/*
 * Read access to the shop list, the VIP tab data and two gacha costs.
 */
using System.Collections.Generic;

public interface IStoreRepository
{
    List<ShopInfoData>  GetShopInfoList();
    List<VIPTabData>    GetVIPInfoData();
    int GetGacha1Cost();
    int GetGacha2Cost();
}
