/*
 * Renders the equipment refine screen as a lazily created singleton, instantiated from a prefab
 * under "UI Root". CreateShowData creates an EquipRefinePresenter and routes the view's four
 * events to its handlers. Start then builds a View whose load runs the presenter's preload
 * coroutine. SetData fills the icons, effect values, rank stars, cost and material marker, then
 * asks the presenter for the page animation. The presenter answers through SetPageAni, which
 * starts or stops the SwitchValue coroutine that flips the before and after value groups every
 * second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class EquipRefine : MonoBehaviour, IEquipRefine
{
    public UITexture BgTexture;
    public UITexture BgTexture2;
    public UILabel LimitLvInfo;
    public UILabel IconLv;
    public StarGroup IconRankGroup;
    public UITexture IconSp;
    public UISprite IconFrameSp;

    public UILabel RefineInfo;

    public UILabel AfterRefineInfo;

    public UISprite[] RankValueSp;

    public UILabel Cost;

    public BoxCollider MaterialBox;
    public GameObject MaterialObj;
    public UITexture MaterialSp;
    public GameObject MaterialRedSp;
    public UISprite MaterialFrameSp;
    public UILabel MaterialLv;
   
    public UIButton RefineBtn;
    public UILabel RefineLabel;
  
    public GameObject RefineNObj;

    public GameObject RefineSpObj;
    public GameObject RefineSpBtnObj;
    public UILabel RefineSpLabel;
   
    public UILabel RefineSpInfoLbl;

    public GameObject HintObj;

    public UISprite AttrIcon;

    public GameObject BeforeValueGroup;
    public GameObject AfterValueGroup;
    public UILabel AttrName;

    /// <summary>
    /// Chooses which value group SwitchValue shows on its next tick. It is flipped after every
    /// tick.
    /// </summary>
    bool valueGroupActive = true;

    #region Controller

    

    /// <summary>
    /// The item last passed to SetData, kept for SwitchValue. It is assigned before the null check,
    /// so it can hold null or an item without SubData.
    /// </summary>
    ItemInfo info;

    // UIController
    // View
    private IView view;

    // Events
    public event Action OnRefine;
    public event Action OnRefineSp;
    public event Action OnSelectMaterial;
    public event Action OnHint;

    // Controller
    EquipRefinePresenter presenter;

    void Start()
    {
      
        RefineLabel.text = GlobalString.EquipmentRefine;
        RefineSpLabel.text = GlobalString.EquipmentGod;
        UIEventListener.Get(MaterialObj).onClick = DoSelectMaterial;
        UIEventListener.Get(RefineSpBtnObj).onClick = DoRefineSp;
        UIEventListener.Get(HintObj).onClick = DoHint;
        // Instance.presenter must already exist here. CreateShowData creates it right after the
        // prefab is instantiated, before Unity runs Start.
        view = new View( gameObject, GlobalString.EquipmentRefineTitle,null/*哪些UI需要在載入結束後正常顯示*/ ,Instance.presenter.preload());
        view.OnShow += new Action(OnShow);
    }

    void OnDestroy()
    {
        // A coroutine started by name can only be stopped by name. SetPageAni starts SwitchValue
        // with the string form, so this stop matches it.
        StopCoroutine("SwitchValue");
        // Clearing the static reference makes the next Instance access load and instantiate a
        // fresh prefab.
        mInstance = null;
    }

    void OnShow()
    {
        // Uses Unity's overloaded null check, so a destroyed object is skipped.
        if (gameObject)
        {
            gameObject.SetActive(true);
            Instance.presenter.ShowPageAni();
        }
    }
    #endregion

    #region Public
    static EquipRefine mInstance;

    /// <summary>
    /// The first access loads "UI/Equip/EquipRefine" from Resources, adds it under "UI Root" and
    /// keeps its EquipRefine component. Later accesses return that same component until OnDestroy
    /// clears it. If loading or instantiation fails, it logs and returns null.
    /// </summary>
    static EquipRefine Instance
    {
        get
        {
            if (mInstance == null)
            {
                GameObject uiRoot = GameObject.Find("UI Root");
                //add prefab
                var prefab = Resources.Load("UI/Equip/EquipRefine") as GameObject;
                if (prefab == null)
                {
                    Util.LogError("could not load card info prefab");
                    return null;
                }

                GameObject cardInfo = NGUITools.AddChild(uiRoot, prefab);
                if (cardInfo == null)
                {
                    Util.LogError("could not instantiate card info view");
                    return null;
                }
                mInstance = cardInfo.GetComponent<EquipRefine>();

            }

            return mInstance;
        }
    }


    /// <summary>
    /// 創建精煉資料
    /// </summary>
    /// <param name="serial"></param>
    /// <param name="refineAct"></param>
    /// <param name="exitAct"></param>
    public static void CreateShowData(int serial, Action<int, int> refineAct, Action exitAct)
    {
        // The first use of Instance here may create the screen. The presenter receives the refine
        // callback, which is invoked later with the item serial and the material serial.
        Instance.presenter = new EquipRefinePresenter(Instance, serial, refineAct);
        Instance.OnSelectMaterial += Instance.presenter.OnSelectMaterial;
        Instance.OnHint += Instance.presenter.OnHint;
        Instance.OnRefine += Instance.presenter.OnRefine;
        Instance.OnRefineSp += Instance.presenter.OnRefineSp;
    }

  
    #endregion

    #region Public Method

    public void ChangeBackground(string filename, string filename2)
    {
        // Reads textures already in the cache. The presenter's preload loads both of these files
        // before calling this method.
        BgTexture.mainTexture = AssetLoader.getCachedUiBackground(filename);
        BgTexture2.mainTexture = AssetLoader.getCachedUiBackground(filename2);
    }

    /// <summary>
    /// 精煉需求素材面板
    /// </summary>
    /// <param name="isShow"></param>
    public void SetUIActive(bool isShow)
    {
        this.gameObject.SetActive(isShow);

    }

    public void CloseUI()
    {
        view.Close();
    }

    /// <summary>
    /// Runs until stopped. For example, on the first tick valueGroupActive is true, so
    /// BeforeValueGroup is shown and the rank sprites are drawn with false. One second later the
    /// after group is shown with true, and so on.
    /// </summary>
    IEnumerator SwitchValue()
    {
        while (true)
        {
            BeforeValueGroup.SetActive(valueGroupActive);
            AfterValueGroup.SetActive(!valueGroupActive);
            //限制已經當前的值
            CardDataController.SetRankValueSp(CardDataController.RankValueLimit(info.equipmentData), info.SubData.RankValue, RankValueSp, !valueGroupActive);
            valueGroupActive = !valueGroupActive;
            yield return new WaitForSeconds(1.0f);
        }       
    }

    /// <summary>
    /// 檢查是否為可精煉用裝備
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
    public bool CheckEquipMaterial(ItemInfo info)
    {
        // The material item ID that matches this equipment's kind and base rank.
        var aryData = DataStore.GetEqMaterialData(info.equipmentData.Kind, (byte)info.equipmentData.BaseRank);

        foreach (var infoData in DataStore.player.Items)
        {
            // Skips items whose SubData exists with a nonzero Holder.
            if (infoData.Value.SubData == null || infoData.Value.SubData.Holder == 0)
            {
                //狗蛋(可精煉) dataID相同 或是 精煉裝備
                if (infoData.Value.ID == aryData || (infoData.Value.ID == info.ID && (infoData.Key != info.Serial)))
                {
                    return true;
                }
            }
        }
        // Returns true at the first match, and false once no item in the inventory qualifies.
        return false;//沒有找到要的素材
    }

    /// <summary>
    /// 設置資料
    /// </summary>
    /// <param name="info"></param>
    public void SetData(ItemInfo info)
    {
        this.info = info;
        if (info == null || info.SubData == null)
        {
            Debug.Log("SetData info = null");
            return;
        }

        // IconLv shows the current rank value as "+N".
        if (info == null || info.SubData == null)
        {
            Debug.Log("SetData info = null");
            return;
        }
        IconLv.text = string.Format("+{0}", info.SubData.RankValue);
        //hero
        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, info.itemData.Icon, IconSp);
        CardDataController.SetFrame(eFrameSpKind.item, info.equipmentData.BaseRank, IconFrameSp);

        //material
        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, info.itemData.Icon, MaterialSp);
        CardDataController.SetFrame(eFrameSpKind.item, info.equipmentData.BaseRank, MaterialFrameSp);


        // 增幅屬性描述              
        ResourceMgr.SetSkillAgainstSp(info.equipmentData.EffectKind, AttrIcon);
        AttrName.text = CardDataController.GetEffectStr(info.equipmentData.EffectKind);       
        // Shows the effect value at the current rank and at the next one. For example, at
        // RankValue 3 it shows the values for ranks 3 and 4.
        RefineInfo.text = CardDataController.GetEquipEffectValue(info.equipmentData, info.SubData.Level, info.SubData.RankValue).ToString();
        AfterRefineInfo.text = CardDataController.GetEquipEffectValue(info.equipmentData, info.SubData.Level, (byte)(info.SubData.RankValue + 1)).ToString();

        IconRankGroup.SetEquipRankSp(info.equipmentData);
        
        //LvInfo
        CardDataController.SetEquipLimitLvInfo(info, LimitLvInfo);

        CardDataController.SetRankValueSp(CardDataController.RankValueLimit(info.equipmentData), info.SubData.RankValue, RankValueSp, false);

      
        // At or above the rank limit, the normal refine area is swapped for the special one. With
        // no RankUpNextID, only the limit message is shown. With a next ID, the god-refine message
        // and button are shown. The return skips the cost, the material marker and the page
        // animation.
        if (info.SubData.RankValue >= CardDataController.RankValueLimit(info.equipmentData))
        {
            if (info.equipmentData.RankUpNextID == 0)
            {
                RefineSpInfoLbl.text = GlobalString.EquipmentRefineLimitMsg;
                SetSpActive(true);
            }
            else
            {
                RefineSpInfoLbl.text = GlobalString.EquipmentRefineGodMsg;
                SetSpActive(true, true);
            }

            return;
        }
        else
        {
            SetSpActive(false);
        }

        //精煉金錢
        int refineCost = DataStore.GetEquipRefineCost(info.equipmentData.BaseRank, info.SubData.RankValue);
        // NGUI colour markup paints the cost red when the player has fewer coins than it requires.
        if (DataStore.player.GameCoin < (ulong)refineCost)
            Cost.text = "[ff0000]" + refineCost + "[-]";
        else
            Cost.text = refineCost+"";

        //material
        MaterialLv.text = string.Empty;
        // The material slot only accepts taps when a candidate exists. Otherwise the red marker is
        // shown and the collider is disabled.
        if (CheckEquipMaterial(info))
        {
            MaterialBox.enabled = true;
            MaterialRedSp.SetActive(false);
        }
        else
        {
            MaterialBox.enabled = false;
            MaterialRedSp.SetActive(true);
        }
        //开始精练动画
        presenter.ShowPageAni();
      
    }

    /// <summary>
    /// A value of -1 means no material. In that case the value cycling stops and only the current
    /// values are shown.
    /// </summary>
    public void SetPageAni(int materialSerial)
    {
        //精煉素材等級
        if (materialSerial == -1)//没有素材
        {
            StopCoroutine("SwitchValue");
            BeforeValueGroup.SetActive(true);
            AfterValueGroup.SetActive(false);
        }
        else
        {
            // Stopped before restarting so that two copies of SwitchValue never run at once. If
            // the material lookup fails, the method returns with the cycling stopped.
            StopCoroutine("SwitchValue");
            var curInfo = DataStore.player.GetItemInfo(materialSerial);
            if (curInfo == null)
            {
                return;
            }
            MaterialLv.text = string.Format("+{0}", curInfo.SubData.RankValue);
            //开始精练动画
            StartCoroutine("SwitchValue");
        }
    }

    /// <summary>
    /// 精煉神及其它
    /// </summary>
    /// <param name="SpObjActive"></param>
    /// <param name="btnActive"></param>
    private void SetSpActive(bool SpObjActive, bool btnActive = false)
    {
        RefineNObj.SetActive(!SpObjActive);
        RefineSpObj.SetActive(SpObjActive);

        if (!SpObjActive)
            return;

        RefineSpBtnObj.SetActive(btnActive);
    }

    /// <summary>
    /// Raises OnRefine only when a handler is subscribed.
    /// </summary>
    public void DoRefine()
    {
        if (OnRefine != null)
            OnRefine();
    }

    private void DoSelectMaterial(GameObject obj)
    {
        if (OnSelectMaterial != null)
            OnSelectMaterial();
    }

    private void DoRefineSp(GameObject obj)
    {      
        // The screen is closed before the event fires, so the presenter's OnRefineSp opens its
        // panel after this view has gone.
        view.Close();
        if (OnRefineSp != null)
            OnRefineSp();
    }

    /// <summary>
    /// 檢查精煉神是否可以進行
    /// </summary>
    /// <param name="serial"></param>
    /// <returns></returns>
    public bool CheckRefineSpBtnEnable(int serial)
    {
        var info = DataStore.player.GetItemInfo(serial);
        if (info == null)
        {
            return false;
        }

        return DataStore.CheckPropEnough(info.equipmentData.RankUpProp);     
    }

    private void DoHint(GameObject obj)
    {
        if (OnHint != null)
            OnHint();
    }

    #endregion
}
