/*
 * Plays the card level-up result screen. A static factory instantiates the prefab under UI Root
 * and hands it the card before and after, the experience gained, the consumed materials and a
 * completion callback. Start wires the buttons and hands the preload coroutine to a View; once the
 * background and card art load, it fills material icons and stat labels, builds a list of
 * experience-bar steps and starts the animator. When cardCtrl invokes TriggerAct1, the steps play
 * in order and finish on the end clip. Skip jumps to the final values; exit runs the callback and
 * closes, or in the tutorial goes home.
 */
#define ENABLE_LOG
using UnityEngine;

using System.Collections;

public class CardLvUpAniView : MonoBehaviour
{
    public Animator animator;
    public UITexture BgTexture;

    /// <summary>
    /// Material slots run in parallel: index i of MatAniSp, EffectMaterial and MaterialFrame is the
    /// same slot, and SetEffectInit indexes all three up to EffectMaterial.Length.
    /// </summary>
    public UISprite[] MatAniSp;
    public UITexture[] EffectMaterial;
    public UISprite[] MaterialFrame;

    public UITexture CardIcon;
    public UITexture CardIconAlpha;
    public CardRefineSpAniCtrl cardCtrl;

    public GameObject Btn1Obj;
    public GameObject Btn2Obj;
    public UIButton Btn1Comp;
    public UIButton Btn2Comp;

    /// <summary>
    /// Five labels each, in the order HP, Str, Int, MP, Agi, matching the Value arrays of
    /// ExpShowData; ArrowValueAfObj uses the same positions in SetExpAni.
    /// </summary>
    public UILabel[] ValueBef;
    public UILabel[] ValueAf;
    public GameObject[] ArrowValueAfObj;
    public UILabel LvBef;
    public UILabel LvAf;

    public TweenWidth WidthTween;
    public UISprite ExpBg;
    public UISprite ExpAf;
    public UISprite ExpCur;

    /// <summary>
    /// Bar colors applied to ExpAf, ExpCur and ExpBg in Start.
    /// </summary>
    Color32 ExpBar_Af = new Color32(79, 220, 68, 255);
    Color32 ExpBar_Cur = new Color32(0, 181, 255, 255);
    Color32 ExpBar_Bg = new Color32(0, 23, 255, 255);

    /// <summary>
    /// Timing for SetExpAni: Val_Delay waits after each stat label, ExpBar_Delay before each bar
    /// tween, ExpBar_Interval is seconds per unit of tweened width, and WidthTween_Delay waits
    /// after each step. mExpBarLength is the full bar width that experience ratios are scaled to.
    /// </summary>
    public float Val_Delay = 0.01f;
    public float ExpBar_Delay = 0.1f;
    public float ExpBar_Interval = 0.001f;
    public float WidthTween_Delay = 1f;
    public int mExpBarLength = 320;

    /// <summary>
    /// One step of the experience animation: bar widths Start and End, the level shown, whether
    /// stat arrows are visible, and five stat strings. A step that only fills the starting level
    /// carries an array of five nulls.
    /// </summary>
    struct ExpShowData
    {
        public int Start;
        public int End;
        public int Lv;
        public bool Arrow;
        public string[] Value;

        public ExpShowData(int start, int end, int lv, bool arrow, string[] valuedata)
        {
            this.Start = start;
            this.End = end;
            this.Lv = lv;
            this.Arrow = arrow;
            this.Value = valuedata;
        }
    }

    /// <summary>
    /// Steps built by SetExpData and played in order by SetExpAni; SkipEffect reads the last entry.
    /// </summary>
    BetterList<ExpShowData> ExpShowInfo = new BetterList<ExpShowData>();

    BetterList<CardInfo> MaterialList = new BetterList<CardInfo>();

    /// <summary>
    /// Total experience gained, set by CreateShowData and passed along to SetExpData.
    /// </summary>
    int mTotalExp;

    /// <summary>
    /// Card state before and after the level-up. BefInfo is dereferenced when preload builds its
    /// load group, so CreateShowData must set it before that coroutine starts.
    /// </summary>
    CardInfo BefInfo;
    CardInfo AfInfo;

    /// <summary>
    /// Callback run by ShowEffectResult when the player exits outside the tutorial.
    /// </summary>
    System.Action mEndAniAct;

    IView view;

    /// <summary>
    /// Set in SetLockBtn from the player's tutorial step; changes how ShowEndAni and ExitAni
    /// behave.
    /// </summary>
    bool mIsInNewbie;

    //This Script, Singleton
	private static CardLvUpAniView cardLvUpAniUI = null;


