/// <summary>
/// NPC event types with fixed values, from Talk at 0 to Guide at 6.
/// </summary>
public enum NpcEventKind
{
    Talk = 0,
    ExitTrigger = 1,
    GetItem = 2,
    Battle = 3,
    MoveCamera = 4,
    ReplaceTile = 5,
    Guide = 6
}
