/*
 * Contract for the tavern screen. Events report class switches, character info, purchases as two
 * ints, and both kinds of reset. Methods show characters, messages and the reset item count, and
 * CanUpdateCharacter is a read-write flag.
 */
using System.Collections.Generic;
using System;

public interface ITavernView {
    event Action<CharacterClassKind> OnSwitchClass;
    event Action<int> OnCharacterInfo;
    event Action<int, int> OnBuyCharacter;
    event Action OnResetCharacter;
    event Action OnTimeResetCharacter;

    void SetCharacters(List<ExploreCharacterType> exploreCharacters);
    void SetCharacterClassKind(CharacterClassKind kind);
    void SetNpcMessage(string s);
    void ShowMessage(string s);
    void SetResetItemCount(int count);

    bool CanUpdateCharacter { get; set; }
}