    /// <summary>
    /// Unsubscribes itself first, so a later back event cannot run it again, then turns MainUI's
    /// function buttons back on, undoing preload's SetFuncBtnClick(false), and closes the view.
    /// </summary>
    private void DoBack ()
    {
        view.OnBack -= DoBack;

        MainUI.SetFuncBtnClick(true);

        view.Close ();

    }


    /// <summary>
    /// Clears the static instance so SetUnlockBtn does nothing once this view is gone.
    /// </summary>
    void OnDestroy ()
    {
        cardLvUpAniUI = null;
    }


    /// <summary>
    /// Queues the background and the before-card texture; each callback returns whether its texture
    /// is a live Unity object. After the group completes, it locks the main function buttons, fills
    /// the screen, starts the animation and applies tutorial locks, in that order.
    /// </summary>
    private IEnumerator preload ()
    {
        CallbackGroup group = new CallbackGroup ()
            .add<string, Texture2D> (AssetLoader.loadUiBackground, "UI_bg_player", (texture) => { 
                Texture t = texture;
                BgTexture.mainTexture = t;
                return (bool)t; 
            })
            .add<string, Texture2D>(AssetLoader.loadCardTexture, BefInfo.data.RoleTextureName, (texture) =>
            {
                // The widgets are checked with Unity's bool conversion, so a missing or destroyed
                // widget is skipped.
                if ((bool)CardIcon)
                {
                    CardIcon.mainTexture = texture;
                }
                if ((bool)CardIconAlpha)
                {
                    CardIconAlpha.mainTexture = texture;
                }
                return (bool)texture;
            })
            ;

        // Steps the loader's enumerator by hand and yields each of its values, so this coroutine
        // waits exactly as long as the group.
        IEnumerator wait = AssetLoader.waitGroupComplete (group);
        while (wait.MoveNext ())
        {
            yield return wait.Current;
        }

        MainUI.SetFuncBtnClick(false);

        SetEffectInit();

        Play();

        SetLockBtn();
    }
    


    /// <summary>
    /// Unity calls Start after CreateShowData has returned, so the card data is already set when
    /// preload is created here.
    /// </summary>
    void Start ()
    {
        ExpAf.color = ExpBar_Af;
        ExpCur.color = ExpBar_Cur;
        ExpBg.color = ExpBar_Bg;
        
        UIEventListener.Get(Btn1Obj).onClick = SkipEffect;
        UIEventListener.Get(Btn2Obj).onClick = ExitAni;

        // Stat arrows start hidden; SetExpAni and SkipEffect turn them on.
        for (int i = 0; i < ArrowValueAfObj.Length; i++)
        {
            ArrowValueAfObj[i].SetActive (false);
        }

        // The animator stays inactive until Play, which runs only after assets have loaded.
        animator.gameObject.SetActive (false);

        view = new View (gameObject, string.Empty, null, preload ());

        view.OnBack += DoBack;
    }


    /// <summary>
    /// Plays the upgrade sound, activates the animator and starts the first level-up clip.
    /// </summary>
    private void Play ()
    {
        App.playSound(AudioBox.instance.Upgrade01Sound);

        animator.gameObject.SetActive (true);

        animator.Update(0);
        animator.Play("CardLvUpAni_1");
    }
    



    //Then want to use
	public static void CreateShowData (CardInfo[] info, int totalexp, BetterList<CardInfo> materialList, System.Action endaniact)
    {
		// Instantiates the prefab from Resources under the object named UI Root and stores its
		// component in the static instance. On any failure it logs and returns without assigning
		// data. info[0] is the card before and info[1] the card after, so info needs at least two
		// elements; a null entry is only logged.
		GameObject parent = GameObject.Find("UI Root");
		
		GameObject GO = Resources.Load ("UI/Card/CardLvUpAniView") as GameObject;
		
		if (GO == null)
        {
			Util.LogError ("could not load card detail hint prefab");
			return;
		}
		
		GameObject tGO = NGUITools.AddChild(parent, GO);
		
		if (tGO == null)
        {
			Util.LogError("could not instantiate card detail hint");
			return;
		}
		
		cardLvUpAniUI = tGO.GetComponent<CardLvUpAniView>();
		
		if (cardLvUpAniUI == null)
        {
			Util.LogError ("could not get card detail hint from object");
			return;
		}

        cardLvUpAniUI.mEndAniAct = endaniact;
        cardLvUpAniUI.mTotalExp = totalexp;

        if (info[0] == null)
        {
            Debug.Log("info[0] == null");

        }
        if (info[1] == null)
        {
            Debug.Log("info[1] == null");
        }

        cardLvUpAniUI.BefInfo = info[0];
        cardLvUpAniUI.AfInfo = info[1];

        // The list reference is stored as given, so later changes by the caller are seen here.
        cardLvUpAniUI.MaterialList = materialList;
    }



