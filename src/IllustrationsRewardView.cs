/*
 * Unity view for the point-reward screen. It is created lazily as a child of the UI Root object
 * from a Resources prefab and kept as one static instance until destroyed. CreateRewardView
 * subscribes a new presenter to the view's events and wraps the game object in a View whose show
 * event activates the object and raises OnShow. The presenter then pushes the title, background,
 * point total and reward list back through the view's setters. Each row's button sends its point
 * threshold through OnGetReward, with a callback that redraws the row as claimed.
 */
using UnityEngine;

public class IllustrationsRewardView : MonoBehaviour, IIllustrationsRewardView
{
    public UITexture BgTexture;

    public UIScrollView ScrollViewComp;

    public UIGrid GridComp;

    public UILabel CurPointNumLbl;

    public GameObject RewardChildObj;

    private IView view;

    public event System.Action OnShow;
    public event System.Action<uint, System.Action> OnGetReward;

    /// <summary>
    /// Static cache filled by Instance and cleared in OnDestroy, so the first access after
    /// destruction loads a new copy of the prefab.
    /// </summary>
    private static IllustrationsRewardView mInstance;
    private static IllustrationsRewardView Instance
    {
        get
        {
            if (mInstance == null)
            {
                // Each failing step logs and returns null without caching anything, so a later
                // access tries again from the start.
                GameObject gameObject = GameObject.Find("UI Root");
                if (gameObject == null)
                {
                    Util.LogError("UI Root not found.");
                    return null;
                }

                GameObject original = Resources.Load("UI/Illustrations/IllustrationsRewardView") as GameObject;
                if (original == null)
                {
                    Util.LogError("could not load IllustrationsRewardView prefab");
                    return null;
                }

                GameObject instGo = NGUITools.AddChild(gameObject, original);
                if (instGo == null)
                {
                    Util.LogError("could not instantiate IllustrationsRewardView");
                    return null;
                }

                mInstance = instGo.GetComponent<IllustrationsRewardView>();
            }

            return mInstance;
        }
    }

    void OnDestroy()
    {
        mInstance = null;
    }

    public static void CreateRewardView()
    {
        IllustrationsRewardView view = Instance;
        // The presenter constructor already calls Init, but that only builds an enumerator; a
        // separate Init enumerator is handed to View below.
        IllustrationsRewardPresenter presenter = new IllustrationsRewardPresenter(view);

        view.OnShow += presenter.OnShow;
        view.OnGetReward += presenter.OnGetReward;
        // SetTitle and HideBackTitle call through this private IView field, so they depend on this
        // assignment having happened.
        view.view = new View(view.gameObject, string.Empty, null, presenter.Init());
        // On show, the game object is activated before OnShow is raised, so the presenter fills
        // widgets on an active hierarchy.
        view.view.OnShow += new System.Action(() =>
            {
                view.gameObject.SetActive(true);

                if (view.OnShow != null)
                    view.OnShow();
            });
    }

    public void ChangeBackground(string filename)
    {
        BgTexture.mainTexture = AssetLoader.getCachedUiBackground(filename);
    }

    public void SetTitle(string title)
    {
        // The title is set by hiding the back title and, in the hide callback, showing it again
        // with the new text.
        view.HideBackTitle(delegate { view.ShowBackTitle(title); });
    }

    public void HideBackTitle()
    {
        view.HideBackTitle(null);
    }

    /// <summary>
    /// Both are empty, so UI Root show and hide requests have no effect on this view.
    /// </summary>
    public void ShowUIRoot(System.Action onHotweenComplete = null) { }
    public void HideUIRoot(System.Action onHotweenComplete = null) { }

    public void SetCurPointLbl(string str)
    {
        CurPointNumLbl.text = str;
    }

    public void CreateChild(BetterList<IllustrationRewardData> list)
    {
        // Rows are appended to the grid and no existing children are removed here, so a second
        // call adds a second set of rows.
        ScrollViewComp.ResetPosition();

        if (GridComp != null && RewardChildObj != null)
        {
            for (int i = 0; i < list.size; ++i)
            {
                GameObject obj = NGUITools.AddChild(GridComp.gameObject, RewardChildObj);
                // Each row is named after its point threshold; for example, a 150-point row is
                // named 150.
                obj.name = list[i].tabData.Point.ToString();

                IllustrationsRewardChild childComp = obj.GetComponent<IllustrationsRewardChild>();
                childComp.NumLbl.text = string.Empty;

                if (list[i].itemData != ItemData.Null)
                {
                    // The name and amount are joined with X and no spaces; for example, name Gold
                    // with amount 5 shows GoldX5.
                    childComp.ItemName.text = string.Format("{0}X{1}", list[i].itemData.Name, list[i].tabData.Amount);
                    ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, list[i].itemData.Icon, childComp.IconSp);
                }
                else
                {
                    // Without item data the row still shows the amount, for example X3, next to an
                    // empty icon.
                    childComp.ItemName.text = string.Format("{0}X{1}", string.Empty, list[i].tabData.Amount);
                    ResourceMgr.SetEmptyIcon(childComp.IconSp);
                }

                SetBtnState(childComp, list[i]);
                SetBtnAct(childComp, list[i]);
            }

            GridComp.Reposition();
        }

        ScrollViewComp.ResetPosition();
    }

    /// <summary>
    /// HadGot and NotEnough both disable the button, and NotEnough also wraps the point value in
    /// NGUI red color markup. Only Enough leaves the button enabled.
    /// </summary>
    private void SetBtnState(IllustrationsRewardChild listchild, IllustrationRewardData data)
    {
        switch(data.state)
        {
            case IllustrationRewardState.HadGot:
                listchild.PointLbl.text = string.Format(GlobalString.Text_Point, data.tabData.Point);
                Util.enableButton(listchild.BtnComp.gameObject, false);
                listchild.BtnLbl.text = GlobalString.Text_GotRewardWithGreyColor;
                break;
            case IllustrationRewardState.Enough:
                listchild.PointLbl.text = string.Format(GlobalString.Text_Point, data.tabData.Point);
                Util.enableButton(listchild.BtnComp.gameObject, true);
                listchild.BtnLbl.text = GlobalString.Text_GetReward;
                break;
            case IllustrationRewardState.NotEnough:
                listchild.PointLbl.text = string.Format(GlobalString.Text_Point, string.Format("[ff0000]{0}[-]", data.tabData.Point));
                Util.enableButton(listchild.BtnComp.gameObject, false);
                listchild.BtnLbl.text = GlobalString.Text_GetReward;
                break;
        }
    }

    private void SetBtnAct(IllustrationsRewardChild listchild, IllustrationRewardData data)
    {
        // The threshold is stored on the row so DoBtn can hand it back as target.
        listchild.Point = data.tabData.Point;

        listchild.BtnAct = (target) =>
        {
            // With no subscriber, a press does nothing beyond the row's own sound.
            if (OnGetReward != null)
            {
                // The callback runs only after a successful claim and redraws just this row as
                // claimed, without rebuilding the list.
                OnGetReward(target, delegate
                {
                    data.state = IllustrationRewardState.HadGot;
                    SetBtnState(listchild, data);
                });
            }
        };
    }
}
