/// <summary>
/// Chest type codes: GiftBox is zero and LuckyBag is one.
/// </summary>
public enum ChestType : int {
    GiftBox = 0,
    LuckyBag = 1,
}
