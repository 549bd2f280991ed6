/*
 * Drives a card level-up screen. The player picks up to five material cards, either by hand
 * through a separate picker or automatically, sees a preview of level, stats and experience bar,
 * and then sends the material serials to the server. A single instance is kept in a static field,
 * and CreateShowData sets the target serial before Start builds the View whose preload coroutine
 * fills the screen; OnShow refreshes it on later shows. Selection lives in two lists, a working
 * set for the picker and a confirmed set, with mTotalExp and mFinalExp as their experience totals.
 * After a successful upgrade the screen hides, an animation plays and EndAniAct clears the
 * selection state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CardLvUp : MonoBehaviour {
    
    public UITexture BgTexture;
    public UITexture CardPic;
    public GameObject AutoAddBtnObj;
    public GameObject LevelUpBtnObj;
    public UIButton AutoAddBtnComp;
    public UILabel AutoAddBtnLbl;
    public UILabel LevelUpBtnLbl;
    public GameObject SelectMaterialBtnObj;
    public UIButton  LevelUpBtnComp;
    public UISprite ExpAfSp;
    public UISprite ExpCurSp;
    public UISprite ExpBgSp;
    public UILabel LvBefLbl;
    public UILabel LvAfLbl;
    public UILabel PowerTitleLbl;
    public UILabel HpTitleLbl;
    public UILabel IntelligentTitleLbl;
    public UILabel MpTitleLbl;
    public UILabel SpeedTitleLbl;
    public UILabel GetExpTitleLbl;
    public UILabel NextLvExpTitleLbl;
    public UILabel GetExpValueLbl;
    public UILabel NextLvExpValueLbl;
    public UILabel[] ValueLblBef;
    public UILabel[] ValueLblAf;
    
    public UITexture[] MaterialSp;
    public UISprite[] MaterailFrame;
    public UILabel[] MaterialLbl;

    public GameObject NormalGroup;
    public GameObject LimitGroup;
    public UILabel LimitLbl;
    
    /// <summary>
    /// Running experience of the working selection while the picker is open; SelectCard clamps it
    /// to LvRange.
    /// </summary>
    private int mTotalExp = 0;

    /// <summary>
    /// Experience of the confirmed materials, used for the preview in SetValue and for the
    /// after-state given to the animation.
    /// </summary>
    private int mFinalExp = 0;
    
    private Color32 ExpBar_Af = new Color32(79, 220, 68, 255);
    private Color32 ExpBar_Cur = new Color32(0, 181, 255, 255);

    /// <summary>
    /// Stays -1 until CreateShowData assigns the target card; OnShow does nothing while it is still
    /// -1.
    /// </summary>
    private int mSerial = -1;
    
    /// <summary>
    /// mSelectList is the picker's working selection and mSelectMaterial the confirmed one;
    /// DoSelectMaterial copies confirmed into working, and DoOkAct copies working back.
    /// </summary>
    private List<sSelectObj> mSelectList = new List<sSelectObj>();
    private List<sSelectObj> mSelectMaterial = new List<sSelectObj>();
    private List<CardInfo> mCardList = new List<CardInfo>();

    private IView view;
    
    /// <summary>
    /// limitExp is the total experience at the card's level cap and is used by DoAutoAdd; LvRange
    /// is GetCardExpNeed at that cap and is used by SelectCard.
    /// </summary>
    private int limitExp = 0;
    private int LvRange = 0;
    /// <summary>
    /// Set when a card is added while the running total is already at LvRange; OnShow then shows a
    /// warning.
    /// </summary>
    private bool isSelectLimitLv = false;

	private NewbieObject _newbieObject;
	
	private const int MAX_SELECT_NUM = 5;
    
    /// <summary>
    /// Full width of the experience bar sprites in pixels; the bars are scaled against it.
    /// </summary>
    private int mExpBarLength = 445;

    public GameObject AfterExpBar;

    public GameObject BeforeValueGroup;
    public GameObject AfterValueGroup;

    /// <summary>
    /// Material cards for the pending upgrade, filled by DoLevelUp and passed to the server call
    /// and the animation.
    /// </summary>
    private BetterList<CardInfo> effectList = new BetterList<CardInfo>();


    private bool valueGroupActive = true;
    /// <summary>
    /// One chosen material: its serial, the experience it gives, and a flag byte that starts at 1.
    /// </summary>
    private class sSelectObj
    {
        public int serial;
        public int exp;
        public byte isTmp;

        public sSelectObj()
        {
            serial = -1;
            exp = 0;
            isTmp = 1;
        }
    }

    private static CardLvUp cardLvUp = null;
	/// <summary>
	/// The coroutine was started by name, so it can also be stopped by name here.
	/// </summary>
	void OnDestroy(){
        StopCoroutine("ShowValueGroup");
		cardLvUp = null;
	}

    /// <summary>
    /// Runs inside the View: it waits for the background texture, computes the level-cap
    /// experience, fills the screen, and then starts the tutorial check a frame later.
    /// </summary>
    private IEnumerator preload()
    {
        bool backgroundLoaded = false;
        AssetLoader.loadUiBackground("UI_bg_player", delegate(Texture2D texture) {
            BgTexture.mainTexture = texture;
            backgroundLoaded = true;
        });
        while (backgroundLoaded == false) {
            yield return null;
        }
        SetInitValue();
        SetData(mSerial);
        
        yield return null;

        App.runAtNextFrame(() => {
            SetNewbie();
        });
    }

    void SetInitValue()
    {
        CardInfo info = DataStore.player.GetCardInfo(mSerial);
        if (info == null)
        {
            return;
        }

        limitExp = DataStore.GetCardTotalExp(info.data.ExpModel, info.data.LevelLimit, 0);
    }

    void SetNormalGroupActive(bool isActive, string str = "")
    {
        NormalGroup.SetActive(isActive);
        LimitGroup.SetActive(!isActive);
        if (!isActive)
        {
            LimitLbl.text = GlobalString.CardLvLimit;
        }
    }

    // Use this for initialization
    void Start () {
        ExpAfSp.color = ExpBar_Af;
        ExpCurSp.color = ExpBar_Cur;
        
        PowerTitleLbl.text = GlobalString.Text_EffectStr;
        HpTitleLbl.text = GlobalString.Text_EffectHP;
        IntelligentTitleLbl.text = GlobalString.Text_EffectInt;
        MpTitleLbl.text = GlobalString.Text_EffectMP;
        SpeedTitleLbl.text = GlobalString.Text_EffectSP14;
        
        AutoAddBtnLbl.text = GlobalString.Button_AutoAddCharacter;
        LevelUpBtnLbl.text = GlobalString.Button_LevelUp;

        GetExpTitleLbl.text = GlobalString.GetExp;
        NextLvExpTitleLbl.text = GlobalString.NextLvExp;
        
        UIEventListener.Get(SelectMaterialBtnObj).onClick += DoSelectMaterial;

		if (!_newbieObject) _newbieObject = this.gameObject.GetComponent<NewbieObject>();
        
        // preload() is created here but run by View, so mSerial must already have been set by
        // CreateShowData.
        view = new View(transform.gameObject, GlobalString.Title_LevelUp, null, preload());
        view.OnShow += OnShow;

	}

    void OnShow()
    {
        if (mSerial == -1)
        {
            return;
        }

		// The bool cast uses Unity's object check, which is false for a destroyed object.
		if((bool)this.gameObject)
			this.gameObject.SetActive(true);

        // Each reshow rebuilds the screen from DataStore and the current selection, restarts or
        // stops the value toggle, and repeats the tutorial and limit checks.
        cardLvUp.SetData(mSerial);

        switchValueGroup();

        SetNewbie();

        SetWarningMsg();
    }

    void SetWarningMsg()
    {
        CardInfo info = DataStore.player.GetCardInfo(mSerial);
        if (info == null)
        {
            return;
        }

        if (isSelectLimitLv)
        {
            CentralMsg.ShowMsg(GlobalString.Msg_LvLimitWarning, null);
        }
    }

    void switchValueGroup()
    {
        // With materials chosen, the before and after values alternate; the coroutine is stopped
        // first so that only one toggle loop runs. Without materials, only the before values stay
        // visible.
        if (mSelectMaterial.Count > 0)
        {
            StopCoroutine("ShowValueGroup");
            valueGroupActive = true;
            StartCoroutine("ShowValueGroup");
        }
        else
        {
            StopCoroutine("ShowValueGroup");
            BeforeValueGroup.SetActive(true);
            AfterValueGroup.SetActive(false);
        }
    }

    /// <summary>
    /// Makes the screen on first call, otherwise shows the hidden one; mSerial and its level cap are
    /// set last, before Start and preload read them.
    /// </summary>
    public static void CreateShowData(int serial)
    {
        if (cardLvUp == null)
        {
            GameObject root = GameObject.Find("UI Root");

            GameObject prefab = Resources.Load("UI/Card/CardLvUp") as GameObject;
            if (prefab == null)
            {
                Util.LogError("could not load card detail hint prefab");
                return;
            }

            GameObject obj = NGUITools.AddChild(root, prefab);
            if (obj == null)
            {
                Util.LogError("could not instantiate card detail hint");
                return;
            }
            cardLvUp = obj.GetComponent<CardLvUp>();
            if (cardLvUp == null)
            {
                Util.LogError("could not get card detail hint from object");
                return;
            }
        }
        else
        {
            SetUIActive(true);
        }

        cardLvUp.mSerial = serial;
        cardLvUp.SetInitValue();
    }


    void SetNewbie()
    {
        NewbieView.RunAndCheckNewbie( NewbieUIKind.CardLvUpUI, _newbieObject, false, false );
    }

    void SetData(int serial)
    {
        CardInfo info = DataStore.player.GetCardInfo(serial);

        AssetLoader.loadCardTexture(info.data.RoleTextureName, delegate(Texture2D texture) {
            // The texture arrives asynchronously and the screen may be destroyed by then, so
            // CardPic is checked first.
            if (CardPic)
            {
                CardPic.mainTexture = texture;
            }

        });

        if (mTotalExp < 0)
        {
            mTotalExp = 0;
        }

        SetMaterial();
        SetValue(info);

        // Below the level cap the normal controls show; at the cap the limit message replaces
        // them.
        SetNormalGroupActive((info.Lv < info.data.LevelLimit), GlobalString.CardLvLimit);
    }

    void SetValue(CardInfo info)
    {
        int expNeed = DataStore.GetCardExpNeed(info.data.ExpModel, info.Lv);

        LvBefLbl.text = info.Lv.ToString();

        CharacterValues before = info.TotalValues;
        
        ValueLblBef[0].text = before.iStr.ToString();
        ValueLblBef[1].text = before.iHP.ToString();
        ValueLblBef[2].text = before.iInt.ToString();
        ValueLblBef[3].text = before.iMP.ToString();
        ValueLblBef[4].text = before.iAgi.ToString();
        
        // Experience still missing for the next level; for example, expNeed 120 and ExpValue 30
        // shows 90.
        NextLvExpValueLbl.text = (expNeed - info.ExpValue).ToString();
        
        if (mFinalExp > 0)
        {
            if (expNeed == 0)
            {
                Util.Log("Exp Data == 0");
                return;
            }
            // The preview applies mFinalExp to a clone and recomputes its totals to get the level
            // and stats after the upgrade.
            CardInfo afterinfo = info.clone();
            afterinfo.AddExp(mFinalExp);
            afterinfo.ResetTotalValues();
            
            LvAfLbl.text = afterinfo.Lv.ToString();
            CharacterValues after = afterinfo.TotalValues;
            
            ValueLblAf[0].text = after.iStr.ToString();
            ValueLblAf[1].text = after.iHP.ToString();
            ValueLblAf[2].text = after.iInt.ToString();
            ValueLblAf[3].text = after.iMP.ToString();
            ValueLblAf[4].text = after.iAgi.ToString();
            
            // Bar width is the fraction of the current level's need times 445, floored and capped
            // at full width; ExpValue 30 of 120 gives 111 pixels.
            int befWidth = Mathf.FloorToInt(((float)info.ExpValue / (float)expNeed) * mExpBarLength);
            if (befWidth > mExpBarLength)
            {
                befWidth = mExpBarLength;
            }

            ExpCurSp.width = befWidth;
            ExpAfSp.gameObject.SetActive(true);

            // The after bar uses the need of the level reached, so it shows progress inside that
            // new level.
            int afExpNeed = DataStore.GetCardExpNeed(info.data.ExpModel, afterinfo.Lv);

            int afWidth = Mathf.FloorToInt(((float)afterinfo.ExpValue / (float)afExpNeed) * mExpBarLength);
            if (afWidth > mExpBarLength)
            {
                afWidth = mExpBarLength;
            }

            ExpAfSp.width = afWidth;

            GetExpValueLbl.text = mFinalExp.ToString();
        }
        else
        {
            // With no materials, the after labels are blank, the after bar is hidden, and the
            // current bar is drawn alone.
            LvAfLbl.text = string.Empty;
            ValueLblAf[0].text = string.Empty;
            ValueLblAf[1].text = string.Empty;
            ValueLblAf[2].text = string.Empty;
            ValueLblAf[3].text = string.Empty;
            ValueLblAf[4].text = string.Empty;
            ExpAfSp.gameObject.SetActive(false);
            ExpCurSp.width = Mathf.FloorToInt( ((float)info.ExpValue / (float)expNeed) * mExpBarLength );
            GetExpValueLbl.text = string.Empty;
        }
    }

    void SetMaterial()
    {
        // Each material slot shows the confirmed card's icon, +RankValue and rank frame. Slots
        // past the selection, or whose card no longer resolves, are shown empty with frame rank 0.
        for (int i = 0; i < MaterialLbl.Length; ++i)
        {
            if (i < mSelectMaterial.Count)
            {
                CardInfo info = DataStore.player.GetCardInfo(mSelectMaterial[i].serial);
                if (info != null)
                {
                    ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, info.data.RoleTextureName, MaterialSp[i]);
                    MaterialLbl[i].text = string.Format("+{0}", info.RankValue);

                    CardDataController.SetFrame(eFrameSpKind.card, info.data.Rank, MaterailFrame[i]);
                    continue;
                }
            }

            MaterialLbl[i].text = string.Empty;
            ResourceMgr.SetEmptyIcon(MaterialSp[i]);

            CardDataController.SetFrame(eFrameSpKind.card, 0, MaterailFrame[i]);
        }
    }

    public static void SetUIActive(bool isShow)
    {
        if (cardLvUp == null)
        {
            return;
        }
        cardLvUp.gameObject.SetActive(isShow);
    }
    
    /// <summary>
    /// Candidates are owned cards that are not on the team, are not the target card, and pass
    /// CanBeMaterialOrSell. They are ordered by SortCardWorst, so DoAutoAdd takes cards from the
    /// start of that order.
    /// </summary>
    void GetListData()
    {
        mCardList.Clear();

        foreach (var kv in DataStore.player.Cards)
        {
            CardInfo info = kv.Value.clone();
            if (DataStore.player.IsTeamMember(info.Serial) == true || info.Serial == mSerial)
            {
                continue;
            }

            if (info.CanBeMaterialOrSell() == false)
            {
                continue;
            }
            mCardList.Add(info.clone());
        }

        mCardList.Sort(CardDataController.SortCardWorst);
    }
    
    public void DoAutoAdd()
    {   
        
        // With five confirmed materials already, nothing more can be added.
        if (mSelectMaterial.Count >= MAX_SELECT_NUM)
        {
            App.playSound(AudioBox.instance.Error01Sound);
            return;
        }
        
        GetListData();

        int setCnt = 0;
        bool isLimitFlag = false;
        CardInfo myCard = DataStore.player.GetCardInfo(mSerial);

        int selfExp = myCard.TotalExpValue;

        for (int i = 0; i < mCardList.Count; ++i)
        {
            if (mSelectMaterial.Count >= MAX_SELECT_NUM)
            {
                break;
            }

            // Cards above rank 2 are never picked automatically.
            if(mCardList[i].data != null)
                if(mCardList[i].data.Rank > 2)
                    continue;

            int result = mSelectMaterial.FindIndex(t => t.serial == mCardList[i].Serial);
            if(result > -1)
            {
                continue;
            }
            
            sSelectObj obj = new sSelectObj();
            obj.serial = mCardList[i].Serial;
            obj.exp = mCardList[i].GetCardLvUpMaterialExp();

            // Only one card may cross the cap: the first one sets mFinalExp to limitExp and is
            // still added, and the next one stops the loop. Example: limitExp 1000 and selfExp
            // 700; a 200 card leaves mFinalExp at 200, then a 150 card reaches 1050, so mFinalExp
            // becomes 1000 and any further card ends the loop.
            if (selfExp + mFinalExp + obj.exp >= limitExp)
            {
                if (isLimitFlag)
                {
                    break;
                }
                isLimitFlag = true;
                mFinalExp = limitExp;
            }
            else
            {
                mFinalExp += obj.exp;
            }
            
            ++setCnt;

            // Automatic picks go straight into both lists, so they count as confirmed without
            // going through the picker.
            mSelectList.Add(obj);
            mSelectMaterial.Add(obj);
        }

        if (setCnt == 0)
        {
            App.playSound(AudioBox.instance.Error01Sound);
            CentralMsg.ShowMsg(GlobalString.Text_NoMaterialCanBeAdd, null);
        }
        else
        {
            App.playSound(AudioBox.instance.Take01Sound);
        }

        SetData(mSerial);
        switchValueGroup();
    }

    public void DoLevelUp()
    {
        CardInfo card = DataStore.player.GetCardInfo(mSerial);
        // A failed CheckCardLvUp or an empty selection stops here with an error sound.
        if (!CardDataController.CheckCardLvUp(card, true))
        {
            App.playSound(AudioBox.instance.Error01Sound);
            return;
        }

        if (mSelectMaterial.Count == 0)
        {
            App.playSound(AudioBox.instance.Error01Sound);
            return;
        }

        effectList.Clear();

        bool filter = false;

        for(int i = 0; i < mSelectMaterial.Count; ++i)
        {
            CardInfo info = DataStore.player.GetCardInfo(mSelectMaterial[i].serial);
            effectList.Add(info);

            // Any material of rank 3 or higher makes the player confirm in a message box before
            // AskLvUp runs.
            if(info.data.Rank >= 3)
            {
                filter = true;
            }
        }


        if (filter)
        { 
            SimpleMsgBox.ShowMsg(GlobalString.CardLvUpCheckMsg, AskLvUp, null);
        }
        else
        {
			AskLvUp ();
        }
        // The sound plays in both branches, before any confirmation.
        App.playSound(AudioBox.instance.Magic01Sound);
    }

    private void AskLvUp()
    {
        
        CardInfo befinfo = DataStore.player.GetCardInfo(mSerial);
        if (befinfo == null)
        {
            return;
        }

        // The after-state for the animation is computed locally from mFinalExp, not from the
        // server reply.
        CardInfo afinfo = befinfo.clone();
        afinfo.AddExp(mFinalExp);
        
        int[] array = new int[effectList.size];
        for (int i = 0; i < effectList.size; ++i)
        {
            array[i] = effectList[i].Serial;
        }

        // Only the material serials are sent. On SUCCESS the screen hides and the animation
        // receives before and after clones, ending in EndAniAct; any other result leaves the
        // screen and selection as they were.
        ServerProxy.upgradeCardLv(mSerial, array, delegate(Result result) {
            if (result == Result.SUCCESS)
            {
                SetUIActive(false);
                CardLvUpAniView.CreateShowData( new CardInfo[] {befinfo.clone(), afinfo.clone()}, mFinalExp, effectList, EndAniAct);
            
            }
        });
        

    }

    /// <summary>
    /// Resets all selection state after the animation, so the next visit starts with no materials.
    /// </summary>
    void EndAniAct()
    {
        isSelectLimitLv = false;
        mTotalExp = 0;
        mFinalExp = 0;
        mSelectMaterial.Clear();
        mSelectList.Clear();
    }

    /// <summary>
    /// Opens the picker: hides this screen, rebuilds the candidates, seeds the working list and
    /// mTotalExp from the confirmed ones, and sets LvRange at the card's cap. Picker callbacks then
    /// edit only the working set until DoOkAct or DoExitAct.
    /// </summary>
    void DoSelectMaterial(GameObject obj)
    {
        SetUIActive(false);

        GetListData();

        mSelectList.Clear();

        for (int i = 0; i < mSelectMaterial.Count; ++i)
        {
            mSelectList.Add(mSelectMaterial[i]);
        }

        CardInfo info = DataStore.player.GetCardInfo(mSerial);
        LvRange = DataStore.GetCardExpNeed(info.data.ExpModel, info.data.LevelLimit);
        
        mTotalExp = mFinalExp;

        CardCombineList.CreateShowData(mCardList, CheckCanSelect, CheckIsSelect, CombineSelectCard, DoExitAct, DoOkAct);
    }
    
    bool CheckCanSelect()
    {
        if (mSelectList.Count >= MAX_SELECT_NUM)
        {
            return false;
        }
        return true;
    }
    
    bool CheckIsSelect(int serial)
    {
        int idx = mSelectList.FindIndex(t => t.serial == serial);
        return (idx > -1);
    }
    
    void SelectCard(int serial, bool isSelect, int exp, byte istmp)
    {
        int idx = mSelectList.FindIndex(t => t.serial == serial);
        isSelectLimitLv = false;
        if (isSelect)
        {
            if (idx == -1)
            {
                sSelectObj obj = new sSelectObj();
                obj.serial = serial;
                obj.exp = exp;
                obj.isTmp = istmp;
                
                mSelectList.Add(obj);

                // Adding while already at LvRange flags the limit warning; the total is then
                // clamped to LvRange.
                if (mTotalExp >= LvRange)
                {
                    isSelectLimitLv = true;
                }
                mTotalExp += exp;
                if (mTotalExp > LvRange)
                {
                    mTotalExp = LvRange;
                }
            }
        }
        else
        {
            if (idx > -1)
            {
                
                mSelectList.RemoveAt(idx);

                // At the cap, the clamped total no longer equals the real sum, so it is rebuilt
                // from the remaining list. Example: LvRange 500 with two 300 cards holds 500;
                // removing one rebuilds the total to 300 instead of 500 - 300 = 200.
                if (mTotalExp >= LvRange)
                {
                    mTotalExp = 0;
                    for (int i = 0; i < mSelectList.Count; ++i)
                    {
                        mTotalExp += mSelectList[i].exp;
                    }
                    if (mTotalExp - exp >= LvRange)
                    {
                        isSelectLimitLv = true;
                    }
                    if (mTotalExp > LvRange)
                    {
                        mTotalExp = LvRange;
                    }
                }
                else
                {
                    // Below the cap the total is exact, so the removed exp is simply subtracted.
                    mTotalExp -= exp;
                }
            }
        }
    
    }
    /// <summary>
    /// Picker callback: selections made there are flagged 1, and the picker's count and exp label
    /// are refreshed.
    /// </summary>
    void CombineSelectCard(int serial, bool isSelect, int exp)
    {
        SelectCard(serial, isSelect, exp, (byte)1);
        CardCombineList.SetNumExpLabel(mSelectList.Count, mTotalExp);

    }
    
    /// <summary>
    /// Cancel: the working selection is dropped and the confirmed one stays.
    /// </summary>
    void DoExitAct()
    {
        mSelectList.Clear();
        mTotalExp = 0;
    }
    
    /// <summary>
    /// Confirm: the running total becomes mFinalExp, and the working list replaces the confirmed
    /// one.
    /// </summary>
    void DoOkAct()
    {
        mFinalExp = mTotalExp;
        mSelectMaterial.Clear();
        for (int i = 0; i < mSelectList.Count; ++i)
        {
            mSelectMaterial.Add(mSelectList[i]);
        }

        mSelectList.Clear();
        mTotalExp = 0;
    }
    /// <summary>
    /// Flips between the before and after values every second, with the after bar following the
    /// after group. It runs until stopped by name.
    /// </summary>
    IEnumerator ShowValueGroup()
    {
        while (true)
        {
            BeforeValueGroup.SetActive(valueGroupActive);
            AfterValueGroup.SetActive(!valueGroupActive);
            AfterExpBar.SetActive(!valueGroupActive);
            valueGroupActive = !valueGroupActive;
            yield return new WaitForSeconds(1.0f);
        }
    }
}
