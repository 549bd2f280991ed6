/// <summary>
/// Store tabs reported by IStoreView.OnChangeTab: Gacha, Store and Charge, 0 to 2.
/// </summary>
public enum StoreTabKind
{
    Gacha = 0,
    Store,
    Charge,
}
