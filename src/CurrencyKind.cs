/// <summary>
/// Currency codes zero to two: Game, Store and Pirate.
/// </summary>
public enum CurrencyKind : int {
    Game = 0,
    Store = 1,
    Pirate = 2,
}
