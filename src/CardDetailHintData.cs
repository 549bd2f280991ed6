/// <summary>
/// Value struct pairing an int position with a CardInfo.
/// </summary>
public struct CardDetailHintData {
    public int Pos;
    public CardInfo info;
}
