/// <summary>
/// Card menu kinds; Staff, numbered 9, is the only value.
/// </summary>
public enum CardMenuKind
{
	Staff = 9,
}
