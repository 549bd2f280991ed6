/*
 * Connects the buff shop view to its repository. The constructor subscribes to the view's
 * OnSelectBuff and at once fills the view with all buffs and the player's crystal count. A
 * selection is checked against the current crystal count before the purchase request goes to the
 * server.
 */
using UnityEngine;

public class TrialBuffPresenter
{
    ITrialBuffView view;
    ITrialBuffRepository repository;

    /// <summary>
    /// Uses the default repository, which reads from DataStore.
    /// </summary>
    public TrialBuffPresenter(ITrialBuffView view) : this(view, new TrialBuffRepository())
    {

    }

    public TrialBuffPresenter(ITrialBuffView view, ITrialBuffRepository repository)
    {
        this.view = view;
        // TrialBuffView.Create does not store the presenter, so this subscription is what keeps it
        // reachable.
        this.view.OnSelectBuff += SelectBuff;
        this.repository = repository;
        Init();
    }

    private void Init()
    {
        view.AddDatas(repository.GetBuffDatas());
        view.SetCrystalCount(repository.GetPlayerCrystal());
    }

    /// <summary>
    /// 効果購入
    /// </summary>
    void SelectBuff(int id)
    {
        int crystal = repository.GetPlayerCrystal();
        TrialBuffData buffData = repository.GetBuffData(id);

        // An unknown ID and too few crystals both end in the same no-crystal message. For example,
        // 40 crystals against a cost of 50 fails here without contacting the server.
        if (buffData != null && crystal >= buffData.Cost)
        {
            App.playSound(AudioBox.instance.Buy01Sound);

            ServerProxy.buyBuffEffect(id, (Result result, object data) =>
            {
                if (result == Result.SUCCEED)
                {
                    CentralMsg.ShowMsg(GlobalString.Text_BuySuccess);
                }
                else if (result != Result.ERR_HANDLED)
                {
                    // ERR_HANDLED results get no further message; every other failure is shown in
                    // a message box.
                    SimpleMsgBox.ShowMsg(result);
                }
            });
        }
        else
        {
            App.playSound(AudioBox.instance.Error01Sound);
            view.ShowMessage(GlobalString.NoCrystal);
        }
    }
}
