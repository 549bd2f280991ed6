/// <summary>
/// Map transport kinds. TransNone is an alias for None (0).
/// </summary>
public enum TransportType
{
    None = 0,
    Start,
    End,
    Transport,
    TransToMap,
    TransNone = None,
}
