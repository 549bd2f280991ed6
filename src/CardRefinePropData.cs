/// <summary>
/// Pairs an integer ID, zero by default, with an ItemGroup array.
/// </summary>
public class CardRefinePropData
{
	public int ID;
	public ItemGroup[] Prop;

	public CardRefinePropData()
	{
		ID = 0;
	}
}
