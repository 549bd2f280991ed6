using System;
using System.Collections.Generic;

/// <summary>
/// 負責提供產生虛擬裝備商店所需要的資料，例如金幣數量、可買的裝備列表等等。
/// </summary>
public interface IEquipVendorRepository {
    /// <summary>
    /// Raised after the purchase or reset completes, so views refresh on these events and not on
    /// the call itself.
    /// </summary>
    event System.Action OnBuyItemSuccess;
    event System.Action OnResetItems;

    IList<EquipVendorItemType> GetEquipVendorItems();
    /// <summary>
    /// 購買某樣裝備。
    /// </summary>
    /// <param name="index">物件的索引。</param>
    /// <param name="itemID">要購買物件的 ID。</param>
    void BuyItem(int index, int itemID);
    /// <summary>
    /// 獲得商店的某個物件的資料。
    /// </summary>
    /// <param name="index">物件的索引。</param>
    /// <param name="itemID">物件的 ID。</param>
    /// <returns></returns>
    EquipVendorItemType GetEquipVendorItem(int index, int itemID);
    /// <summary>
    /// 獲得某種幣別目前玩家持有的量。
    /// </summary>
    /// <param name="currency">幣別種類。</param>
    /// <returns>目前玩家所持的幣數。</returns>
    int GetMoney(CurrencyKind currency);

    /// <summary>
    /// Two reset paths: one uses a reset item and the other pays with coins.
    /// </summary>
    void UseResetItem();
    void UseCoinResetItem();
    int GetResetItemCount();

    void ResetItems();
}
