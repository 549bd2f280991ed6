/// <summary>
/// Checks whether a stage, given by tag and tag number, or a player level allows entry.
/// </summary>
public interface IItemHintRepository
{
    bool CheckCanEnterStage(int tag, int tagNum);
    bool CheckPlayerLvCanEnterStage(int lv);
}
