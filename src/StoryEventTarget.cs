/// <summary>
/// What a story event acts on, numbered 1 to 4, so the default value 0 has no name.
/// </summary>
public enum StoryEventTarget
{
    Character = 1,
    Background = 2,
    Item = 3,
    Effect = 4
}
