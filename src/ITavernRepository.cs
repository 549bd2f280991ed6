/*
 * Tavern data contract: NPC messages for each character class, currency balances, buying a
 * character, and three ways to reset the characters (by item, by coin or by time). OnBuySuccess
 * and OnResetCharacter report results back.
 */
using System.Collections.Generic;
using System;

public interface ITavernRepository
{
    event Action OnBuySuccess;
    event Action OnResetCharacter;

    List<int> GetNpcMessageIDs(CharacterClassKind kind);
    string GetNpcMessage(CharacterClassKind kind, int npcTalkID);
    int GetMoney(CurrencyKind currency);
    void BuyCharacter(CharacterClassKind characterClassKind, int index, int characterID);
    int GetResetItemCount();
    void UseItemResetCharacters();
    void UseCoinResetCharacters();
    void TimeResetCharacters();
    List<ExploreCharacterType> GetCharacters(CharacterClassKind characterClassKind);
}
