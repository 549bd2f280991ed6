/*
 * Connects a reward panel view to a repository for one stage tag. The constructor subscribes to
 * the view's events and at once fills the item list and sets the claim button. The button is
 * enabled only while the tag is cleared and its reward not yet taken, and this check reruns
 * whenever the view raises OnCheckGetReward.
 */
using UnityEngine;

public class ClearRewardPresenter {

    private IClearRewardView mView;
    private IClearRewardRepository repository;
    private int stageTagID;

    public ClearRewardPresenter(IClearRewardView view, IClearRewardRepository repository,int stageTagID)
    {
        mView = view;
        mView.OnGetReward += GetReward;
        mView.OnCheckGetReward += OnCheckGetReward;
        this.repository = repository;
        this.stageTagID = stageTagID;

        Init();
    }

    void Init()
    {
        mView.SetData(repository.GetRewardItems(stageTagID));
        OnCheckGetReward();
    }

    void GetReward()
    {
        // The claimed reward arrives as mail, so the mailbox opens once the claim succeeds.
        repository.GetReward(stageTagID, () => ServerProxy.mailbox((result, mail) => 
        {
            MailBoxView.CreateMailBox(mail);
        }));
    }

    void OnCheckGetReward()
    {
        if (repository.IsClear(stageTagID) && repository.IsGetReward(stageTagID) == false)
            mView.EnableGetReward(true);
        else
            mView.EnableGetReward(false);
    }


}
