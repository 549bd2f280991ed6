/// <summary>
/// Plain record of a gift item's ID, kind and friendship value.
/// </summary>
public class GiftData
{
    public int ID;
	public int Kind;
	public int FriendshipValue;
}
