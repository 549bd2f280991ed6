/// <summary>
/// ItemData.Category as PlayerInfo.AddReward sorts rewards (ItemType numbering; Card is no item category).
/// </summary>
public enum eITEM_BIG_TYPE
{
	Equipment = 1,
	Chest = 2,
	Card = 8,
}
