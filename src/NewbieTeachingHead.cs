/// <summary>
/// Two tutorial head portraits, numbered 0 and 1.
/// </summary>
public enum NewbieTeachingHead
{
	Head01 = 0,
	Head02,
}
