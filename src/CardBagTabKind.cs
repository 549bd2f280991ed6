/// <summary>
/// Card bag tabs: List, Material and Sell, numbered from zero.
/// </summary>
public enum CardBagTabKind : int {
    List = 0,
    Material = 1,
    Sell = 2,
}
