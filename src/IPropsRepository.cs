/*
 * Supplies bag lists for props, cards and equipment, each split into list, material and sell data,
 * and sends equipment and card requests with callbacks. The card list types match IBagCommonView's
 * card page setters.
 */
using System;
using System.Collections.Generic;

public interface IPropsRepository {

    # region Prop page data
    List<ItemInfo> GetPropDataList();
    List<ItemInfo> GetMaterialDataList();
    List<ItemInfo> GetSellDataList();
    #endregion

    # region Card Page data
    List<CardInfo> GetCardList();
    List<ItemInfo> GetCardMaterialList();
    List<CardInfo> GetCardSellList();

    #endregion

    # region Equip page data
    List<ItemInfo> GetEquipList();
    List<ItemInfo> GetEquipMaterialList();
    List<ItemInfo> GetEquipSellList();
    #endregion

    List<ItemInfo> GetEquipListData(CardInfo info, int partIdx);
    void SetEquipmentRefine(int serial, int materialserial, Action act);
    void SetEquipmentRefineSp(int serial, Action act);
    /// <summary>
    /// The callback receives an int and a ushort array.
    /// </summary>
    void SetEquipmentLvUp(int serial, bool auto, Action<int, ushort[]> act);
    /// <summary>
    /// Takes an array of card serials, and its callback receives an ItemGroup array.
    /// </summary>
    void SetCardSellServerProxy(int[] cardSerialAy, Action<ItemGroup[]> act);

    void OpenStage(CardInfo cardinfo, int launched, Action goToStageAct);

    void CreateStageDetailView(CardInfo cardinfo);

}
