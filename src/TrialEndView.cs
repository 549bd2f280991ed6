/*
 * Shows the trial result screen and returns to the trial menu. Awake spends one of the player's
 * remaining trial attempts and listens for player changes to refresh the remaining-count label.
 * SetData fills the floor, rank and count labels. Pressing OK destroys the panel and switches to
 * the Main scene.
 */
using UnityEngine;
using System;

public class TrialEndView : MonoBehaviour
{
    public UILabel TitleLabel1;
    public UILabel TitleLabel2;
    public UILabel TitleLabel3;

    public UnityEngine.GameObject OkBtn;
    public AudioClip OkSoundClip;

    void Awake()
    {
        UIEventListener.Get(OkBtn).onClick += OnClickOk;
        DataStore.player.onChanged += UpdateData;

        // Decremented once per panel created, before SetData reads the count for its label.
        DataStore.player.InfiniteBattleRemainContines--;
    }

    void UpdateData()
    {
        TitleLabel3.text =string.Format(GlobalString.TrialDailyCount,DataStore.player.InfiniteBattleRemainContines);
    }

    void Start()
    {

    }

    void OnDestroy()
    {
        DataStore.player.onChanged -= UpdateData;
    }

    void OnClickOk(GameObject g)
    {
        App.playSound(OkSoundClip);
        Destroy(gameObject);

        // After the scene changes, the contest page opens on the trial tab. The stage selection
        // reopens at the static TrialMainView.StageLv only if attempts remain.
        App.changeSceneUI("Main", delegate()
        {
            MainUI.ChangePage(MainFuncKind.Contest);
            ContestView.SetFunc(ContestKind.Trial);
            if (DataStore.player.InfiniteBattleRemainContines>0)
            {
                TrialSelectView.Create(TrialMainView.StageLv);           
            }
        });
    }

    public void SetData(int nowRank)
    {
        TitleLabel1.text = String.Format(GlobalString.TrialTodayFloor, DataStore.player.InfiniteBattleTopFloor);
        if ( nowRank == 999)
        {
            TitleLabel2.text = String.Format(GlobalString.TrialNowRank, nowRank);
        }
        else
        {
            TitleLabel2.text = String.Format(GlobalString.TrialNowRank, nowRank);
        }
        TitleLabel3.text = String.Format(GlobalString.TrialDailyCount, DataStore.player.InfiniteBattleRemainContines);
    }
}
