/// <summary>
/// Plain records: each friendship entry holds an ID and its groups of name, condition, condition
/// value and effect ID.
/// </summary>
public class FriendShipGroup
{
	public string Name;
	public int Condition;
	public int ConditionVal;
	public int EffectID;
}

public class FriendshipData
{
	public int ID;
	public FriendShipGroup[] Data;

	public FriendshipData()
	{
		ID = 0;
	}
}
