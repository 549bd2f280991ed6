/// <summary>
/// Display filters coded zero to eleven, with All at zero.
/// </summary>
public enum DisplayMode : int {
    All = 0,
    Transport = 1,
    Enemy = 2,
    Boss = 3,
    Elite = 4,
    NPC = 5,
    Treasure = 6,
    Story = 7,
    Trigger = 8,
    RollingRoad = 9,
    Exit = 10,
    Marsh = 11,
}
