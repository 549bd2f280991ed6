/// <summary>
/// GiftData kinds, returned as SendGift's situation; STAGE_GIFT marks an opened friend stage.
/// </summary>
public enum eGiftKind : byte
{
	NORMAL_GIFT = 0,
	LIKE_GIFT = 1,
	DISLIKE_GIFT = 2,
	LOVE_GIFT = 3,
	STAGE_GIFT = 4,
	SP_STAGE_GIFT = 5,
}
