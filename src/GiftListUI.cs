/// <summary>
/// The gift list's tutorial gifts: the first (chapter 22) and the second (chapter 23) the player gives.
/// </summary>
public class GiftListUI
{
	public enum TutorialGiftID
	{
		FUN_BOOK = GlobalConst.FIRST_GIFT_ID,
		ROSE = GlobalConst.SECOND_GIFT_ID
	}
}
