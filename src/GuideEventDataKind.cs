/// <summary>
/// Guide event data kinds: None is zero, ClickTarget one, Slide two.
/// </summary>
public enum GuideEventDataKind : int {
    None = 0,
    ClickTarget = 1,
    Slide = 2,
}
