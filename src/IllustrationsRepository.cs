/*
 * Builds the illustration screens' data from the global DataStore: the cards of one rank, each
 * paired with the player's collection kind, the player's point total, and one reward row per
 * illustration tab entry. Each reward row is marked as claimed, claimable once the total reaches
 * its point threshold, or not yet reachable.
 */
using UnityEngine;

public struct IllustrationData
{
    public CardData cardData;
    public IllustrationKind kind;

    public IllustrationData(CardData card, IllustrationKind k)
    {
        cardData = card;
        kind = k;
    }
}

public class IllustrationsRepository : IIllustrationsRepository
{
    public IllustrationsRepository() { }

    public uint GetAllPointNum()
    {
        return DataStore.player.GetAllPointNum();
    }

    public BetterList<IllustrationData> GetRankCardData(int rank)
    {
        BetterList<IllustrationData> list = new BetterList<IllustrationData>();

        // The list keeps the enumeration order of DataStore.cardData; nothing is sorted here.
        foreach (var kv in DataStore.cardData)
        {
            /////// 벨에라 제외
            if (kv.Value.Rank == rank && kv.Value.Job != 9)
            {
                // Job 9 cards are skipped. Every other card of the rank gets the player's book
                // kind, looked up by its ID.
                var state = DataStore.player.GetCardBookKind(kv.Value.ID);
                list.Add(new IllustrationData(kv.Value, state));
            }
        }

        return list;
    }

    public BetterList<IllustrationRewardData> GetRewardData()
    {
        uint allPointNum = GetAllPointNum();
        BetterList<IllustrationRewardData> list = new BetterList<IllustrationRewardData>();

        foreach (var data in DataStore.illustrationsTab)
        {
            IllustrationRewardData rewardData = new IllustrationRewardData();
            rewardData.itemData = DataStore.GetItemData(data.Value.ItemIdx);
            rewardData.tabData = data.Value;

            // The claimed check comes before the point comparison, so a claimed reward stays
            // HadGot whatever the total. If not claimed, a total of 120 against a threshold of 150
            // gives NotEnough, and a total of 150 gives Enough, because the test is strictly
            // less-than.
            bool bGotState = DataStore.player.CheckHadGotCardBookReward(data.Value.Point);
            if (bGotState)
            {
                rewardData.state = IllustrationRewardState.HadGot;
            }
            else if (allPointNum < data.Value.Point)
            {
                rewardData.state = IllustrationRewardState.NotEnough;
            }
            else
            {
                rewardData.state = IllustrationRewardState.Enough;
            }
            list.Add(rewardData);
        }

        return list;
    }
}
