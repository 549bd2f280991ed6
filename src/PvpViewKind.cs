/// <summary>
/// PvP screen pages: Rank (0) and Report (1).
/// </summary>
public enum PvpViewKind
{
    Rank,
    Report,
}
