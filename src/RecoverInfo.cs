/// <summary>
/// Uses of a recovery item: the day of year of the last use and the uses left that day.
/// </summary>
public class RecoverInfo
{
	public int LastUse;
	public int Times;
}
