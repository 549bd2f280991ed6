/*
 * NGUI component that implements IGiftBoxView for the present box screen. CreateGiftBox gets the
 * single instance, instantiating the prefab under UI Root on first use, then attaches a
 * GiftBoxPresenter and routes tab events to it. Start runs afterwards and hands presenter.Init to
 * a View, so the presenter must be set before Start. Page requests rebuild the reward list in a
 * coroutine that stops any build already running, destroys the old rows and adds new rows in
 * batches. OnDestroy clears the instance, so the next CreateGiftBox makes a new one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// プレゼントボックス（ログボ，Lvボのリスト表示など） ViewComponentクラス
/// </summary>
public class GiftBoxView : MonoBehaviour, IGiftBoxView
{
    /// <summary>
    /// その日の背景画像
    /// </summary>
    public UITexture BgTexture;

    /// <summary>
    /// 上下の矢印がついているスクロールビュー
    /// </summary>
    public UIScrollView ScrollViewComp;

    /// <summary>
    /// BonusListChildを整列させるコンポーネントを持っているもの
    /// </summary>
    public UIGrid GridComp;

    /// <summary>
    /// 子オブジェクトを全て削除
    /// </summary>
    private void DestroyChild()
    {
        // Walks backwards so RemoveAt does not shift entries still to be visited. Entries whose
        // gameObject compares null are skipped and stay in the list.
        if (mChildGroup.Count == 0) return;

        for (int i = mChildGroup.Count - 1; i >= 0; --i)
        {
            if (mChildGroup[i].gameObject == null) continue;

            Destroy(mChildGroup[i].gameObject);
            mChildGroup.RemoveAt(i);
        }
        ScrollViewComp.ResetPosition();
    }
    
    public UILabel TabLoginGiftLbl;
    public UILabel TabLvUpGiftLbl;
        
    public GameObject RemindLogin;
    public GameObject RemindLvUp;

    public GameObject ListChildObj;
    
    public void CreateLoginRewardPage(List<DailyLoginRewardTabData> list, Action<int, DailyLoginRewardTabData, GiftRewardChild> act)
    {
        CardDataController.SetTabLbl(TabLoginGiftLbl, true);
        CardDataController.SetTabLbl(TabLvUpGiftLbl, false);
        
        CreateDataList(list, act);
    }
    
    public void CreateLevelRewardPage(List<LevelRewardTabData> list, Action<int, LevelRewardTabData, GiftRewardChild> act)
    {
        CardDataController.SetTabLbl(TabLoginGiftLbl, false);
        CardDataController.SetTabLbl(TabLvUpGiftLbl, true);
        
        CreateDataList(list, act);
    }

    /// <summary>
    /// リスト生成
    /// </summary>
    private void CreateDataList<T>(List<T> list, Action<int, T, GiftRewardChild> act)
    {
        // Stopping the previous build keeps two coroutines from filling the grid at once after a
        // quick tab switch.
        if (mCreateCoroutine != null)
        {
            StopCoroutine(mCreateCoroutine);
        }
        mCreateCoroutine = StartCoroutine(ResureDataCreate(list, act));
    }

    private IEnumerator ResureDataCreate<T>(List<T> list, Action<int, T, GiftRewardChild> act)
    {
        LoadingTransition.ShowLoadingIcon(true, false);
        
        DestroyChild();
        // Unity defers Destroy to the end of the frame, so this short wait lets the old rows go
        // before the new ones are laid out.
        yield return new WaitForSeconds(0.005f);

        // The scroll view stays hidden while rows are added. It is shown again only when GridComp
        // and ListChildObj are both set.
        ScrollViewComp.gameObject.SetActive(false);
        if (GridComp != null && ListChildObj != null)
        {
            int loadCount = 0; 
            for (int i = 0; i < list.Count; ++i)
            {
                // After every four rows the grid is laid out and the build pauses for 0.1 s; with
                // ten rows the pauses come before rows 4 and 8.
                if (3 < loadCount)
                {
                    loadCount = 0;
                    GridComp.Reposition();
                    ScrollViewComp.ResetPosition();
                    yield return new WaitForSeconds(0.1f);
                }
                GameObject obj = NGUITools.AddChild(GridComp.gameObject, ListChildObj);
                obj.name = i.ToString();
                GiftRewardChild child = obj.GetComponent<GiftRewardChild>();
                
                // Each row gets a UIDragScrollView that points at ScrollViewComp, so dragging on a
                // row scrolls the list.
                var dragScrollView = obj.AddComponent<UIDragScrollView>();
                dragScrollView.scrollView = ScrollViewComp;

                if (act != null)
                {
                    // The presenter's row setup runs as soon as the row exists and receives the
                    // list index.
                    act(i, list[i], child);
                }
                
                mChildGroup.Add(child);
                ++loadCount;
            }

            ScrollViewComp.gameObject.SetActive(true);
            GridComp.Reposition();
        }

        ScrollViewComp.ResetPosition();
        
        // If a newer build stops this coroutine, that build shows the loading icon again and hides
        // it when it finishes.
        LoadingTransition.ShowLoadingIcon(false, false);
    }
    
    // インスタンス (外部アクセス禁止）
    private static GiftBoxView mInstance = null;

    /// <summary>
    /// インスタンスの取得
    /// </summary>
    private static GiftBoxView Instance
    {
        get
        {
            // Unity's null check also treats a destroyed instance as null. On a load or
            // instantiate failure, the error is logged and null is returned without caching
            // anything.
            if (mInstance == null)
            {
                // UI Rootがないと表示されない
                GameObject root = GameObject.Find("UI Root");
                
                GameObject prefab = Resources.Load("UI/GiftBox/GiftBoxView") as GameObject;
                if (prefab == null)
                {
                    Util.LogError("could not load GiftBoxView prefab");
                    return null;
                }

                GameObject obj = NGUITools.AddChild(root, prefab);
                if (obj == null)
                {
                    Util.LogError("could not instantiate GiftBoxView view");
                    return null;
                }

                mInstance = obj.GetComponent<GiftBoxView>();
            }
            return mInstance;
        }
    }

    public static void CreateGiftBox()
    {
        GiftBoxView view = Instance;
        // A new presenter replaces any earlier one, and its OnChangeTab is added to the event.
        view.presenter = new GiftBoxPresenter(view);
        
        view.OnChangeTab += view.presenter.OnChangeTab;
    }
	
    void Start()
    {
        TabLoginGiftLbl.text = GlobalString.Text_LoginReward;
        TabLvUpGiftLbl.text = GlobalString.Text_LevelReward;
        
        // presenter.Init is passed as the View's iterator, so CreateGiftBox must already have set
        // presenter.
        view = new View(gameObject, string.Empty, null, presenter.Init());
        
        view.ShowSmallBtn(false);
    }

    void OnDestroy()
    {
        mInstance = null;
    }
    
    /// <summary>
    /// 背景のテクスチャを変更
    /// </summary>
    /// <param name="filename">背景画像のファイル名</param>
    public void ChangeBackground(string filename)
    {
        BgTexture.mainTexture = AssetLoader.getCachedUiBackground(filename);
    }
    
    /// <summary>
    /// 大タイトルの文字列の変更
    /// </summary>
    /// <param name="title">大タイトルの文字列</param>
    public void SetTitle(string title)
    {
        // The new title is shown only after hiding the previous one has completed.
        view.HideBackTitle(delegate()
        {
            view.ShowBackTitle(title);
        });
    }
    
    /// <summary>
    /// タブが変更されたときに呼ばれる
    /// </summary>
    public event Action<GiftBoxTabKind> OnChangeTab;
    
    /// <summary>
    /// ログボのタブ押したときに
    /// </summary>
    
    public void DoTabLoginReward()
    {
        App.playSound(AudioBox.instance.Btn02Sound);
        // When no handler is subscribed, only the sound plays.
        if (OnChangeTab != null)
        {
            OnChangeTab(GiftBoxTabKind.LoginReward);
        }
    }
    
    /// <summary>
    /// LVボのタブ押したときに
    /// </summary>
    
    public void DoTabLevelReward()
    {
        App.playSound(AudioBox.instance.Btn02Sound);
        if (OnChangeTab != null)
        {
            OnChangeTab(GiftBoxTabKind.LevelReward);
        }
    }
    
    public void ShowRemindLogin(bool bShow)
    {
        NGUITools.SetActive(RemindLogin, bShow);
    }
    
    public void ShowRemindLvLp(bool bShow)
    {
        NGUITools.SetActive(RemindLvUp, bShow);
    }

    private GiftBoxPresenter presenter;
    private IView view;
    
    private List<GiftRewardChild> mChildGroup = new List<GiftRewardChild>();

    /// <summary>
    /// Handle of the running list build, kept so CreateDataList can stop it.
    /// </summary>
    private Coroutine mCreateCoroutine;
}
