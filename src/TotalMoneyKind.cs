/// <summary>
/// ShopInfoData.MoneyKind, numbered as CurrencyKind.
/// </summary>
public enum TotalMoneyKind
{
	MK_COIN = 0,
	MK_MULTIJEWEL = 1,
	MK_PIRATE = 2,
}
