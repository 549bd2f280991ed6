/// <summary>
/// Gift code error results as negative codes, minus one to minus four.
/// </summary>
public enum GiftCodeErrors : int {
    HadGot = -1,
    WrongCode = -2,
    ExpireCode = -3,
    NotBeginCode = -4,
}
