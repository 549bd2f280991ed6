/// <summary>
/// Tabs of the item hint panel, numbered 0 to 2.
/// </summary>
public enum ItemHintTabKind
{
    Intro = 0, 
    Friendship = 1, 
    FragmentStage = 2,
}
