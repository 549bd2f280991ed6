/// <summary>
/// Plain data holder with four public ints: ID, Crystal, ItemID, CharacterID.
/// </summary>
public class TrialSelectData {
    public int ID;
    public int Crystal;
    public int ItemID;
    public int CharacterID;
}