    #region NewBie

    void SetLockBtn ()
    {
        // Any tutorial step other than END counts as in-tutorial. Both buttons are then disabled
        // until SetUnlockBtn re-enables the exit button.
        mIsInNewbie = (DataStore.player.newbie != New_Bie_IDs.END);
        if (mIsInNewbie)
        {
            Util.enableButton(cardLvUpAniUI.Btn1Comp.gameObject, false);
            Util.enableButton(cardLvUpAniUI.Btn2Comp.gameObject, false);
        }
    }


    //Then want to use
    public static void SetUnlockBtn()
    {
        // Unity's bool check covers both no instance and a destroyed one. Only Btn2, the exit
        // button wired to ExitAni, is re-enabled, so skip stays locked.
        if(cardLvUpAniUI)
            Util.enableButton(cardLvUpAniUI.Btn2Comp.gameObject, true);
    }

    #endregion


    /// <summary>
    /// Hooked to cardCtrl.EndTrigger in SetEffectInit.
    /// </summary>
    void SetIconInvisible ()
    {
        for (int i = 0; i < EffectMaterial.Length; i++)
        {
            EffectMaterial[i].gameObject.SetActive (false);
        }
    }

    void ShowExpAni ()
    {
        // Started by name so SkipEffect can stop it with StopCoroutine("SetExpAni"); Unity stops
        // only string-started coroutines that way.
        StartCoroutine("SetExpAni");

    }

    /// <summary>
    /// For each step, writes the level and then the five after-values one label at a time, each
    /// with a sound and a short wait. It then sets both bars to the step's Start and End and tweens
    /// ExpAf from Start to End.
    /// </summary>
    IEnumerator SetExpAni()
    {
        for (int j = 0; j < ExpShowInfo.size; j++)
        {
            for (int i = 0; i < ExpShowInfo[j].Value.Length; i++)
            {
                // The after-level label stays blank while the step is still at the starting level.
                if (BefInfo.Lv == ExpShowInfo[j].Lv)
                    LvAf.text = string.Empty;
                else
                    LvAf.text = ExpShowInfo[j].Lv.ToString();

                ValueAf[i].text = ExpShowInfo[j].Value[i];
                ArrowValueAfObj[i].SetActive(ExpShowInfo[j].Arrow);

                App.playSound(AudioBox.instance.Award03Sound);

                yield return new WaitForSeconds(Val_Delay);
            }

            ExpCur.width = ExpShowInfo[j].Start;
            ExpAf.width = ExpShowInfo[j].End;

            // ExpAf is hidden during ExpBar_Delay so it is not seen at its End width before the
            // tween resets it to Start.
            ExpAf.gameObject.SetActive(false);

            yield return new WaitForSeconds(ExpBar_Delay);

            WidthTween.from = ExpShowInfo[j].Start;
            WidthTween.to = ExpShowInfo[j].End;

            // Duration grows with the distance filled. Example with defaults: Start 2, End 320
            // gives (320 - 2) × 0.001 = 0.318 seconds.
            WidthTween.duration =(ExpAf.width - ExpCur.width) * ExpBar_Interval;

            ExpAf.gameObject.SetActive(true);
            WidthTween.ResetToBeginning();
            WidthTween.PlayForward();

            yield return new WaitForSeconds(WidthTween_Delay);
        }

        // Plays the end clip once every step has run.
        ShowEndAni ();
    }


