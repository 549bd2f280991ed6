/*
 * Reward panel that lists reward items in a grid and offers Close and Get Reward buttons. The
 * static Create methods instantiate a prefab under the scene's "UI Root" and attach a
 * ClearRewardPresenter, backed by either the first-clear or the perfect-clear repository. Button
 * taps become events that the presenter handles, and the presenter sets the items and the button
 * state.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClearRewardView : MonoBehaviour ,IClearRewardView{

    public GameObject CloseBtn;
    public GameObject GetRewardBtn;
    public GameObject RewardItemPrefab;
    public UIGrid grid;

    public event System.Action OnGetReward;
    public event System.Action OnCheckGetReward;

    IView view;
    /// <summary>
    /// Stops with a logged error if the UI Root object or the prefab is missing. The presenter is
    /// not stored here; it stays reachable through the delegates it subscribes to the view's
    /// events.
    /// </summary>
    public static void CreateClearPanel(int stageTagID, System.Action OnGetRewardSuccess)
    {
        GameObject UIRoot = GameObject.Find("UI Root");
        if (UIRoot == null) { Util.LogError(UIRoot + " not found."); return; }

        GameObject prefab = Resources.Load("UI/Quest/ClearRewardPanel") as GameObject;
        if (prefab == null) { Util.LogError("could not load ClearRewardPanel prefab"); return; }

        GameObject go = NGUITools.AddChild(UIRoot, prefab);

        IClearRewardView view = go.GetComponent(typeof(IClearRewardView)) as IClearRewardView;

        ClearRewardPresenter presenter = new ClearRewardPresenter(view, new ClearRewardRepository(),stageTagID);
    }

    public static void CreatePerfectClearPanel(int stageTagID, System.Action OnGetRewardSuccess)
    {
        GameObject UIRoot = GameObject.Find("UI Root");
        if (UIRoot == null) { Util.LogError(UIRoot + " not found."); return; }

        GameObject prefab = Resources.Load("UI/Quest/PerfectClearRewardPanel") as GameObject;
        if (prefab == null) { Util.LogError("could not load PerfectClearRewardPanel prefab"); return; }

        GameObject go = NGUITools.AddChild(UIRoot, prefab);

        IClearRewardView view = go.GetComponent(typeof(IClearRewardView)) as IClearRewardView;

        ClearRewardPresenter presenter = new ClearRewardPresenter(view, new PerfectClearRewardRepository(), stageTagID);
    }


    void Awake()
    {
        UIEventListener.Get(CloseBtn).onClick += ClickClose;
        UIEventListener.Get(GetRewardBtn).onClick += GetReward;

        // The View wrapper's OnShow is routed to OnShow, which raises OnCheckGetReward so the
        // presenter re-evaluates the claim button each time the panel is shown.
        view = new View(this.gameObject, string.Empty, null, null);
        view.OnShow += OnShow;
    }

    void OnShow()
    {
        if (OnCheckGetReward != null)
            OnCheckGetReward();
    }

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    /// <summary>
    /// Appends one entry per item without removing earlier ones, so each call adds to the grid; a
    /// null list is ignored. Tapping an entry opens the item hint for its ItemID. repositionNow
    /// asks the grid to lay out the new children.
    /// </summary>
    public void SetData(List<UpdatedItemData> items)
    {
        if (items == null) return;

        for (int k = 0; k < items.Count; k++)
        {
            GameObject go = NGUITools.AddChild(grid.gameObject, RewardItemPrefab);
            if (go != null)
            {
                ClearRewardItem cri = go.GetComponent<ClearRewardItem>();
                cri.SetData(items[k]);
                cri.HintAct = (ItemID) =>
                    {
                        ItemHintView.CreateShowDataByID(ItemID, 1, 0, null, true);
                    };
            }
        }
        grid.repositionNow = true;
    }

    public void ClickClose(GameObject g)
    {
        App.playSound(AudioBox.instance.Sure01Sound);
        view.Close();
    }

    public void GetReward(GameObject g)
    {
        App.playSound(AudioBox.instance.Sure01Sound);
        if (OnGetReward != null)
            OnGetReward();
    }

    public void EnableGetReward(bool b)
    {
        GetRewardBtn.GetComponent<UIButton>().isEnabled = b;
    }
}
