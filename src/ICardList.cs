/*
 * Declares a card list screen that sets a background and builds children from cards.
 */
using System.Collections.Generic;

public interface ICardList
{
    void ChangeBackground(string filename);
    void CreateChild(List<CardInfo> list);

}
