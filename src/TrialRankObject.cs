/*
 * Shows one ranking row. SetData fills the rank, name, floor and day labels. It then looks up the
 * rank in DataStore.infinityRankingRewardTab and picks the reward icon and amount for the current
 * tab. The account ID and name are kept so that the party button can raise OnViewMember with them.
 */
using UnityEngine;
using System;

public class TrialRankObject : MonoBehaviour
{
    public UnityEngine.GameObject ViewPartyBtn;
    public ParseStringLabel RankLabel;
    public ParseStringLabel PlayerNameLabel;
    public ParseStringLabel FloorLabel;
    public UILabel RewardLabel;
    public ParseStringLabel DaysLabel;
    public UISprite CoinSprite;

    public event Action<string, string> OnViewMember;

    private string accountID;
    private string playerName;

    public void SetData(TrialRankKind kind, TrialRankData data)
    {
        accountID = data.accountID;
        playerName = data.Name;
        RankLabel.SetData(data.rank);
        PlayerNameLabel.SetData(data.Name);
        FloorLabel.SetData(data.floor);
        DaysLabel.SetData(data.continueIn);

        InfinityRankingRewardData rankData;
        // If the table has no row for this rank, the reward sprite and label keep their prefab
        // values.
        if (DataStore.infinityRankingRewardTab.TryGetValue(data.rank, out rankData))
        {
            int rewardType = 0;
            int rewardAmount = 0;

            // Rewards is indexed by tier, from element 0 for LevelA to element 3 for LevelD, so it
            // must hold at least four entries. A kind outside these four leaves type 0 and amount
            // 0.
            switch (kind)
            {
                case TrialRankKind.LevelA:
                    rewardType = rankData.Rewards[0].reward;
                    rewardAmount = rankData.Rewards[0].amount;
                    break;
                case TrialRankKind.LevelB:
                    rewardType = rankData.Rewards[1].reward;
                    rewardAmount = rankData.Rewards[1].amount;
                    break;
                case TrialRankKind.LevelC:
                    rewardType = rankData.Rewards[2].reward;
                    rewardAmount = rankData.Rewards[2].amount;
                    break;
                case TrialRankKind.LevelD:
                    rewardType = rankData.Rewards[3].reward;
                    rewardAmount = rankData.Rewards[3].amount;
                    break;
            }

            // Unknown reward types leave the sprite unchanged, but the amount is still shown.
            switch (rewardType)
            {
                case 0:// crystal
                    CoinSprite.spriteName = "T_COIN";
                    break;
                case 1:// gold
                    CoinSprite.spriteName = "market_coin";
                    break;
                case 2:// pirate coin
                    CoinSprite.spriteName = "PIRATE_COIN";
                    break;
                default:
                    break; ;
            }

            RewardLabel.text = rewardAmount.ToString();
        }
    }

    void Awake()
    {
        // Assigned with =, so this replaces any other click handler on the button.
        UIEventListener.Get(ViewPartyBtn).onClick = delegate(GameObject g)
        {
            if (null != OnViewMember)
            {
                OnViewMember(accountID, playerName);
            }
        };
    }

    void Start()
    {

    }
}
