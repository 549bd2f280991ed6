/// <summary>
/// Same values as Constant.MonthCardState: EXPIRE, BUY (1 to 3 days left), BOUGHT.
/// </summary>
public enum eMonthCardState : byte
{
	BUYABLE = 0,
	ALREADY_BUY = 1,
	TAKE_REWARD = 2,
}
