/// <summary>
/// Exp and Coin amounts paired as two plain integer fields, without behaviour.
/// </summary>
public class ExploreExpCoin
{
	public int Exp;
	public int Coin;
}
