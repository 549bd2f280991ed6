/*
 * Declares the special refine screen, which can be filled with either an equipment item or a card.
 */
using System;

public interface IRefineSp
{
    # region event option

    event System.Action OnRefineSpAct;

    #endregion

    # region group option

    void SetTitle(string title);
    /// <summary>
    /// Unlike the parameterless SetNewbie methods on the other views, this one takes a
    /// NewbieUIKind.
    /// </summary>
    void SetNewbie(NewbieUIKind kind);
    void ChangeBackground(string filename);

    #endregion

    # region icon data

    void SetIconBg(string spName);
    void SetIconBtnPic(bool IsActive);

    #endregion

    # region refine button data

    void SetRefineSpBtnLbl(string str);

    #endregion

    void SetEquipmentData(ItemInfo CurInfo);
    void SetCardData(CardInfo CurInfo);
}
