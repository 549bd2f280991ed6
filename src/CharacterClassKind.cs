/// <summary>
/// Four character class codes, Warrior through Thief, numbered zero to three.
/// </summary>
public enum CharacterClassKind : int {
    Warrior = 0,
    Fighter = 1,
    Mage = 2,
    Thief = 3,
}
