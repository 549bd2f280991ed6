/*
 * Contract for the store screen used by a presenter. Seven events carry user actions out: show,
 * egg sub-UI activation, tab change, purchase, purchase hint, charge and egg gacha. The methods
 * push page switches, shop, charge and VIP lists, label text and banners back in. OnChangeTab
 * reports the tab as a StoreTabKind.
 */
using System.Collections.Generic;


using System;

public interface IStoreView
{
    event Action OnShow;
    event Action OnEggSubUIActiveAct;
    event Action<StoreTabKind> OnChangeTab;
    event Action<ShopInfoData> OnPurchase;
    event Action<ShopInfoData> OnPurchaseHint;
    event Action<PurchaseProductInfo> OnCharge;
    event Action<int> OnEggGacha;

    void SetUIActive(bool isActive);
    void CloseUI();
    void ChangeBackground(string filename);
    void SetGachaNumIcon(int num);
    void ShowPageEgg();
    void ShowPageShop();
    void ShowPageSavePoint();
    void SetStorePageInfo(List<ShopInfoData> shopDataList);
    void SetFirstSaveTabObj(bool isActive);
    void SetSavePointPageInfo(bool firstchargeAcive, bool isVipOpen);
    void CreateSavePointChild(List<PurchaseProductInfo> chargeTabData);
    void CreateVIPChild(List<VIPTabData> vipTabData);
    void RenewSavePointChild();
    void ResetStoreSubChildSub(int idx);
    void RenewStoreChild();
    void SetFirstChargeGift();
    void SetEggSelectCost1Lbl(string str);
    void SetEggSelectCost2Lbl(string str);
    void SetEggInfo1Lbl(string str);
    void SetEggInfo2Lbl(string str);
    void SetOwnNumLbl(string str);
    void SetFirstGachaLbl(bool isActive);
    void SetGachaBanner();
    /// <summary>
    /// Pairs with IsGoToCharge, the only member here that returns a value.
    /// </summary>
    void SetGoToCharge(bool goToCharge);

    bool IsGoToCharge();
}
