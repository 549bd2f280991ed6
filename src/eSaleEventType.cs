/// <summary>
/// SaleEventTabData.Function, numbered as ActivitiesKind.
/// </summary>
public enum eSaleEventType
{
	MONTH_CARD = 1,
	ACCUMULATION_DAYS = 2,
	/// <summary>
	/// Gates the daily gems-for-gold exchange.
	/// </summary>
	NORMAL_EXCHANGE = 3,
	/// <summary>
	/// Gates itemExchange, the LimitedSaleTab purchases.
	/// </summary>
	ACCUMULATION_SPENDING = 4,
	ACCUMULATION_CHARGE = 5,
	SINGLE_PRICE = 6,
	SINGLE_CONSUME = 7,
	INVITE_ACTIVITY = 8,
	ACCUMULATION_LOGIN = 9,
	/// <summary>
	/// Gates eatChickenToday, the once-a-day stamina bonus.
	/// </summary>
	ADD_ENERGY = 10,
	ON_LINE_GIFT_CODE = 11,
}
