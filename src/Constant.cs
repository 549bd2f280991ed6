/// <summary>
/// Constant table keys and the codes of sale events, month cards, VIP functions and coins.
/// </summary>
public static class Constant
{
	/// <summary>
	/// Keys into the constant table for recover and challenge purchase bases; the numbers are table
	/// keys, not amounts.
	/// </summary>
	public const int BUY_RECOVER_AP_BASE = 7;
	public const int BUY_RECOVER_PVP_BASE = 8;
	public const int BUY_RECOVER_EP_BASE = 9;
	public const int BUY_CHALLENGE_WORLDHOLE_DEFAULT = 10;
	/// <summary>
	/// Table keys for the daily bonus of the small and large month cards.
	/// </summary>
	public const int SMALL_MONTH_CARD_DAY_BONUS = 22;
	public const int LARGE_MONTH_CARD_DAY_BONUS = 23;

	public enum ConstantCategory
	{
		MAX_QUOTA_EXCHANGE = 11,
		ORIGINAL_PRICE = 12,
		RISING_MARKUP = 13,
		ARENA_LIMIT_LEVEL = 40,
	}

	public enum MonthCardState
	{
		/// <summary>
		/// EXPIRE is 0, so a default MonthCardState value reads as expired.
		/// </summary>
		EXPIRE = 0,
		BUY = 1,
		BOUGHT = 2,
	}

	public enum VIPFunction
	{
		EXCHANGE = 11,
	}

	public enum Function
	{
		/// <summary>
		/// Codes start at 1, so 0 names no function.
		/// </summary>
		MONTH_CARD = 1,
		ACCUMULATION_DAYS_CHARGE = 2,
		SEVEN_DAY_REWARDS = 3,
		LIMITED_SALE = 4,
		ACCUMULATION_CHARGE = 5,
		CHARGE_AMOUNT = 6,
		ACCUMULATION_CUNSUME = 7,
		INVITE = 8,
		ACCUMULATION_LOGIN = 9,
		ENERGY = 10,
	}

	public enum LimitedSaleCoinType
	{
		/// <summary>
		/// GAMECOIN is 0, the default for an unset coin type.
		/// </summary>
		GAMECOIN = 0,
		CHARGECOIN = 1,
		ARENACOIN = 2,
	}
}
