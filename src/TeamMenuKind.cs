/// <summary>
/// Team menu pages, from None at 0 to Equipment at 3.
/// </summary>
public enum TeamMenuKind
{
    None = 0,
    Partner,
    Bag,
    Equipment,
}
