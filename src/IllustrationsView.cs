/*
 * Unity view for the card illustration book: a lazily loaded singleton prefab under UI Root with a
 * wheel of rank tabs, a scrolling grid of card icons, the player's point label and a button that
 * opens the reward screen. CreateIllustrationView creates the presenter and subscribes it to the
 * view's show, tab-change and reward events. Start, which Unity runs later, hooks up tab and
 * reward input and wraps the object in a View. Every frame the tabs are offset around WheelRef. A
 * new card list replaces the grid only after the old icons are destroyed and a short wait has
 * passed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IllustrationsView : MonoBehaviour, IIllustrationsView
{
    public UITexture BgTexture;

    public IllustrationTab[] TabGroup;

    public UIScrollView ContentScrollView;

    public UIGrid ContentGrid;

    public GameObject ContentObj;

    public UILabel CurPointInfoLbl;

    public GameObject RwardBtnObj;

    public UICenterOnChild CenterOnChild;

    public GameObject ThemeGrid;
    public Transform WheelRef;
    public GameObject RemindObj;

    /// <summary>
    /// radiusSquare is computed from radius once in Awake (350 gives 122500), and both values are
    /// passed to every tab each frame.
    /// </summary>
    public float radius = 350f;
    private float radiusSquare;

    private IView view;

    private BetterList<GameObject> mChildGroup = new BetterList<GameObject>();

    public event System.Action OnShow;
    public event System.Action<int> OnTabChange;
    public event System.Action OnRewardPointUI;

    /// <summary>
    /// Limits the slide sound to once per touch: it is set on the first drag event and cleared when
    /// a tab press is released.
    /// </summary>
    private bool bSlideSoundPlayed = false;

    private static IllustrationsView instance;
    private static IllustrationsView Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject gameObject = GameObject.Find("UI Root");
                if (gameObject == null)
                {
                    Util.LogError("UI Root not found.");
                    return null;
                }

                GameObject original = Resources.Load("UI/Illustrations/IllustrationsView") as GameObject;
                if (original == null)
                {
                    Util.LogError("could not load IllustrationsView prefab");
                    return null;
                }

                GameObject instGo = NGUITools.AddChild(gameObject, original);
                if (instGo == null)
                {
                    Util.LogError("could not instantiate IllustrationsView");
                    return null;
                }

                instance = instGo.GetComponent<IllustrationsView>();
            }

            return instance;
        }
    }

    void Awake()
    {
        radiusSquare = radius * radius;

        // The reminder marker starts hidden until CheckUpdateRemind shows it.
        NGUITools.SetActive(RemindObj, false);
    }

    void OnDestroy()
    {
        instance = null;
    }

    void Start()
    {
        UIEventListener.Get(RwardBtnObj).onClick += this.DoRewardUI;

        // presenter must already be set when this line runs. CreateIllustrationView assigns it in
        // the same call that instantiates the prefab, and Unity calls Start only afterwards.
        this.view = new View(gameObject, string.Empty, null, presenter.Init());
        this.view.OnShow += new System.Action(() =>
        {
            gameObject.SetActive(true);

            if (OnShow != null)
                OnShow();
        });

        for (int i = 0; i < TabGroup.Length; ++i)
        {
            // This adds the current value of this view's OnTabChange delegate, which already holds
            // the presenter's handler because CreateIllustrationView subscribed it before Start.
            TabGroup[i].OnBtnAct += OnTabChange;
            // Tab indexes are 1-based, so array entry 0 stands for rank 1, matching the rank
            // comparison in SetTabInfo.
            TabGroup[i].Index = i + 1;

            UIEventListener.Get(TabGroup[i].gameObject).onPress = delegate(GameObject obj, bool bDown)
            {
                if(!bDown)
                    bSlideSoundPlayed = false;
            };

            UIEventListener.Get(TabGroup[i].gameObject).onDrag = delegate(GameObject obj, Vector2 v2)
            {
                if(!bSlideSoundPlayed)
                {
                    App.playSound(AudioBox.instance.Slide03Sound);
                    bSlideSoundPlayed = true;
                }
                
            };
        }
    }

    private IllustrationsPresenter presenter;

    public static void CreateIllustrationView()
    {
        IllustrationsView view = Instance;
        view.presenter = new IllustrationsPresenter(view);
        view.OnShow += view.presenter.OnShow;
        view.OnTabChange += view.presenter.OnTabChange;
        view.OnRewardPointUI += view.presenter.OnRewardPointUI;
    }

    public void ChangeBackground(string filename)
    {
        BgTexture.mainTexture = AssetLoader.getCachedUiBackground(filename);
    }

    public void SetTitle(string title)
    {
        view.HideBackTitle(delegate { view.ShowBackTitle(title); });
    }
    void LateUpdate()
    {
        UpdateItemOffset();
    }
    private void UpdateItemOffset()
    {
        // The wheel point is expressed in ThemeGrid's local space before it is passed to each tab
        // along with the radius values.
        Vector3 wheelPointLocal = ThemeGrid.transform.InverseTransformPoint(WheelRef.position);

        for (int i = 0; i < TabGroup.Length; ++i)
        {
            TabGroup[i].updateOffsetY(radius, radiusSquare, wheelPointLocal);
        }
    }

    public void SetUIActive(bool active)
    {
        if (gameObject)
            gameObject.SetActive(active);
    }

    private void DestroyChild()
    {
        if (mChildGroup.size == 0)
            return;

        // The loop runs from the end so RemoveAt does not shift entries not yet visited; null
        // entries are skipped and stay in the list.
        for (int i = mChildGroup.size - 1; i >= 0; --i)
        {
            if (mChildGroup[i] == null)
                continue;

            // Unity removes the object at the end of the frame, not at once; ResureDataCreate
            // waits 0.005 seconds after this before new rows are created.
            Destroy(mChildGroup[i]);
            mChildGroup.RemoveAt(i);
        }

        ContentScrollView.ResetPosition();
    }

    private IEnumerator ResureDataCreate(System.Action befact, System.Action afact)
    {
        if (befact != null)
            befact();

        DestroyChild();

        // A WaitForSeconds resumes no earlier than a later frame, after the destroyed icons are
        // gone.
        yield return new WaitForSeconds(0.005f);


        if (afact != null)
            afact();
    }

    /// <summary>
    /// Instantiates childObj under the grid once per list entry, lets action fill it, and records
    /// it in mChildGroup so DestroyChild can remove it; with a null grid or template nothing is
    /// added.
    /// </summary>
    private void CreateChild<T>(BetterList<T> list, GameObject childObj, System.Action<T, GameObject> action)
    {
        ContentScrollView.ResetPosition();

        if (ContentGrid != null && childObj != null)
        {
            for (int i = 0; i < list.size; ++i)
            {
                GameObject obj = NGUITools.AddChild(ContentGrid.gameObject, childObj);

                if (action != null)
                    action(list[i], obj);

                mChildGroup.Add(obj);
            }

            ContentGrid.Reposition();
        }

        ContentScrollView.ResetPosition();
    }

    private void DoRewardUI(GameObject obj)
    {
        App.playSound(AudioBox.instance.Btn04Sound);

        if (OnRewardPointUI != null)
            OnRewardPointUI();
    }

    /// <summary>
    /// The tab whose Index equals rank gets the selected label and a disabled button; every other
    /// tab is enabled.
    /// </summary>
    public void SetTabInfo(int rank)
    {
        for (int i = 0; i < TabGroup.Length; ++i)
        {
            if (rank == TabGroup[i].Index)
            {
                CardDataController.SetTabLbl(TabGroup[i].BtnLbl, true);
                TabGroup[i].BtnComp.isEnabled = false;
            }
            else
            {
                CardDataController.SetTabLbl(TabGroup[i].BtnLbl, false);
                TabGroup[i].BtnComp.isEnabled = true;
            }
        }
        SetTabCenter(rank);
    }

    private void SetTabCenter(int rank)
    {
        // Only two fixed tabs are ever centered: rank 4 or above centers TabGroup[3], and any
        // lower rank centers TabGroup[2]. For example, rank 1 centers the third entry. The array
        // needs at least four entries for this.
        if (rank >= 4)
        {
            CenterOnChild.CenterOn(TabGroup[3].transform);
        }
        else
        {
            CenterOnChild.CenterOn(TabGroup[2].transform);
        }
    }

    public void ShowSubChild(BetterList<IllustrationData> data)
    {
        // No step runs before the clear, so only the after-action is passed; the grid is rebuilt
        // once the old icons have been destroyed.
        StartCoroutine(ResureDataCreate(null, () =>
        {
            CreateChild<IllustrationData>(data, ContentObj, SetContentChild);
        }));
    }

    private void SetContentChild(IllustrationData data, GameObject obj)
    {
        // Each icon is named after its card ID.
        obj.name = data.cardData.ID.ToString();
        IllustrationIconChild childcomp = obj.GetComponent<IllustrationIconChild>();
        childcomp.SetData(data.kind, data.cardData);
    }

    public void SetCurPointLbl(string str)
    {
        CurPointInfoLbl.text = str;
    }

    public void CheckUpdateRemind()
    {
        // The marker is hidden first and shown again only when RemindManager reports a pending
        // illustration reminder.
        NGUITools.SetActive(RemindObj, false);

        if (RemindManager.instance.CheckIllustrationsRemind())
        {
            NGUITools.SetActive(RemindObj, true);
        }
    }

}
