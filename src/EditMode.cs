/// <summary>
/// Edit modes coded zero to nine, with None at zero.
/// </summary>
public enum EditMode : int {
    None = 0,
    Enemy = 1,
    Boss = 2,
    Elite = 3,
    NPC = 4,
    Treasure = 5,
    Story = 6,
    Trigger = 7,
    RollingRoad = 8,
    Marsh = 9,
}
