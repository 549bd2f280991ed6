/*
 * The view for the ship-position screen: a singleton, created lazily under "UI Root", that builds
 * its presenter in Awake. It routes drag-and-drop exchanges from DragRoot to the presenter's
 * DoSetJob and receives per-slot display data back through SetFormatData. The per-slot arrays are
 * indexed by position, and DoDragging needs the label and frame arrays to be at least as long as
 * IconSp. Destroying the screen sends the current arrangement to the server and clears the
 * singleton, so the next CreateShowData builds a new one.
 */
using UnityEngine;

public class ShipJobUI : MonoBehaviour,IShipJobUI
{
    public UITexture BgTexture;
    public UILabel[] JobTitleLbl;
    public UILabel[] IconLvLbl;
    public UILabel[] EffectLbl;
    public UITexture[] IconSp;
    public UISprite[] FrameSp;
    public DragRoot DragRootComp;
    public event System.Action<int, int> OnSetJobAct;
    public event System.Action OnShow;
    public event System.Action<System.Action> OnBack;
    IView view = null;

    private ShipJobPresenter m_presenter;
    private static ShipJobUI mInstance = null;
    /// <summary>
    /// Returns null when the prefab cannot be loaded or instantiated.
    /// </summary>
    static ShipJobUI Instance
    {
        get
        {
            if (mInstance == null)
            {
                var uiroot = GameObject.Find("UI Root");

                var res = Resources.Load("UI/Card/ShipJobUI") as GameObject;
                if (res == null)
                {
                    Util.LogError("could not load ShipJobUI prefab");
                    return null;
                }
                var go = NGUITools.AddChild(uiroot, res);
                if (go == null)
                {
                    Util.LogError("could not instantiate ShipJobUI view");
                    return null;
                }
                mInstance = go.GetComponent<ShipJobUI>();
            }
            return mInstance;
        }
    }

    void Awake()
    {
        // Constructing the presenter starts no work itself; its Init coroutine is handed to the
        // View below.
        m_presenter = new ShipJobPresenter(this);

        OnSetJobAct += m_presenter.DoSetJob;
        OnShow += m_presenter.OnShow;

        // Titles are set only when exactly six labels are wired.
        if (JobTitleLbl != null && JobTitleLbl.Length == 6)
        {
            JobTitleLbl[0].text = GlobalString.Text_ShipJob1;
            JobTitleLbl[1].text = GlobalString.Text_ShipJob2;
            JobTitleLbl[2].text = GlobalString.Text_ShipJob3;
            JobTitleLbl[3].text = GlobalString.Text_ShipJob4;
            JobTitleLbl[4].text = GlobalString.Text_ShipJob5;
            JobTitleLbl[5].text = GlobalString.Text_ShipJob6;
        }

        DragRootComp.ExchangeAct = DoSetJob;
        DragRootComp.DragStartAct = DoDragging;

        view = new View(this.gameObject, GlobalString.Title_ShipJob, null, m_presenter.Init());
        // Showing the view reactivates the screen and lets the presenter refresh the slots from
        // current data.
        view.OnShow += () =>
            {
                this.gameObject.SetActive(true);
                if (OnShow != null)
                {
                    OnShow();
                }
            };
    }

    void OnDestroy()
    {
        // Leaving the screen is what commits the arrangement to the server.
        m_presenter.SendJob(); 
        mInstance = null;
    }

    public void ChangeBackground(string filename)
    {
        BgTexture.mainTexture = AssetLoader.getCachedUiBackground(filename);
    }

    public static void CreateShowData()
    {
        // Reading Instance creates the screen if none exists.
        var ins = ShipJobUI.Instance;
    }

    /// <summary>
    /// category is used as the frame rank. An empty slot gets frame rank 0 and keeps its old icon
    /// texture.
    /// </summary>
    public void SetFormatData(int i, string iconSet ,string icon, byte category, string iconLv, string effect, bool iconActive)
    {
        EffectLbl[i].text = effect;
        IconLvLbl[i].text = iconLv;
        DragRootComp.SetActive(i, iconActive);


        if (iconActive == false)
        {
            CardDataController.SetFrame(eFrameSpKind.card, 0, FrameSp[i]);
            return;
        }

        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, icon, IconSp[i]);
        CardDataController.SetFrame(eFrameSpKind.card, category, FrameSp[i]);
        
    }
    void DoSetJob(int targetidx, int currentIdx)
    {
        App.playSound(AudioBox.instance.Put01Sound);
        if (OnSetJobAct != null)
        {
            OnSetJobAct(targetidx, currentIdx);
        }
    }

    void DoDragging(int curIdx)
    {
        App.playSound(AudioBox.instance.Btn04Sound);
        for (int i = 0; i < IconSp.Length; i++)
        {
            if (i == curIdx)
            {
                // The dragged slot's icon, level label and frame are raised above all others
                // (27/32/29 against 21/26/23). Each slot keeps its own order: icon, then frame,
                // then label.
                IconSp[i].depth = 27;
                IconLvLbl[i].depth = 32;
                FrameSp[i].depth = 29;
            }
            else
            {
                IconSp[i].depth = 21;
                IconLvLbl[i].depth = 26;
                FrameSp[i].depth = 23;
            }
        }
    }
}
