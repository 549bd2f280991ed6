/// <summary>
/// Connects a reward tab view to its repository. Construction subscribes to both and pushes the
/// reward data into the view at once. Claim requests go to the repository, and successful claims
/// tell the view to mark that reward.
/// </summary>
public class RewardTabPresenter
{
    IRewardTabView view;
    IRewardRepository repository;

    public RewardTabPresenter(IRewardTabView view, IRewardRepository repository)
    {
        this.view = view;
        this.view.OnGetReward += GeItem;

        this.repository = repository;
        this.repository.OnUpdateReward += UpdateReward;
        Init();
    }

    void Init()
    {
        view.AddRewardData(repository.GetRewardDatas());
    }

    void GeItem(int rewardID)
    {
        repository.GetRewardItem(rewardID);
    }

    void UpdateReward(int rewardID)
    {
        view.UpdateReward(rewardID);
    }
}
