/// <summary>
/// Pairs a card number with a stage number as plain ints, and both default to 0.
/// </summary>
public struct LaunchFStageCardData
{
    public int card;
    public int stage;
}
