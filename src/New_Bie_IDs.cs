/// <summary>
/// Tutorial chapters (DataStore.player.newbie).
/// </summary>
public class New_Bie_IDs
{
	public const int END = 99;
}
