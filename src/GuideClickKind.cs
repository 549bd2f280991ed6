/// <summary>
/// Guide click kinds: Treasure is zero and NpcEvent is one.
/// </summary>
public enum GuideClickKind : int {
    Treasure = 0,
    NpcEvent = 1,
}
