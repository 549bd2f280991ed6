/*
 * Runs the town explore hub: function buttons open the tavern, equipment vendor, myst quest or sea
 * explore screens through ExplorePresenter and hide this panel until View shows it again. Create
 * keeps one instance under UI Root. Awake builds the presenter, which at once pushes AP and myst
 * button state into this view, and hooks presenter.UpdateData to player changes until destroy. The
 * preload coroutine loads the town music unless it is already present, and OnShow restores the
 * village background and music. LateUpdate refreshes AP and the recovery countdown when refill
 * seconds change.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class ExploreView : MonoBehaviour, IExploreView
{
    public event Action<ExploreFuncKind> OnFunc;

	public List<GameObject> FuncBtns;

    public UILabel  TownName;

    public UILabel ExploreApLabel;

    public UILabel TimeLabel;
    
    public GameObject SmokeAni;

    public GameObject MystSprite;
    
    IView view;
    ExplorePresenter presenter;

    NewbieObject _newbieObject;
    
	/// <summary>
	/// Set only by Create; Create returns its object while it is set.
	/// </summary>
	static ExploreView instance;
    AudioClip bgm;

	public static GameObject Create()
	{
		if(instance == null)
		{
			GameObject go = GameObject.Find("UI Root");

			if(go == null)
			{
				Util.LogError(go + " not found.");
				return null;
			}

			GameObject prefab = Resources.Load("UI/Explore/ExplorePanel") as GameObject;

			if(prefab == null)
			{
				Util.LogError("could not load ExplorePanel prefab");
				return null;
			}

			GameObject parent = NGUITools.AddChild(go, prefab);

			if(parent == null)
			{
				Util.LogError("could not instantiate ExplorePanel view");
				return null;
			}

			instance = parent.GetComponent<ExploreView>();
		}

		return instance.gameObject;
	}

	void Awake()
	{
		for(int i = 0; i < FuncBtns.Count; i++)
		{
			// Assignment replaces any earlier handler on each button.
			UIEventListener.Get(FuncBtns[i]).onClick = Func;
		}

        presenter = new ExplorePresenter(this);
        // Plain assignment leaves the presenter's OnFunc as the only handler.
        OnFunc = presenter.OnFunc;

        SetWeater();

        view = new View(gameObject, GlobalString.ExploreTitle, preload: preload());
        view.OnShow += OnShow;
        DataStore.player.onChanged += presenter.UpdateData;

        _newbieObject = gameObject.GetComponent<NewbieObject>();
	}

    void OnShow()
    {
        gameObject.SetActive(true);
        // The background component is fetched before the async load so the callback can check it
        // still exists.
        var ut = MainUI.instance.Background.GetComponent<UITexture>();
        AssetLoader.loadUiBackground("BG_VILLAGE", p =>
        {
            if (ut)
            {
                ut.mainTexture = p;
            }
        });
        
        // bgm is set only when preload loaded the music itself; when the track already existed it
        // stays null and nothing is replayed here.
        if(bgm != null)
        {
        	App.playMusic(bgm);
        }
    }
    
    void Start ()
    {
        if(NewbieView.CheckNewbieTown())
        {
            NewbieView.RunAndCheckNewbie(NewbieUIKind.ExploreUI, _newbieObject, false, false);
        }
    }
    
	void OnDestroy()
	{
        DataStore.player.onChanged -= presenter.UpdateData;
	}

    IEnumerator preload()
    {
        bool musicLoaded = false;
        
        string bgmStr = "Town";
        
        if(App.CheckMusic(bgmStr))
        {
        	// If already exist this music, do not load.
            yield break;
        }
        
        AssetLoader.loadMusic(bgmStr, clip =>
        {
            bgm = clip;
            musicLoaded = true;
        });
        
        // 必要なリソースのロードを待機する
        while (!musicLoaded)
        {
            yield return null;
        }
        
        if(bgm != null)
        {
        	App.playMusic(bgm);
        }
    }

	void Func(GameObject g)
	{
		if(g && OnFunc != null)
		{
			App.playSound(AudioBox.instance.Btn01Sound);
			ExploreType et = g.GetComponent<ExploreType>();

			if(et)
			{
                // The chosen kind comes from the ExploreType on the clicked button; a button
                // without one does nothing beyond the sound.
                OnFunc(et.explore);
				gameObject.SetActive(false);
	        }
	    }
	}

    public void ShowSmokeAni()
    {
        StartCoroutine(DisplaySmokeAni());
    }

    IEnumerator DisplaySmokeAni()
    {
        // The myst sprite hides and smoke shows for 1 s, then both fade over 1 s: smoke to alpha 0
        // and the button at index 2 to alpha 1.
        MystSprite.SetActive(false);
        SmokeAni.SetActive(true);
        yield return new WaitForSeconds(1.0f);
        TweenAlpha.Begin(SmokeAni, 1.0f, 0.0f);
        TweenAlpha.Begin(FuncBtns[2], 1.0f, 1.0f);
    }

    public void ShowMystBtn()
    {
        MystSprite.SetActive(false);
        // Uses the same button index 2 that the smoke animation fades in.
        FuncBtns[2].SetActive(true);
    }

    public void SetExploreAp(int ap)
    {
        ExploreApLabel.text = string.Format(GlobalString.EexploreAp, ap);
    }

    long lastApRefillSeconds = -1;
	void LateUpdate()
	{
	    PlayerInfo p = DataStore.player;
	    int ap = p.ExploreAP;
		long sec = p.epRefillSeconds;
		// AP and the countdown are rewritten only when refill seconds change, unlike
		// ExploreSeaView, which writes AP every frame.
		if(lastApRefillSeconds != sec)
		{
			lastApRefillSeconds = sec;
	        SetExploreAp(DataStore.player.ExploreAP);
			
			if (sec < 0)
			{
				TimeLabel.text = string.Format(GlobalString.EexploreApRecoverTime, 0, 0);
			}
			else
			{
				// With 75 s left and a 300 s period, s is 75, passed as 1 minute and 15 seconds.
				long s = sec % DataStore.serverConfig.ExploreApRecoverTime;
				TimeLabel.text = string.Format(GlobalString.EexploreApRecoverTime, s / 60, s % 60);
			}
		}
	}

    /// <summary>
    /// 天气系统--显示某个场景特定的天气效果 *默认只显示一种天气
    /// </summary>
    private void SetWeater()
    {
        int weatherType = DataStore.GetConstantTabData(29);
        // A weather type of 0 means no weather view is created.
        if (weatherType == 0) return;
        WeatherView.CreateWeatherView(gameObject, weatherType, WeatherUIKind.NormalUI);
    }
}
