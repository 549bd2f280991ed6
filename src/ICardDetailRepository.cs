/*
 * Supplies card data for the card detail screen, and sends team changes as requests that take a
 * callback.
 */
using System;
using System.Collections.Generic;

public interface ICardDetailRepository
{
    List<CardInfo> GetHintAllCardInfo();
    List<CardInfo> SetCardListData(int posIdx);
    List<CardInfo> GetCardsInfo();
    CardInfo GetCardInfo(int index);
    ItemInfo[] GetEquipsInfo(CardInfo card);
    string GetPlayerName();
    /// <summary>
    /// Takes a position and a card serial, with an Action parameter.
    /// </summary>
    void Send_ChangeTeam(int pos, int serial, Action act);
    bool isPvpCardInfo();
}
