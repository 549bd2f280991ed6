/// <summary>
/// Display type codes: StageTag is zero and StageData is one.
/// </summary>
public enum DisplayType : int {
    StageTag = 0,
    StageData = 1,
}
