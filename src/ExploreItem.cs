/// <summary>
/// An item value paired with its amount, held as two plain integers.
/// </summary>
public class ExploreItem
{
	public int item;
	public int amount;
}
