/// <summary>
/// Plain record holding an array of unsigned exchange values.
/// </summary>
public class GameCoinExchangeTabData
{
	public uint[] Values;
}
