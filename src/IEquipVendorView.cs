using System;
using System.Collections.Generic;

/// <summary>
/// 虛擬裝備商店的介面。使用者可以經由此介面查閱可以採購的裝備。
/// </summary>
public interface IEquipVendorView {


    /// <summary>
    /// 查閱商品資料時發送事件
    /// </summary>
    event Action<int> OnItemInfo;
    /// <summary>
    /// 購買商品時發送事件
    /// </summary>
    event Action<int, int> OnBuyItem;

    /// <summary>
    /// The presenter should clear CanUpdateItem while a request is pending so repeated taps do
    /// nothing.
    /// </summary>
    event Action OnUseResetItem;
    event Action OnResetItemTime;
    /// <summary>
    /// 限制可重整沙漏是否可用，防止在網路請求時頻繁按鈕
    /// </summary>
    bool CanUpdateItem { get; set; }


    /// <summary>
    /// 設定裝備商店可採購的內容。
    /// </summary>
    /// <param name="items">商店中要顯示的裝備。</param>
    void SetEquipVendorItems(IList<EquipVendorItemType> items);

    /// <summary>
    /// 廣播訊息資訊。
    /// </summary>
    /// <param name="s"></param>
    void ShowMessage(string s);
    /// <summary>
    /// 設定現在可用的沙漏數量
    /// </summary>
    /// <param name="count"></param>
    void UpdateResetItemCount(int count);
}
