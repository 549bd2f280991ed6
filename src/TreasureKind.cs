/// <summary>
/// Treasure kinds: Regular is 0, Rare 1 and NpcGet 2.
/// </summary>
public enum TreasureKind
{
    Regular = 0,
    Rare,
    NpcGet,
}
