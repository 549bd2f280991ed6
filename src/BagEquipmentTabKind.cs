/// <summary>
/// Equipment bag tabs: List, Material and Sell, numbered from zero.
/// </summary>
public enum BagEquipmentTabKind : int {
    List = 0,
    Material = 1,
    Sell = 2,
}
