/// <summary>
/// Weather UI contexts, from None at 0 to NormalUI at 4.
/// </summary>
public enum WeatherUIKind
{
    None = 0,
    MapUI,
    MapStoryUI,
    BattleUI,
    NormalUI
}
