/// <summary>
/// Difficulty codes zero to two; TrialSelectView sends them to the server as plain ints.
/// </summary>
public enum DifficultyKind : int {
    Easy = 0,
    Normal = 1,
    Hard = 2,
}
