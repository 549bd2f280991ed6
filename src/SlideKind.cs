/// <summary>
/// Slide direction: In is 0 and Out is 1.
/// </summary>
public enum SlideKind
{
    In = 0,
    Out,
}
