/// <summary>
/// Supplies the total point count, card data per rank and reward data for illustrations.
/// </summary>
public interface IIllustrationsRepository
{
    uint GetAllPointNum();
    BetterList<IllustrationData> GetRankCardData(int rank);
    BetterList<IllustrationRewardData> GetRewardData();
}
