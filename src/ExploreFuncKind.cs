/// <summary>
/// Explore function codes zero to three, Tavern through Explore.
/// </summary>
public enum ExploreFuncKind : int {
    Tavern = 0,
    EquipmentVendor = 1,
    Myst = 2,
    Explore = 3,
}