    /// <summary>
    /// Stops the step animation and shows the final state at once: before and after stats, the
    /// after-level (blank if unchanged), all arrows, and both bars.
    /// </summary>
    void SkipEffect (GameObject obj)
    {
        App.playSound(AudioBox.instance.Btn04Sound);

        StopCoroutine("SetExpAni");

        ShowEndAni();

        LvBef.text = BefInfo.Lv.ToString();
        CharacterValues vs = BefInfo.TotalValues;
        ValueBef[0].text = vs.iHP.ToString();
        ValueBef[1].text = vs.iStr.ToString();
        ValueBef[2].text = vs.iInt.ToString();
        ValueBef[3].text = vs.iMP.ToString();
        ValueBef[4].text = vs.iAgi.ToString();

        if (BefInfo.Lv == AfInfo.Lv)
            LvAf.text = string.Empty;
        else
            LvAf.text = AfInfo.Lv.ToString();

        vs = AfInfo.TotalValues;
        for (int i = 0; i < ArrowValueAfObj.Length; i++)
        {
            ArrowValueAfObj[i].SetActive (true);
        }
        ValueAf[0].text = vs.iHP.ToString();
        ValueAf[1].text = vs.iStr.ToString();
        ValueAf[2].text = vs.iInt.ToString();
        ValueAf[3].text = vs.iMP.ToString();
        ValueAf[4].text = vs.iAgi.ToString();

        // The need at the final level scales the current bar. Example: same level, ExpValue 50 of
        // 200 needed gives floor(0.25 × 320) = 80; after a level change ExpCur shows the empty
        // width 2.
        int befexpneed = DataStore.GetCardExpNeed(AfInfo.data.ExpModel, AfInfo.Lv);
        
        if (BefInfo.Lv == AfInfo.Lv)
        {
            int exp = Mathf.FloorToInt(((float)BefInfo.ExpValue / (float)befexpneed) * mExpBarLength);
            if (exp > mExpBarLength)
                exp = mExpBarLength;

            ExpCur.width = exp;
        }
        else
            ExpCur.width = 2;
        
        ExpAf.gameObject.SetActive (true);
        

        // The last step's End becomes the after-bar and is clamped here, since the last step of a
        // multi-level gain can exceed mExpBarLength. SetExpData always adds at least one step, so
        // the index is valid once SetEffectInit has run.
        int expaf = ExpShowInfo[ExpShowInfo.size -1].End;
        if (expaf > mExpBarLength)
            expaf = mExpBarLength;

        ExpAf.width = expaf;
    }


    /// <summary>
    /// Jumps the animator to its end clip; in the tutorial it also runs this screen's tutorial
    /// step.
    /// </summary>
    void ShowEndAni ()
    {
        animator.Update(0);
        animator.Play("CardLvUpAni_End");

        if (mIsInNewbie)
            NewbieView.RunAndCheckNewbie(NewbieUIKind.CardLvUpAniView, null);
    }


    /// <summary>
    /// In the tutorial, exit re-enables the main buttons and goes to the home page without running
    /// the end callback or closing; otherwise ShowEffectResult does both.
    /// </summary>
    void ExitAni (GameObject obj)
    {
        App.playSound(AudioBox.instance.Sure01Sound);

        if (mIsInNewbie)
        {
            MainUI.SetFuncBtnClick(true);
            MainUI.ChangePage(MainFuncKind.Home);
        }
        else
            ShowEffectResult ();
    }


    /// <summary>
    /// Slots beyond MaterialList.size are hidden, and a null entry in range shows the empty icon
    /// with a rank-0 frame. Then it hooks cardCtrl, builds the bar steps and fills the
    /// before-values.
    /// </summary>
    void SetEffectInit()
    {
        for (int i = 0; i < EffectMaterial.Length; i++)
        {
            if (i < MaterialList.size)
            {
                EffectMaterial[i].gameObject.SetActive(true);
                MatAniSp[i].enabled = true;

                if (MaterialList[i] == null)
                {
                    ResourceMgr.SetEmptyIcon(EffectMaterial[i]);
                    CardDataController.SetFrame(eFrameSpKind.card, 0, MaterialFrame[i]);
                }
                else
                {
                    ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, MaterialList[i].data.RoleTextureName, EffectMaterial[i]);
                    CardDataController.SetFrame(eFrameSpKind.card, MaterialList[i].data.Rank, MaterialFrame[i]);
                }
            }
            else
            {
                EffectMaterial[i].gameObject.SetActive(false);
                MatAniSp[i].enabled = false;
            }
        }


        // cardCtrl drives the rest: TriggerAct1 starts the bar steps and EndTrigger hides the
        // material icons.
        cardCtrl.IconActiveNum = 0;
        cardCtrl.EndTrigger = SetIconInvisible;
        cardCtrl.TriggerAct1 = ShowExpAni;

        //Set Card Value
        SetExpData(BefInfo.clone(), AfInfo.clone(), mTotalExp);
        
        LvBef.text = BefInfo.Lv.ToString();
        CharacterValues vs = BefInfo.TotalValues;
        ValueBef[0].text = vs.iHP.ToString();
        ValueBef[1].text = vs.iStr.ToString();
        ValueBef[2].text = vs.iInt.ToString();
        ValueBef[3].text = vs.iMP.ToString();
        ValueBef[4].text = vs.iAgi.ToString();

