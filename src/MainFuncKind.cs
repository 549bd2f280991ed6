/// <summary>
/// Main menu sections numbered implicitly, from Home at 0 to Store at 5.
/// </summary>
public enum MainFuncKind
{
    Home = 0,
    Team,
    Town,
    Contest,
    Activity,
    Store,
}
