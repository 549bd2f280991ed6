/*
 * Singleton popup for the month-card reminder. Create builds the popup or reuses the existing one,
 * and constructs a presenter that fills the labels immediately through the view interface. It then
 * binds the three view events to the presenter's handlers. Once Start runs, the four buttons raise
 * those events; buying and closing the simple message both destroy the popup, and OnDestroy clears
 * the singleton so the next Create builds a new one.
 */
using System;
using UnityEngine;

public class MonthCardRemindBuyUI : MonoBehaviour, IMonthCardRemindBuyUI
{
    [SerializeField]
    public GameObject SimpleMsgObj;
    [SerializeField]
    public GameObject DetailInfoObj;

    [SerializeField]
    public UILabel DetailInfoLbl;
    [SerializeField]
    public UILabel SimpleMsgLbl;
    [SerializeField]
    public GameObject SimpleLBtnObj;
    [SerializeField]
    public UILabel SimpleLBtnLbl;
    [SerializeField]
    public GameObject SimpleRBtnObj;
    [SerializeField]
    public UILabel SimpleRBtnLbl;
    [SerializeField]
    public GameObject CloseSimpleBtnObj;
    [SerializeField]
    public GameObject CloseDetailInfoBtnObj;

    public event Action OnShowDetailInfo;
    public event Action OnCloseDetailInfo;
    public event Action OnBuyMonthCard;

    private static MonthCardRemindBuyUI mInstance;

    /// <summary>
    /// Loads the prefab from Resources and parents it under "UI Root". It logs an error and returns
    /// null if loading or instantiation fails.
    /// </summary>
    private static MonthCardRemindBuyUI Instance
    {
        get
        {
            if (mInstance == null)
            {
                var parent = GameObject.Find("UI Root");
                var prefabs = Resources.Load("UI/Activities/MonthCardRemindBuyUI") as GameObject;
                if (prefabs == null)
                {
                    Util.LogError("could not load MonthCardRemindBuyUI prefab");
                    return null;
                }
                var go = NGUITools.AddChild(parent, prefabs);
                if (go == null)
                {
                    Util.LogError("could not instantiate MonthCardRemindBuyUI view");
                    return null;
                }
                mInstance = go.GetComponent<MonthCardRemindBuyUI>();
            }
            return mInstance;
        }
    }

    private void Start()
    {
        // Click handlers are wired in Start, so buttons respond only once Unity has run Start on
        // the new instance.
        UIEventListener.Get(SimpleLBtnObj).onClick = DoShowDetailInfo;
        UIEventListener.Get(SimpleRBtnObj).onClick = DoBuyMonthCard;
        UIEventListener.Get(CloseDetailInfoBtnObj).onClick = DoCloseDetailInfo;
        UIEventListener.Get(CloseSimpleBtnObj).onClick = DoCloseSimpleMsg;
        

    }

    private void OnDestroy()
    {
        mInstance = null;
    }
    // Init
    public static void Create(eMonthCardKind kind)
    {
        var ui = Instance;
		var presenter = new MonthCardRemindBuyPresenter(ui, kind);

        // Assigned with =, so calling Create again on a live popup replaces the earlier
        // presenter's handlers instead of adding to them.
        ui.OnShowDetailInfo = presenter.OnShowDetailInfo;
        ui.OnCloseDetailInfo = presenter.OnCloseDetailInfo;
        ui.OnBuyMonthCard = presenter.OnBuyMonthCard;

    }
    public void SetDetailInfoLabel(string str)
    {
        DetailInfoLbl.text = str;
    }
    public void SetSimpleMsgLabel(string str)
    {
        SimpleMsgLbl.text = str;
    }

    public void SetSimpleRBtnLable(string str)
    {
        SimpleRBtnLbl.text = str;
    }
    /// <summary>
    /// The simple message and the detail group are shown one at a time: turning on one turns off
    /// the other.
    /// </summary>
    public void SetDetailGroupActive(bool isActive)
    {
        SimpleMsgObj.SetActive(!isActive);
        DetailInfoObj.SetActive(isActive);
    }

    private void DoShowDetailInfo(GameObject obj)
    {
        if (OnShowDetailInfo != null)
        {
            OnShowDetailInfo();
        }
    }
    private void DoCloseDetailInfo(GameObject obj)
    {
        if (OnCloseDetailInfo != null)
        {
            OnCloseDetailInfo();
        }
    }
    /// <summary>
    /// Raises the buy event first and then destroys the popup, so the charge page opens before the
    /// popup goes away.
    /// </summary>
    private void DoBuyMonthCard(GameObject obj)
    {
        if (OnBuyMonthCard != null)
        {
            OnBuyMonthCard();
        }
        DestroyUI();
    }
    public void DestroyUI()
    {
        Destroy(gameObject);
    }
    private void DoCloseSimpleMsg(GameObject obj)
    {
        DestroyUI();
    }

}