        // Both bars start at width 2, the empty width used throughout, until the first step sets
        // them.
        ExpCur.width = 2;
        ExpAf.width = 2;
    }


    /// <summary>
    /// Appends one step per level from the before level to the after level inclusive. Example with
    /// mExpBarLength 320: level 5 with 50 of 100 exp rising to level 7 with 30 of 120 gives
    /// (160→320, lv 5, no arrow, nulls), (2→320, lv 6, arrow, lv-6 stats) and (2→80, lv 7, arrow,
    /// lv-7 stats).
    /// </summary>
    void SetExpData (CardInfo befinfo, CardInfo afinfo, int totalexp)
    {
        // A zero or negative delta takes the single-step branch below.
        int lvdelta = afinfo.Lv - befinfo.Lv;

        if (lvdelta > 0)
        {
            for (int i = 0; i <= lvdelta; i++)
            {
                // Stats for each level come from a clone whose level is set and whose totals are
                // recomputed.
                CardInfo tmpinfo = befinfo.clone();
                tmpinfo.Lv = befinfo.Lv + i;
                tmpinfo.ResetTotalValues();

                string[] tmpvalue = new string[5];

                CharacterValues vs = tmpinfo.TotalValues;
                tmpvalue[0] = vs.iHP.ToString();
                tmpvalue[1] = vs.iStr.ToString();
                tmpvalue[2] = vs.iInt.ToString();
                tmpvalue[3] = vs.iMP.ToString();
                tmpvalue[4] = vs.iAgi.ToString();

                // The need is looked up at the step's own level; 2 is the empty start width and
                // mExpBarLength a full bar.
                int expneed = DataStore.GetCardExpNeed(befinfo.data.ExpModel, befinfo.Lv + i);
                int exp = 2;
                int expAfter = mExpBarLength;

                // This is checked before i == 0; with a positive delta the two never coincide,
                // since 0 < lvdelta.
                if (i == lvdelta)
                {
                    expAfter = Mathf.FloorToInt(((float)afinfo.ExpValue / (float)expneed) * mExpBarLength);

                    ExpShowData data = new ExpShowData(exp, expAfter, befinfo.Lv + i, true, tmpvalue);
                
                    ExpShowInfo.Add (data);
                }
                else if (i == 0)
                {


                    // The first step starts at the before-experience ratio and fills to the end,
                    // with no stats and no arrows.
                    exp = Mathf.FloorToInt(((float)befinfo.ExpValue / (float)expneed) * mExpBarLength);

                    ExpShowData data = new ExpShowData(exp, expAfter, befinfo.Lv + i, false, new string[5]);

                    ExpShowInfo.Add (data);

                }
                else
                {
                    ExpShowData data = new ExpShowData(exp, expAfter, befinfo.Lv + i, true, tmpvalue);

                    ExpShowInfo.Add (data);
                }
            }
        }
        else
        {
            // Same level or lower: both widths use the need at the before level and are clamped to
            // the bar. Example: need 200, with 50 before and 150 after, gives 80 and 240.
            int expneed = DataStore.GetCardExpNeed(befinfo.data.ExpModel, befinfo.Lv);
            int expBefore = Mathf.FloorToInt(((float)befinfo.ExpValue / (float)expneed) * mExpBarLength);
            if (expBefore > mExpBarLength)
                expBefore = mExpBarLength;

            int expAfter = Mathf.FloorToInt(((float)afinfo.ExpValue / (float)expneed) * mExpBarLength);
            if (expAfter > mExpBarLength)
                expAfter = mExpBarLength;
            
            ExpShowData data = new ExpShowData(expBefore, expAfter, befinfo.Lv, false, new string[5]);

            ExpShowInfo.Add (data);
        }
    }

    /// <summary>
    /// Clears the steps first, since SetExpData only appends, then rebuilds them, fills the before
    /// labels and resets both bars to width 2.
    /// </summary>
    void SetBefValue (CardInfo befinfo, CardInfo afinfo)
    {
        ExpShowInfo.Clear();
        SetExpData (befinfo.clone(), afinfo.clone(), mTotalExp);
		
		LvBef.text = befinfo.Lv.ToString();
        CharacterValues vs = befinfo.TotalValues;
        ValueBef[0].text = vs.iStr.ToString();
        ValueBef[1].text = vs.iHP.ToString();
        ValueBef[2].text = vs.iInt.ToString();
        ValueBef[3].text = vs.iMP.ToString();
        ValueBef[4].text = vs.iAgi.ToString();

        ExpCur.width = 2;
        ExpAf.width = 2;
    }


    /// <summary>
    /// Runs the end callback, if set, before DoBack closes the view.
    /// </summary>
    void ShowEffectResult ()
    {
        if (mEndAniAct != null)
            mEndAniAct();

        DoBack();
    }
}
