/*
 * Drives the point-reward screen. It waits for the catalog background to load, then fills the view
 * with the title, the player's point total and one row per reward. On a claim request it calls the
 * server, shows any received items, refreshes player data and then runs the caller's callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IllustrationsRewardPresenter
{
    private IIllustrationsRepository repository;

    private IIllustrationsRewardView view;

    public IllustrationsRewardPresenter(IIllustrationsRewardView view)
        : this(view, new IllustrationsRepository())
    {
    }

    public IllustrationsRewardPresenter(IIllustrationsRewardView view, IIllustrationsRepository repository)
    {
        this.view = view;
        this.repository = repository;

        // This only creates the iterator; the body of Init does not run until the returned
        // enumerator is stepped, for example as a coroutine.
        Init();
    }

    public IEnumerator Init()
    {
        bool backgroundLoaded = false;
        AssetLoader.loadUiBackground("catalog_BG", delegate(Texture2D texture)
        {
            backgroundLoaded = true;
        });

        while (!backgroundLoaded)
            yield return null;

        // One more frame is yielded after the background callback fires, before OnShow fills the
        // view.
        yield return null;

        OnShow();
    }

    public void OnShow()
    {
        view.SetTitle(GlobalString.Text_PointReward);
        view.ChangeBackground("catalog_BG");
        view.SetCurPointLbl(repository.GetAllPointNum().ToString());

        view.CreateChild(repository.GetRewardData());
    }

    public void OnGetReward(uint point, System.Action callback)
    {
        // Only a Success result does anything; on any other result the caller's callback never
        // runs.
        ServerProxy.cardbookReward(point, delegate(Result result, object data) 
        {
            if (result == Result.Success)
            {
                // When present, newItems is read as a list of objects and converted to ItemGroup
                // entries for the reward hint popup.
                Dictionary<string, object> recv = data as Dictionary<string, object>;
                object src;
                
                if (recv.TryGetValue("newItems", out src))
                {
                    List<ItemGroup> group = Util.toList<ItemGroup>(src as List<object>);
                    RewardHintUI.CreateShowData(group);
                }

                DataStore.player.notifyChanged();

                if (callback != null)
                    callback();
            }
        });
    }
}
