/*
 * Drives the quest screen UI: it builds rows of stage tags and stages from data a presenter passes
 * in, slides those lists and the surrounding UI root in and out with HOTween, and raises events
 * for tab changes, picks, reward claims and back for the presenter to handle. One panel is created
 * lazily from a prefab under "UI Root". Create or CreateExploreQuestView attaches a presenter and
 * wraps the panel in a View, together with a preload coroutine that drains the presenter's init
 * enumerator and loads the quest music. Each frame, unless the tween held in itemTweener is still
 * running, Update reapplies wheel offsets to the rows and rotates the wheel sprite in step with
 * the active scroll view. Three lists own the spawned rows; the Clear methods destroy them, and
 * the Hide/Show pairs turn row colliders off before a slide and back on when it completes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class QuestView : MonoBehaviour, IQuestView {
	/// <summary>
	/// Used as the slide duration in seconds for the stage and tag lists and for HideUIRoot;
	/// ShowQuests and HideQuests also pass it as the second argument of Ease.
	/// </summary>
	private const float tweenSpeed = 0.7f;
	/// <summary>
	/// Local x that lists and UIRoot slide to when hidden; the matching Show methods slide them
	/// back to x = 0.
	/// </summary>
	private const int offset = 1280;
    /// <summary>
    /// Local x where activity rows are parked after layout and after a SlideKind.Out; a
    /// SlideKind.In moves them to x = 0.
    /// </summary>
    private const float ActivityStageOffset = 800f;

	// UIs
    public UILabel GetClearReward;
    public UILabel GetPerfectClearReward;
    public UIScrollView StageTagScrollView;
    public UIScrollView QuestScrollView;
    public UIScrollView ActivityQuestScrollView;

    public GameObject StageTagGrid;
    public UIGrid      ActivityStageTagGrid;
    public GameObject QuestGrid;
	public GameObject NewQuestSprite;
    public List<QuestPage> QuestPageBtns;

    public GameObject StageTagRoot;
    public GameObject StageTagPrefab;
    public GameObject StageRoot;
    public GameObject StagePrefab;
    public Transform WheelRef;
    public Transform QuestWheelRef;
    public GameObject WheelSprite;
    public GameObject UIRoot;
    public GameObject ClearBtn;
    public GameObject PerfectClearBtn;
    public GameObject WheelBackground;

    public GameObject ActivityStageTagPrefab;
    public GameObject ActivityStagePrefab;
    public GameObject RewardBtns;

    /// <summary>
    /// Rows spawned by AddStageTags; owned here and destroyed by ClearStageTags.
    /// </summary>
    private IList<GameObject> questStageTags = new List<GameObject>();
    /// <summary>
    /// Rows spawned by AddQuests; owned here and destroyed by ClearQuests.
    /// </summary>
    private IList<GameObject> questStages = new List<GameObject>();
    /// <summary>
    /// Holds both activity tag rows and activity stage rows, because both are added under
    /// ActivityStageTagGrid and laid out as one list.
    /// </summary>
    private IList<GameObject> activityQuestStages = new List<GameObject>();
	/// <summary>
	/// Most recent list or UIRoot tween; Update does nothing while it is running, so wheel offsets
	/// don't fight the slide.
	/// </summary>
	private Tweener itemTweener;
	/// <summary>
	/// Scroll view whose y position drives the wheel rotation; set by SetScrollView and cleared by
	/// ShowActivityStage, which stops the rotation.
	/// </summary>
	private UIScrollView scrollView;
	private float radius = 350.0f;
	/// <summary>
	/// Cached as radius squared in Awake and passed with radius to each WheelOffset.updateOffset
	/// call.
	/// </summary>
	private float radiusSquare;
	/// <summary>
	/// Row count of the list last shown; it scales the wheel rotation, and when it is zero Update
	/// skips the rotation.
	/// </summary>
	private int itemCount;
	private UIDragScrollView dragScrollView;
	private IView view;
	private NewbieObject _newbieObject;
    /// <summary>
    /// Make the slide sound play once per press on stage rows (and tag rows for the second flag); a
    /// release resets them.
    /// </summary>
    private bool bSlideSoundPlayed = false;
    private bool bTagSlideSoundPlayed = false;

	private QuestPresenter m_questPresenter;

	public event Action<QuestPageType> OnChangeTab;
	public event Action<int> OnPickQuest;
	public event Action<int> OnPickQuestTag;
	public event Action OnBack;
	public event Action OnShow;
    public event Action OnGetClearReward;
    public event Action OnGetPerfectClearReward;
    public event Action<int> OnPickActivityStageTag;
    public event Action OnEnterNewStageTag;

	// 인스턴스 생성 구분
	
	static QuestView instance;
	/// <summary>
	/// Lazily instantiates the QuestPanel prefab under "UI Root". It logs and returns null if the
	/// root is missing, the prefab fails to load or AddChild fails. Awake of the new panel also
	/// sets instance, so both paths agree.
	/// </summary>
	public static QuestView Instance 
	{
		get{
			if(instance == null)
			{
				GameObject topObject = GameObject.Find("UI Root");
				if (topObject == null)
				{
					Util.LogError("UI Root not found.");
					return null;
				}
				
				GameObject go = Resources.Load("UI/Quest/QuestPanel") as GameObject;
				if (go == null)
				{
					Util.LogError("could not load QuestPanel prefab");
					return null;
				}
				
				GameObject qp = NGUITools.AddChild(topObject, go);
				if (qp == null)
				{
					Util.LogError("could not instantiate QuestPanel");
					return null;	
				}
				instance = qp.GetComponent<QuestView>();
			}
			
			return instance;
		}
	}
	
	/// <summary>
	/// The presenter is built before initView so its Init enumerator can feed preload. It is stored
	/// in m_questPresenter so that Start calls InitFinish and ResetPresenter can reach it.
	/// </summary>
	public static GameObject Create()
	{
		QuestView instance = Instance;
		instance.m_questPresenter = new QuestPresenter(instance);
		
 		instance.initView(instance.m_questPresenter.Init());
		
		return instance.gameObject;
	}
	
	/// <summary>
	/// Uses a MystQuestPresenter over a new repository. It leaves m_questPresenter untouched, so
	/// Start does not call InitFinish for this presenter.
	/// </summary>
	public static GameObject CreateExploreQuestView()
	{
		QuestView instance = Instance;
		var repository = new MystQuestRepository();
		var presenter = new MystQuestPresenter(instance, repository);
		instance.initView(presenter.Init());
		return instance.gameObject;
	}

	/// <summary>
	/// Passes the NewbieObject whose slots 0 and 1 AddStageTags and AddQuests fill with the rows to
	/// highlight.
	/// </summary>
	public void RunNewbie()
	{
		NewbieView.RunAndCheckNewbie(NewbieUIKind.QuestView, _newbieObject, false, false);		
	}
	
	// life cycle func	
	
	void Awake() {
        // Records the background texture name shown before this screen changes it, so that
        // SetFromBg can restore it later.
        FromBgName = MainUI.instance.Background.GetComponent<UITexture>().mainTexture.name;
		
		_newbieObject = gameObject.GetComponent<NewbieObject>();
		
		radiusSquare = radius*radius;
		
		// Tab buttons get no OnPage handler while newbie is 9 or 15, so taps on them during those
		// steps raise no OnChangeTab.
		if(DataStore.player.newbie != 15 && DataStore.player.newbie != 9)
		{
			for(int i = 0 ; i < QuestPageBtns.Count; ++i)
			{
				QuestPageBtns[i].OnPage += OnPage;	
			}	
		}
		
        UIEventListener.Get(ClearBtn).onClick += ClickClearBtn;
        UIEventListener.Get(PerfectClearBtn).onClick += ClickPerfectClearBtn;

        dragScrollView = gameObject.GetComponent<UIDragScrollView>();

		// Assigned here as well as in Instance, so a panel created any other way still becomes the
		// shared instance.
		instance = this;
	}
	
	/// <summary>
	/// Unity runs Start after AddChild has returned, so Create has already assigned
	/// m_questPresenter by the time it is checked here.
	/// </summary>
	void Start() {
		if(m_questPresenter != null)
		{
			m_questPresenter.InitFinish();		
		}

        // Clearing ChangingUI is deferred by one frame through App.runAtNextFrame.
        App.runAtNextFrame(()=> { App.ChangingUI = false; });
   	}

    /// <summary>
    /// Empty until Awake fills it; SetFromBg does nothing while it stays empty.
    /// </summary>
    string FromBgName = String.Empty;

	// init
	
	void initView(IEnumerator waitFor)
	{
		// The preload coroutine is handed to the View together with the panel; view.OnShow is
		// forwarded to this class's OnShow, and view.OnBack goes through OnClickBack.
		IEnumerator preloadEnumerator = preload(waitFor);
		view = new View(this.gameObject, "", null, preloadEnumerator);
		
		view.OnShow += () => {
			if (OnShow != null) {			
				OnShow();
			}
		};
		view.OnBack += OnClickBack;
	}

	/// <summary>
	/// Starts the music load first so that it overlaps the presenter's init, then advances waitFor
	/// one step per frame until it ends, then waits for the music callback. When App.CheckMusic
	/// returns true, no clip is loaded, bgm stays null and playMusic is skipped.
	/// </summary>
	IEnumerator preload(IEnumerator waitFor)
	{
		AudioClip bgm = null;
		bool musicLoaded = false;
		
		string bgmStr = "Quest";
		
		if (!App.CheckMusic(bgmStr))
		{
			AssetLoader.loadMusic(bgmStr, (clip)=>{
				bgm = clip;
				musicLoaded = true;
			});
		}
		else
		{
			musicLoaded = true;
		}

		// Each MoveNext runs one step of the presenter's init; enumerators it yields are not
		// stepped into, and each step costs one frame.
		while (waitFor.MoveNext()) {
			yield return null;
		}
		
		while(!musicLoaded)
		{
			yield return null;
		}

		if(bgm != null)
		{
			App.playMusic(bgm);
		}
		
	}

	/// <summary>
	/// Plays the button sound, then raises OnGetClearReward if anyone subscribed.
	/// </summary>
	void ClickClearBtn(GameObject g)
	{
        App.playSound(AudioBox.instance.Btn04Sound);

		if(OnGetClearReward != null)
		{
			OnGetClearReward();
		}
	}

	/// <summary>
	/// Same pattern as ClickClearBtn, but raises OnGetPerfectClearReward.
	/// </summary>
	void ClickPerfectClearBtn(GameObject g)
	{
        App.playSound(AudioBox.instance.Btn04Sound);
		
		if(OnGetPerfectClearReward != null)
		{
			OnGetPerfectClearReward();
		}
	}
	
	void OnDestroy()
	{
		// Clearing the static lets the next Instance access build a fresh panel.
		instance = null;

		view.OnShow -= OnShow;
		view.OnBack -= OnBack;
	}

    /// <summary>
    /// Scroll y from the previous frame; Update compares against it to detect movement.
    /// </summary>
    float lastPosY;

    /// <summary>
    /// Story and Special share StageTagScrollView. Any other page type leaves the drag target
    /// unchanged.
    /// </summary>
    public void SetPageScrollView(QuestPageType pageType)
    {
        switch (pageType)
        {
            case QuestPageType.Story:
            case QuestPageType.Special:
                dragScrollView.scrollView = StageTagScrollView;
                break;

            case QuestPageType.Activity:
                dragScrollView.scrollView = ActivityQuestScrollView;
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Moves the drag target to the new page's scroll view before telling listeners the tab
    /// changed.
    /// </summary>
    private void OnPage(QuestPageType pageType)
    {
        SetPageScrollView(pageType);

        if (OnChangeTab != null)
        {
            OnChangeTab(pageType);
        }     
    }

    /// <summary>
    /// Walks the data from last to first while i counts up, so the last entry sits at y = 0 and
    /// earlier ones step 160 lower. With 3 entries: data[2] is at 0, data[1] at -160, data[0] at
    /// -320. A stage counts as new when questHistory has no entry for its ID. Ends with
    /// UpdateItemOffset so the rows get their wheel offset at once.
    /// </summary>
    public void AddQuests(QuestPageType kind, IList<QuestStageData> questStageDatas)
    {
        int cnt = questStageDatas.Count - 1;
        for(int i = 0; cnt >= 0 ; ++i, --cnt)
        {
            var questStageData = questStageDatas[cnt];

            GameObject obj = NGUITools.AddChild(QuestGrid.gameObject, StagePrefab);
            if (obj)
            {
                // The {0:d4} format zero-pads the ID, so ID 7 gives "Quest0007".
                obj.name = string.Format("Quest{0:d4}", questStageData.ID);
                obj.transform.localPosition = new Vector3(0, i*-160, 0);

                questStages.Add(obj);

                // Assigning with = replaces any earlier handler. A release clears the flag so the
                // next drag plays the slide sound again, once.
                UIEventListener.Get(obj).onPress = delegate(GameObject go, bool bDown)
                {
                    if (!bDown)
                    {
                        bSlideSoundPlayed = false;
                    }
                };

                UIEventListener.Get(obj).onDrag = delegate(GameObject go, Vector2 delta)
                {
                    if (bSlideSoundPlayed == false)
                    {
                        App.playSound(AudioBox.instance.Special01Sound);
                        bSlideSoundPlayed = true;
                    }
                };

                StageObject item = obj.GetComponent<StageObject>();
                if (item)
                {
                    item.OnQuest = OnQuest;
                    item.StageID = questStageData.ID;
                    item.NameLabel.text = questStageData.Name;

                    QuestInfo questInfo = null;
                    if (DataStore.player.questHistory.TryGetValue(item.StageID, out questInfo))
                        item.SetNewStage(false);
                    else
                        item.SetNewStage(true);

                    // questInfo stays null for stages with no history entry and is passed to
                    // SetData that way.
                    item.SetData(kind, item.StageID, questInfo);

                    // For newbie 9 or 15 the highlighted row is the last data entry (top row at y
                    // = 0); for newbie 24 it is the first data entry (bottom row).
                    if ((cnt == questStageDatas.Count - 1 && (DataStore.player.newbie == 9 || DataStore.player.newbie == 15)) ||
                        (cnt == 0 && DataStore.player.newbie == 24))
                        _newbieObject.SetObj(1, obj);
                }
            }
        }

        UpdateItemOffset();
    }

    /// <summary>
    /// Calls UpdateData on every stage row that has a StageObject.
    /// </summary>
    private void UpdateQuest()
    {
        foreach (GameObject x in questStages)
        {
            var item = x.GetComponent<StageObject>();
            if (item)
            {
                item.UpdateData();
            }
        }
    }

    /// <summary>
    /// Refreshes the rows, makes QuestScrollView drive the wheel, and slides StageRoot back to x =
    /// 0 while keeping its y. Colliders turned off by HideQuests come back only when the slide
    /// completes, and then onHotweenComplete runs.
    /// </summary>
    public void ShowQuests(Action onHotweenComplete = null)
    {
        UpdateQuest();

        SetScrollView(QuestScrollView);

        itemCount = questStages.Count;

        TweenParms tp = new TweenParms();
        tp.Ease(Holoville.HOTween.EaseType.EaseInOutBack, tweenSpeed);
        tp.Prop("localPosition", new Vector3(0, StageRoot.transform.localPosition.y, 0));
        tp.OnComplete(()=> {
            for (int i = 0; i < questStages.Count; i++)
            {
                var colider = questStages[i].GetComponentInChildren<BoxCollider>();
                if (colider)
                {
                    colider.enabled = true;
                }
            }

            if (onHotweenComplete != null)
            {
                onHotweenComplete();
            }
        });

        itemTweener = HOTween.To(StageRoot.transform, tweenSpeed, tp);

        // This local hides the field of the same name. It points drag input at scrollView, which
        // SetScrollView has just set to QuestScrollView.
        UIDragScrollView dragScrollView = gameObject.GetComponent<UIDragScrollView>();
        if (dragScrollView)
        {
            dragScrollView.scrollView = scrollView;
        }
    }

    private void OnQuest(int stageID)
    {
        App.playSound(AudioBox.instance.Btn03Sound);

        if (OnPickQuest != null)
            OnPickQuest(stageID);
    }

    /// <summary>
    /// Unity destroys the objects at the end of the frame; the list is emptied now, so later calls
    /// no longer see the rows.
    /// </summary>
    public void ClearQuests()
    {
        for (int i = 0, cnt = questStages.Count; i < cnt; i++)
        {
            UnityEngine.Object.Destroy(questStages[i]);
            questStages[i] = null;
        }

        questStages.Clear();
    }

    /// <summary>
    /// Colliders go off first so rows can't be tapped mid-slide. After StageRoot reaches x =
    /// offset, the scroll view's position and clip offset are zeroed, so the list is unscrolled the
    /// next time it is shown.
    /// </summary>
    public void HideQuests(Action onHotweenComplete = null)
    {
        for (int i = 0; i < questStages.Count; i++)
        {
            var colider = questStages[i].GetComponentInChildren<BoxCollider>();
            if (colider)
            {
                colider.enabled = false;
            }
        }

        TweenParms tp = new TweenParms();
        tp.Ease(Holoville.HOTween.EaseType.EaseInOutBack, tweenSpeed);
        tp.Prop("localPosition", new Vector3(offset, StageTagRoot.transform.localPosition.y, 0));
        tp.OnComplete(()=> {
            QuestScrollView.gameObject.transform.localPosition = Vector3.zero;
            QuestScrollView.panel.clipOffset = Vector2.zero;

            if (onHotweenComplete != null)
            {
                onHotweenComplete();
            }
        });

        itemTweener = HOTween.To(StageRoot.transform, tweenSpeed, tp);
    }

    /// <summary>
    /// Same reverse layout as AddQuests: the last tag is at y = 0, each earlier tag 160 lower. Each
    /// row's click goes to OnStageTag, which reads the tag ID from its StageTagObject.
    /// </summary>
    public void AddStageTags(IList<QuestStageTag> stageTags)
    {
        int cnt = stageTags.Count - 1;
        for (int i = 0; cnt >= 0; ++i, --cnt)
        {
            var stageTag = stageTags[cnt];

            GameObject obj = NGUITools.AddChild(StageTagGrid, StageTagPrefab);
            if (obj)
            {
                obj.name = string.Format("StageTag{0:d4}", stageTag.ID);
                obj.transform.localPosition = new Vector3(0, i*-160, 0);

                questStageTags.Add(obj);
                UIEventListener.Get(obj).onClick = OnStageTag;

                UIEventListener.Get(obj).onPress = delegate(GameObject go, bool bDown)
                {
                    if (!bDown)
                    {
                        bTagSlideSoundPlayed = false;
                    }
                };

                UIEventListener.Get(obj).onDrag = delegate(GameObject go, Vector2 delta)
                {
                    if (bTagSlideSoundPlayed == false)
                    {
                        App.playSound(AudioBox.instance.Special01Sound);
                        bTagSlideSoundPlayed = true;
                    }
                };

                StageTagObject item = obj.GetComponent<StageTagObject>();
                if (item)
                {
                    item.SetData(stageTag);
                }

                // Newbie slot 0 always gets the row for the last tag entry, the top row.
                if ((cnt == stageTags.Count-1 && (DataStore.player.newbie == 9 || DataStore.player.newbie == 15)) || (cnt == stageTags.Count-1 && DataStore.player.newbie == 24))
                {
                    _newbieObject.SetObj(0, obj);
                }
            }
        }

        UpdateItemOffset();
    }

    /// <summary>
    /// Makes StageTagScrollView drive the wheel and slides StageTagRoot to x = 0 over tweenSpeed
    /// seconds. The colliders and onHotweenComplete follow on completion, as in ShowQuests.
    /// </summary>
    public void ShowStageTags(Action onHotweenComplete = null) 
    {
        SetScrollView(StageTagScrollView);

        itemCount = questStageTags.Count;

        TweenParms tp = new TweenParms();
        tp.Ease(Holoville.HOTween.EaseType.EaseInOutBack);
        tp.Prop("localPosition", new Vector3(0, StageTagRoot.transform.localPosition.y, 0));
        tp.OnComplete(()=>
        {
            for (int i = 0; i < questStageTags.Count; i++)
            {
                var colider = questStageTags[i].GetComponentInChildren<BoxCollider>();
                if (colider)
                {
                    colider.enabled = true;
                }
            }

            if (onHotweenComplete != null)
            {
                onHotweenComplete();
            }
        });
        itemTweener = HOTween.To(StageTagRoot.transform, tweenSpeed, tp);
    }

    /// <summary>
    /// Same deferred Destroy and immediate list clear as ClearQuests, applied to the tag rows.
    /// </summary>
    public void ClearStageTags()
    {
        for (int i = 0, cnt = questStageTags.Count; i < cnt; i++)
        {
            UnityEngine.Object.Destroy(questStageTags[i]);
            questStageTags[i] = null;
        }

        questStageTags.Clear();
    }

    /// <summary>
    /// Tag version of HideQuests: colliders off, StageTagRoot slides to x = offset, then
    /// StageTagScrollView is reset to its unscrolled origin.
    /// </summary>
    public void HideStageTags(Action onHotweenComplete = null)
    {
        for (int i = 0; i < questStageTags.Count; i++)
        {
            var colider = questStageTags[i].GetComponentInChildren<BoxCollider>();
            if (colider)
            {
                colider.enabled = false;
            }
        }

        TweenParms tp = new TweenParms();
        tp.Ease(Holoville.HOTween.EaseType.EaseInOutBack);
        tp.Prop("localPosition", new Vector3(offset, StageTagRoot.transform.localPosition.y, 0));
        tp.OnComplete(()=> 
        {
            StageTagScrollView.gameObject.transform.localPosition = Vector3.zero;
            StageTagScrollView.panel.clipOffset = Vector2.zero;

            if (onHotweenComplete != null)
            {
                onHotweenComplete();
            }
        });
        itemTweener = HOTween.To(StageTagRoot.transform, tweenSpeed, tp);
    }

    /// <summary>
    /// The tag ID comes from the clicked object's StageTagObject; with no component or no
    /// subscriber, only the sound plays.
    /// </summary>
    private void OnStageTag(GameObject g)
    {
        App.playSound(AudioBox.instance.Btn03Sound);

        StageTagObject item = g.GetComponent<StageTagObject>();
        if (item && OnPickQuestTag != null)
            OnPickQuestTag(item.ID);
    }

    /// <summary>
    /// Skipped while itemTweener runs. Activity slides never set itemTweener, so they do not pause
    /// it.
    /// </summary>
    void Update()
    {
        if (itemTweener != null && itemTweener.IsTweening(itemTweener.id))
            return;

        UpdateItemOffset();

        if (WheelSprite && scrollView != null && itemCount > 0)
        {
            // lastPosY is updated every frame, so only a move of more than 2 units within one
            // frame starts a wheel tween.
            float posY = scrollView.transform.localPosition.y;
            float Interval = lastPosY - posY;
            lastPosY = posY;

            if (Interval > 2f || Interval < -2f)
            {
                TweenParms tp = new TweenParms();
                // The target angle is absolute: -posY × itemCount / 10. With posY 300 and 5 rows,
                // the wheel turns to z = -150 over 0.5 s.
                tp.Prop("rotation", new Vector3(0, 0, -posY) * (itemCount / 10.0f));
                HOTween.To(WheelSprite.transform, 0.5f, tp);
            }
        }
    }

    /// <summary>
    /// The wheel reference points are converted into each grid's local space, so WheelOffset
    /// measures rows and the reference in the same space. Tags use WheelRef, stages QuestWheelRef.
    /// </summary>
    void UpdateItemOffset()
    {
        Vector3 wheelRef = StageTagGrid.transform.InverseTransformPoint(WheelRef.position);
        foreach (GameObject x in questStageTags)
        {
            var item = x.GetComponent<WheelOffset>();
            if (item)
            {
                item.updateOffset(radius, radiusSquare, wheelRef);
            }
        }

        Vector3 questRef = QuestGrid.transform.InverseTransformPoint(QuestWheelRef.position);
        foreach (GameObject x in questStages)
        {
            var item = x.GetComponent<WheelOffset>();
            if (item)
            {
                x.GetComponent<WheelOffset>().updateOffset(radius, radiusSquare, questRef);
            }
        }
    }

    /// <summary>
    /// Acts only when the stage background is already cached. It fades the background to alpha 0
    /// over 0.4 s, swaps the texture on completion, then fades back to opaque over another 0.4 s.
    /// </summary>
    public void ChangeBackground(string filename)
    {
        var tex = AssetLoader.getCachedStageBackground(filename);
        if (tex)
        {
            var uit = MainUI.instance.Background.GetComponent<UITexture>();
            if (uit)
            {
                TweenParms tp = new TweenParms();
                tp.Prop("color", new Color(1, 1, 1, 0));
                tp.OnComplete(()=>{
                    uit.mainTexture = tex;

                    HOTween.To(MainUI.instance.Background.GetComponent<UIWidget>(), 0.4f, new TweenParms().Prop("color", new Color(1, 1, 1, 1)));
                });

                HOTween.To(MainUI.instance.Background.GetComponent<UIWidget>(), 0.4f, tp);
            }
        }
    }

    /// <summary>
    /// Swaps the texture at once, then sets alpha to 0 and fades it in over 0.5 s. Nothing happens
    /// if the texture isn't cached or the background has no UITexture.
    /// </summary>
    public void SetBackground(string filename)
    {
        var tex = AssetLoader.getCachedStageBackground(filename);
        var uiTex = MainUI.instance.Background.GetComponent<UITexture>();

        if (tex != null && uiTex != null)
        {
            uiTex.mainTexture = tex;

            var uiWidget = uiTex.GetComponent<UIWidget>();
            if (uiWidget)
            {
                uiWidget.alpha = 0;
                TweenAlpha.Begin(MainUI.instance.Background, 0.5f, 1);
            }
        }
    }

    /// <summary>
    /// The new title is shown from the hide callback, so it appears only after the old title is
    /// gone.
    /// </summary>
    public void SetTitle(string title)
    {
        view.HideBackTitle(() => { view.ShowBackTitle(title); });
    }

    /// <summary>
    /// UIRoot returns to the origin over 0.3 s while WheelBackground moves to x = 365 in parallel.
    /// Only the UIRoot tween goes into itemTweener and carries onHotweenComplete.
    /// </summary>
    public void ShowUIRoot(Action onHotweenComplete = null)
    {
        TweenParms tp = new TweenParms();
        tp.Ease(Holoville.HOTween.EaseType.Linear);
        tp.Prop("localPosition", Vector3.zero);
        tp.OnComplete(()=>
        {    
            if (onHotweenComplete != null)
            {
                onHotweenComplete();
            }
        });

        itemTweener = HOTween.To(UIRoot.transform, 0.3f, tp);

        tp = new TweenParms();
        tp.Ease(Holoville.HOTween.EaseType.Linear);
        tp.Prop("localPosition", new Vector3(365, WheelBackground.transform.localPosition.y, WheelBackground.transform.localPosition.z));

        HOTween.To(WheelBackground.transform, 0.3f, tp);
    }

    /// <summary>
    /// UIRoot slides to x = offset over tweenSpeed, and WheelBackground to offset - 195 = 1085 over
    /// 0.3 s. The completion callback is tied to the UIRoot tween only.
    /// </summary>
    public void HideUIRoot(Action onHotweenComplete = null)
    {
        TweenParms tp = new TweenParms();
        tp.Ease(Holoville.HOTween.EaseType.Linear);
        tp.Prop("localPosition", new Vector3(offset, 0, 0));
        tp.OnComplete(()=> {
            if (onHotweenComplete != null)
            {
                onHotweenComplete();
            }
        });

        itemTweener = HOTween.To(UIRoot.transform, tweenSpeed, tp);

        tp = new TweenParms();
        tp.Ease(Holoville.HOTween.EaseType.Linear);
        tp.Prop("localPosition", new Vector3(offset - 195, WheelBackground.transform.localPosition.y, WheelBackground.transform.localPosition.z));

        HOTween.To(WheelBackground.transform, 0.3f, tp);
    }

    public void Close()
    {
        view.Close();
    }

    /// <summary>
    /// Forwards the View's back action to this class's OnBack subscribers.
    /// </summary>
    void OnClickBack()
    {
        if (OnBack != null) {
            OnBack();
        }
    }

    public void HideBackTitle()
    {
        view.HideBackTitle(null);
    }

    /// <summary>
    /// Exactly the buttons whose PageType matches are selected; all others are deselected.
    /// </summary>
    public void SetActivePageBtn(QuestPageType pageType)
    {
        for (int i = 0; i < QuestPageBtns.Count; ++i)
        {
            QuestPageBtns[i].SetSelect(QuestPageBtns[i].PageType == pageType);
        }
    }

    /// <summary>
    /// Shows or hides every tab button's GameObject.
    /// </summary>
    public void ShowPages(bool b)
    {
        for (int i = 0; i < QuestPageBtns.Count; ++i)
        {
            QuestPageBtns[i].gameObject.SetActive(b);
        }
    }

    /// <summary>
    /// Only the tag with tagID shows the new sprite; every other tag row has it turned off.
    /// </summary>
    public void SetNewStageTag(int tagID)
    {
        foreach (GameObject x in questStageTags)
        {
            var item = x.GetComponent<StageTagObject>();
            item.SetNewStageSprite(item.ID == tagID);
        }
    }

    /// <summary>
    /// Overrides the history-based new flags set in AddQuests: only stageID stays marked.
    /// </summary>
    public void SetNewStage(int stageID)
    {
        foreach (GameObject x in questStages)
        {
            var item = x.GetComponent<StageObject>();
            item.SetNewStage(item.StageID == stageID);
        }
    }

    /// <summary>
    /// Linear search that returns the first tag row with the ID, or null when none matches.
    /// </summary>
    private StageTagObject GetStageTagObject(int tagID)
    {
        for (int i = 0; i < questStageTags.Count; ++i)
        {
            StageTagObject stageTag = questStageTags[i].GetComponent<StageTagObject>();

            if (stageTag != null && stageTag.ID == tagID)
            {
                return stageTag;
            }
        }

        return null;
    }
    
    /// <summary>
    /// Turns the perfect mark on for each listed ID that has a row. Rows not in the list are left
    /// as they were, so this never turns a mark off.
    /// </summary>
    public void SetPerfectStageTag(IList<int> stageTags)
    {
        for (int i = 0; i < stageTags.Count; ++i)
        {
            var tag = GetStageTagObject(stageTags[i]);
            if (tag != null)
            {
                tag.SetPerfectActive(tag.ID == stageTags[i]);
            }
        }

    }

    /// <summary>
    /// Same as SetPerfectStageTag, but for the clear mark.
    /// </summary>
    public void SetClearStageTag(IList<int> stageTags)
    {      
        for (int i = 0; i < stageTags.Count; ++i)
        {
            var tag = GetStageTagObject(stageTags[i]);
            if (tag != null)
            {
                tag.SetClearActive(tag.ID == stageTags[i]);
            }
        }
    }

    /// <summary>
    /// The container and both claim buttons are shown or hidden together.
    /// </summary>
    public void ShowGetRewardBtn(bool b)
    {
        RewardBtns.SetActive(b);
        ClearBtn.SetActive(b);
        PerfectClearBtn.SetActive(b);
    }

    public void SetGetClear(bool b)
    {
        GetClearReward.gameObject.SetActive(b);
    }

    public void SetGetPerfectClear(bool b)
    {
        GetPerfectClearReward.gameObject.SetActive(b);
    }

    /// <summary>
    /// A null list adds nothing. Rows are created in reverse data order. Then the scroll view is
    /// reset and every row in activityQuestStages is placed at x = ActivityStageOffset, y = -index
    /// × cellHeight. With a cellHeight of 120, the third row sits at y = -240, parked until
    /// TweenActivityContent slides it in.
    /// </summary>
    public void AddActivityStageTags(IList<ActivityStageTagData> stageTags)
    {
         if (stageTags == null)
        {
            return;
        }

        int cnt = stageTags.Count - 1;
        for (int i = 0; cnt >= 0; ++i, --cnt)
        {
            ActivityStageTagData stageTag = stageTags[cnt];

            GameObject obj = NGUITools.AddChild(ActivityStageTagGrid.gameObject, ActivityStageTagPrefab);
            if (obj)
            {
                obj.name = string.Format("StageTag{0:d4}", stageTag.ID);

                activityQuestStages.Add(obj);

                ActivityStageTagObject item = obj.GetComponent<ActivityStageTagObject>();
                if (item)
                {
                    item.SetData(stageTag);
                    item.OnStageTag += OnActivityStageTag;
                    item.dragScrollView.scrollView = ActivityQuestScrollView;
                }
            }
        }
        
        ActivityQuestScrollView.ResetPosition();
        for (int i = 0; i < activityQuestStages.Count; i++)
        {
            activityQuestStages[i].transform.localPosition = new Vector3(
                ActivityStageOffset,
                -i * ActivityStageTagGrid.cellHeight,
                activityQuestStages[i].transform.localPosition.z);
        }
    }

    /// <summary>
    /// Colliders go off at once, and the slide runs one frame later through Util.runAtNextFrame.
    /// Each row keeps its y and z and moves to x = 0 for In or x = ActivityStageOffset for Out. The
    /// tweens are staggered by 0.05 s per row and last 0.8 s each.
    /// </summary>
    public void TweenActivityContent(SlideKind kind, Action onComplete = null)
    {
        for (int i = 0; i < activityQuestStages.Count; i++)
        {
            var colider = activityQuestStages[i].GetComponentInChildren<BoxCollider>();
            if (colider)
            {
                colider.enabled = false;
            }
        }

        StartCoroutine(Util.runAtNextFrame(() => 
        {
            // With no rows, onComplete still runs, one frame later.
            if (activityQuestStages.Count > 0)
            {
                if (kind == SlideKind.In)
                {
                    // Only a slide in resets the scroll view, so the rows arrive at the top of the
                    // list.
                    ActivityQuestScrollView.ResetPosition();
                }

                for (int i = 0; i < activityQuestStages.Count; ++i)
                {
                    Vector3 position = new Vector3(
                        activityQuestStages[i].transform.localPosition.x,
                        activityQuestStages[i].transform.localPosition.y,
                        activityQuestStages[i].transform.localPosition.z);

                    if (kind == SlideKind.In)
                    {
                        position = new Vector3(
                            0,
                            position.y,
                            position.z);
                    }
                    else
                    {
                        position = new Vector3(
                            ActivityStageOffset,
                            position.y,
                            position.z);
                    }

                    TweenParms tp = new TweenParms();
                    tp.Prop("localPosition", position); 
                    tp.Delay(i * 0.05f);
                    tp.Ease(Holoville.HOTween.EaseType.EaseInOutBack);

                    // Only the last row's tween gets the callback. It has the longest delay and
                    // the same 0.8 s duration, so it finishes last: with 10 rows it starts at 0.45
                    // s and ends at 1.25 s, and colliders come back only once every row has
                    // arrived.
                    if (i + 1 == activityQuestStages.Count)
                    {
                        tp.OnComplete(()=> 
                        {
                            for (int j = 0; j < activityQuestStages.Count; j++)
                            {
                                var colider = activityQuestStages[j].GetComponentInChildren<BoxCollider>();
                                if (colider)
                                {
                                    colider.enabled = true;
                                }
                            }

                            if (onComplete != null)
                            {
                                onComplete();
                            }
                        });
                    }

                    HOTween.To(activityQuestStages[i].transform, 0.8f, tp);
                }
            }
            else
            {
                if (onComplete != null)
                {
                    onComplete();
                }
            }
        }));
	}
     
    /// <summary>
    /// Forwards an activity tag row's pick to OnPickActivityStageTag subscribers.
    /// </summary>
    private void OnActivityStageTag(int stageTagID)
    {
        if (OnPickActivityStageTag != null)
        {
            OnPickActivityStageTag(stageTagID);
        }
    }

    /// <summary>
    /// Stages are added in data order and appended after any rows already in the list. The layout
    /// loop below then restacks the whole list, so stages continue below existing tags at x =
    /// ActivityStageOffset. Every stage gets the same cached banner texture.
    /// </summary>
    public void AddActivityStages(IList<QuestStageData> stages, string stageBanner)
    {
        if (stages == null)
        {
            return;
        }

        for (int i = 0; i < stages.Count; i++)
        {
            QuestStageData stage = stages[i];
            GameObject obj = NGUITools.AddChild(ActivityStageTagGrid.gameObject, ActivityStagePrefab);
            if (obj)
            {
                obj.name = string.Format("Quest{0:d4}", stage.ID);

                activityQuestStages.Add(obj);

                StageObject item = obj.GetComponent<StageObject>();

                if (item)
                {
                    QuestInfo questInfo = null;
                    // The TryGetValue result is ignored; questInfo stays null for stages without
                    // history.
                    DataStore.player.questHistory.TryGetValue(stage.ID, out questInfo);

                    item.SetData(QuestPageType.Activity, stage.ID, questInfo);
                    item.OnQuest = OnQuest;
                    item.dragScrollView.scrollView = ActivityQuestScrollView;
                    item.Background.mainTexture = AssetLoader.getCachedUiBackground(stageBanner);
                }
            }
        }

        for (int i = 0; i < activityQuestStages.Count; i++)
        {
            activityQuestStages[i].transform.localPosition = new Vector3(
                ActivityStageOffset, 
                -i * ActivityStageTagGrid.cellHeight,
                activityQuestStages[i].transform.localPosition.z);
        }
    }
   
    /// <summary>
    /// Deferred Destroy of every activity tag and stage row, with the list emptied at once.
    /// </summary>
    public void ClearActivityStage()
    {
        for (int i = 0, cnt = activityQuestStages.Count; i < cnt; i++)
        {
            UnityEngine.Object.Destroy(activityQuestStages[i]);
            activityQuestStages[i] = null;
        }

        activityQuestStages.Clear();
    }

	/// <summary>
	/// Clearing scrollView stops Update's wheel rotation until the next SetScrollView.
	/// </summary>
	public void ShowActivityStage(bool b)
    {
        scrollView = null;

        ActivityStagePanel.SetActive(b);
    }

    /// <summary>
    /// Lets callers raise OnEnterNewStageTag through the view.
    /// </summary>
    public void EnterNewStageTag()
    {
        if (OnEnterNewStageTag != null)
        {
            OnEnterNewStageTag();
        }
    }

    /// <summary>
    /// Calls Reset on m_questPresenter, which only Create assigns.
    /// </summary>
    public void ResetPresenter()
    {
        m_questPresenter.Reset();
    }

    /// <summary>
    /// Turns the tab buttons' colliders on or off without hiding the buttons.
    /// </summary>
    public void PagesEnable(bool b)
    {
        for (int i = 0; i < QuestPageBtns.Count; ++i)
        {
            var colider = QuestPageBtns[i].GetComponentInChildren<BoxCollider>();
            if (colider)
            {
                colider.enabled = b;
            }
        }
    }

    /// <summary>
    /// Reloads the background recorded in Awake. The texture is assigned in the load callback, so
    /// the swap may happen later.
    /// </summary>
    public void SetFromBg()
    {
        if (FromBgName != String.Empty)
        {
            AssetLoader.loadUiBackground(FromBgName, (Texture2D texture) =>
            {
                var uiTex = MainUI.instance.Background.GetComponent<UITexture>();
                uiTex.mainTexture = texture;
            });
        }
    }

    /// <summary>
    /// lastPosY is reset to the new view's current y so that Update's first comparison after a
    /// switch is not a jump between two scroll views, which would spin the wheel.
    /// </summary>
    private void SetScrollView(UIScrollView scrollView)
    {
        this.scrollView = scrollView;

        lastPosY = scrollView.transform.localPosition.y;
    }

    #region ActivityStagePanel;
    /// <summary>
    /// Activated or deactivated by ShowActivityStage.
    /// </summary>
    public GameObject ActivityStagePanel;
    #endregion;
}
