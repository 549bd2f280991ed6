/*
 * Provides a card's refine materials and refine cost, and sends a refine request whose callback
 * receives an int.
 */
using System;
using System.Collections.Generic;

public interface ICardRepository
{
    List<CardInfo> GetRefineMaterial(int serial, int materialSerial);
    int GetRefineCost(CardInfo info);
    void SetCardRefineServerProxy(int serial, Action<int> act);
}
