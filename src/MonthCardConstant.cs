/// <summary>
/// Two day counts for the month card: a duration of 30 and a disable span of 3.
/// </summary>
public enum MonthCardConstant
{
	MONTH_CARD_DISABLE_DAYS = 3,
	MONTH_CARD_DURATION = 30,
}
