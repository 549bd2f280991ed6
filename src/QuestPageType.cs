/// <summary>
/// Quest page tabs, numbered from Story at 0 to Explore at 3.
/// </summary>
public enum QuestPageType
{
    Story = 0,
    Activity ,
    Special,
    Explore,
}
