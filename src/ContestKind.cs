/// <summary>
/// Contest kinds: PVP is zero and Trial is one.
/// </summary>
public enum ContestKind : int {
    PVP = 0,
    Trial = 1,
}
