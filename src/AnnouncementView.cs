/*
 * Unity side of the announcement screen: Create builds one instance under the UI Root from a
 * Resources prefab, gives it a presenter and routes the back and button events to it. Start wraps
 * the object in a View and runs presenter.Init, after which the presenter calls back to fill the
 * list, switch between the list and detail groups and show a banner. List rows are rebuilt by a
 * coroutine that clears the old rows, waits briefly and adds one row per item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnnouncementView : MonoBehaviour, IAnnouncementView
{
    public event Action OnBack;
    public event Action OnBtn; 
    
    public UITexture BgTexture;
    public UITexture BgTexture2;
    public UIGrid ListGridComp;
    public UIScrollView ListScrollViewComp;
    public UIButton BtnComp;
    public UILabel BtnLbl;
    public GameObject ListChildObj;
    public UIScrollView DetailScrollViewComp;
    public GameObject ListGroupObj;
    public GameObject DetailGroupObj;
    public UITexture DetailTexture;
    public UILabel DetailTitleLbl;
    public UILabel DetailInfoLbl;

    private IView view;
    private AnnouncementPresenter presenter;

    private BetterList<AnnouncementChild> mChildGroup = new BetterList<AnnouncementChild>();

    private AnnouncementChild mDetailChild = null;

    /// <summary>
    /// Cleared in OnDestroy, so a later Create builds a new object.
    /// </summary>
    private static AnnouncementView mInstance = null;

    private static AnnouncementView Instance
    {
        get
        {
            // Each failing step logs and returns null without caching, so the next access tries
            // again.
            if (mInstance == null)
            {
                GameObject MAINUI = GameObject.Find("UI Root");

                if (MAINUI == null)
                {
                    Util.LogError("UI Root not found.");
                    return null;
                }

                GameObject AnnounceObject = Resources.Load("UI/Announcement/AnnouncementView")
                    as GameObject;

                if (AnnounceObject == null)
                {
                    Util.LogError("could not load AnnouncementView prefab");
                    return null;
                }

                GameObject instance = NGUITools.AddChild(MAINUI, AnnounceObject);

                if (instance == null)
                {
                    Util.LogError("could not instantiate AnnouncementView");
                    return null;
                }

                mInstance = instance.GetComponent<AnnouncementView>();
            }

            return mInstance;
        }
    }

    void Start()
    {
        // Create assigns presenter right after instantiation, before Unity runs Start, so Init can
        // be passed here. Back presses from View are relayed to OnBack.
        view = new View(this.gameObject, GlobalString.Text_Announcement, null, presenter.Init());
        view.OnBack += () => { if (OnBack != null) OnBack(); };
    }

    void OnDestroy()
    {
        mInstance = null;
    }

    public void Close()
    {
        this.view.Close();
    }

    public static void Create()
    {
        AnnouncementView view = AnnouncementView.Instance;
        view.presenter = new AnnouncementPresenter(view);
        view.OnBack += view.presenter.OnBack;
        view.OnBtn += view.presenter.OnBtn;
    }

    public void ChangeBackground(string filename)
    {
        this.BgTexture.mainTexture = AssetLoader.getCachedUiBackground(filename);
    }

    public void ChangeBackgroudForward(string filename)
    {
        this.BgTexture2.mainTexture = AssetLoader.getCachedStageBackground(filename);
    }

    public void SetListGroupActive(bool active)
    {
        this.ListGroupObj.SetActive(active);
    }

    public void SetDetailGroupActive(bool active)
    {
        this.DetailGroupObj.SetActive(active);
    }

    public void SetDetailData(AnnouncementInfo data, AnnouncementChild child)
    {
        this.DetailTitleLbl.text = data.title;
        this.DetailInfoLbl.text = data.content;
        this.DetailScrollViewComp.ResetPosition();

        // Only the row currently shown in the detail page keeps the handler.
        if (this.mDetailChild != null)
            this.mDetailChild.onBannerDownloaded -= this.onBannerDownloaded;
        child.onBannerDownloaded += this.onBannerDownloaded;
        this.mDetailChild = child;

        // Reading child.banner may start a download, and when it finishes onBannerDownloaded
        // replaces this texture.
        this.DetailTexture.mainTexture = child.banner;
    }

    private void onBannerDownloaded(Texture2D banner)
    {
        this.DetailTexture.mainTexture = banner;
    }

    private void DestroyChild()
    {
        if (mChildGroup.size == 0)
            return;

        // Walks backward so RemoveAt does not shift entries not yet visited. Rows whose object is
        // already gone are skipped.
        for (int i = mChildGroup.size - 1; i >= 0; i--)
        {
            if (mChildGroup[i].gameObject == null)
                continue;

            GameObject.Destroy(mChildGroup[i].gameObject);
            mChildGroup.RemoveAt(i);
        }
        this.ListScrollViewComp.ResetPosition();
    }

    private IEnumerator ResureDataCreate(List<AnnouncementInfo> list, GameObject childObj, Action<AnnouncementInfo, AnnouncementChild> action)
    {
        this.DestroyChild();

        // Object.Destroy takes effect at the end of the frame, so the short wait lets the removed
        // rows disappear before new ones are added and the grid repositions.
        yield return new WaitForSeconds(0.005f);

        this.ListScrollViewComp.ResetPosition();

        if (this.ListGridComp != null && childObj != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                GameObject obj = NGUITools.AddChild(this.ListGridComp.gameObject, childObj);
                obj.name = i.ToString();
                // action fills the row's data and click handler; the presenter passes SetChildData
                // here.
                AnnouncementChild child = obj.GetComponent<AnnouncementChild>();
                if (action != null)
                    action(list[i], child);

                mChildGroup.Add(child);
            }
            this.ListGridComp.Reposition();
        }
        this.ListScrollViewComp.ResetPosition();
    }

    public void CreateChildList(List<AnnouncementInfo> list, Action<AnnouncementInfo, AnnouncementChild> act)
    {
        // Runs as a coroutine, so the new rows exist only after at least the wait in
        // ResureDataCreate.
        this.StartCoroutine(this.ResureDataCreate(list, this.ListChildObj, act));
    }

    public void SetBtnLbl(string str)
    {
        this.BtnLbl.text = str;
    }

    public void DoBtn()
    {
        App.playSound(AudioBox.instance.Btn04Sound);
        // Create subscribes presenter.OnBtn here, which switches between the old and new lists.
        if (OnBtn != null)
            OnBtn();
    }
}
