/*
 * Plays the card refine result screen. A static factory instantiates the prefab under UI Root and
 * stores the card before and after, the consumed material, a completion callback and a tutorial
 * flag. Start maps animation sound events to clips, wires skip and exit and hands the preload
 * coroutine to a View; once the art loads, it fills the material icon, names and stats, sets
 * tutorial locks and starts the first clip. Skip jumps to the end clip; exit runs the callback and
 * closes, or in the tutorial goes home.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class CardRefineAniView : MonoBehaviour
{
    /// <summary>
    /// NGUI color markup for after-refine values; for example, 120 becomes [4FDC44]120[-].
    /// </summary>
    const string COLOR_AFTER_REFINE = "[4FDC44]{0}[-]";


    public Animator animator;
    
    public UITexture BgTexture;

    public UITexture Material;
    public UISprite MaterialFrame;

    public UITexture EffectCardIcon;
    public UITexture EffectCardAlpha;

    public GameObject EffectBtn1Obj;
    public GameObject EffectBtn2Obj;
    public UIButton Btn1Comp;
    public UIButton Btn2Comp;
    
    public UILabel[] ValueBefContent;
    public UILabel[] ValueAfContent;
    public UILabel CardBefName;
    public UILabel CardAfName;

    public CardRefineSpAniCtrl AniCtrl;

    /// <summary>
    /// Material card shown in the slot; a null value shows an empty icon instead.
    /// </summary>
    CardInfo mMaterialData = new CardInfo();

    System.Action mEndAniAct;

    CardInfo BefInfo;
    CardInfo AfInfo;


    IView view;

    /// <summary>
    /// Set only from CreateShowData's isInNewbie argument.
    /// </summary>
    bool mIsInNewbie;

    /// <summary>
    /// Fetched in Start and passed to the tutorial runner when the unlock trigger fires.
    /// </summary>
    NewbieObject _newbieObject;

    private static System.Action<int> aft;
    
    
    /// <summary>
    /// Unsubscribes before closing and re-enables the MainUI function buttons that preload locked.
    /// </summary>
    private void DoBack()
    {
        view.OnBack -= DoBack;

        MainUI.SetFuncBtnClick(true);

        view.Close ();
    }


    //This Script, Singleton
	private static CardRefineAniView cardRefineAniview = null;

    /// <summary>
    /// Unity calls Start after CreateShowData has assigned the card data that preload needs.
    /// </summary>
    void Start ()
    {
        _newbieObject = base.gameObject.GetComponent<NewbieObject>();

        animator.gameObject.SetActive (false);

		// Sound event ids from the animation: 0 click, 1 award, 2 success; other ids play nothing.
		animator.GetComponent<AnimationTrigger>().ActPlaySound += delegate(int id) {
			switch(id)
			{
				case 0: 
					App.playSound(AudioBox.instance.Btn04Sound);
					break;
				case 1: 
					App.playSound(AudioBox.instance.Award03Sound);
					break;
				case 2: 
					App.playSound(AudioBox.instance.Success01Sound);
					break;
			}
		};

        UIEventListener.Get (EffectBtn1Obj).onClick = SkipEffect;
        UIEventListener.Get (EffectBtn2Obj).onClick = ExitAni;

        view = new View (gameObject, string.Empty, null, preload ());

        view.OnBack += DoBack;
    }
    

    #region NewBie

    /// <summary>
    /// In the tutorial both buttons start disabled, and AniCtrl's TriggerAct1 is replaced with a
    /// handler that re-enables exit, runs this screen's tutorial step and then clears itself so it
    /// runs only once.
    /// </summary>
    void SetLockBtn ()
    {
        if (mIsInNewbie)
        {
            Util.enableButton(Btn1Comp.gameObject, false);
            Util.enableButton(Btn2Comp.gameObject, false);

            AniCtrl.TriggerAct1 = () => 
            {
                SetUnlockBtn();

                NewbieView.RunAndCheckNewbie(NewbieUIKind.CardRefineAni, _newbieObject);
                AniCtrl.TriggerAct1 = null;
            };
        }
    }


    /// <summary>
    /// Only the exit button is re-enabled; skip stays disabled.
    /// </summary>
    void SetUnlockBtn()
    {
        Util.enableButton(Btn2Comp.gameObject, true);
    }

    #endregion
    
	/// <summary>
	/// Clears the static instance when the screen is destroyed.
	/// </summary>
	void OnDestroy ()
	{
		cardRefineAniview = null;
	}


    /// <summary>
    /// Loads the background and the before-card art, then locks the main buttons, fills the labels,
    /// applies tutorial locks and starts the clip. SetLockBtn runs before Play, so the trigger
    /// handler is in place before the animation starts.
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
                if ((bool)EffectCardIcon)
                {
                    EffectCardIcon.mainTexture = texture;
                }
                if ((bool)EffectCardAlpha)
                {
                    EffectCardAlpha.mainTexture = texture;
                }
                return (bool)texture;
            })
            ;

        IEnumerator wait = AssetLoader.waitGroupComplete (group);
        while (wait.MoveNext ())
        {
            yield return wait.Current;
        }

        
        MainUI.SetFuncBtnClick(false);

        ShowEffectInit();

        SetLockBtn();

        Play ();
    }

	/// <summary>
	/// Logs and returns on any load, instantiate or component failure. info[0] is the card before
	/// refining and info[1] after, so info needs two elements.
	/// </summary>
	public static void CreateShowData (CardInfo[] info, CardInfo material, System.Action endaniact, bool isInNewbie)
    {                
        GameObject parent = GameObject.Find("UI Root");
        
		GameObject GO = Resources.Load ("UI/Card/CardRefineAniView") as GameObject;
		
		if (GO == null)
        {
			Util.LogError ("could not load CardRefineAniView prefab");
			return;
		}
		
		GameObject tGO = NGUITools.AddChild(parent, GO);
		
		if (tGO == null)
        {
			Util.LogError("could not instantiate CardRefineAniView hint");
			return;
		}
		
		cardRefineAniview = tGO.GetComponent<CardRefineAniView>();
		
		if (cardRefineAniview == null)
        {
			Util.LogError ("could not get CardRefineAniView from object");
			return;
		}

        cardRefineAniview.mEndAniAct = endaniact;

        cardRefineAniview.BefInfo = info[0];
        cardRefineAniview.AfInfo = info[1];

        cardRefineAniview.mMaterialData = material;

        cardRefineAniview.mIsInNewbie = isInNewbie;
	}


    /// <summary>
    /// Plays the upgrade sound, activates the animator and starts the first refine clip.
    /// </summary>
    void Play ()
    {
        App.playSound(AudioBox.instance.Upgrade02Sound);
    
        animator.gameObject.SetActive (true);

        animator.Update(0);
        animator.Play("CardRefine_1");
    }



	/// <summary>
	/// Fills the material slot, both names with the after name tinted, and the five stats in HP,
	/// Str, Int, MP, Agi order, with after values wrapped in COLOR_AFTER_REFINE.
	/// </summary>
	void ShowEffectInit ()
    {
        if (mMaterialData == null)
        {
            ResourceMgr.SetEmptyIcon(Material);
            CardDataController.SetFrame(eFrameSpKind.card, 0, MaterialFrame);
        }
        else
        {
            ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, mMaterialData.data.RoleTextureName, Material);
            CardDataController.SetFrame(eFrameSpKind.card, mMaterialData.data.Rank, MaterialFrame);
        }

        CardDataController.SetCardNameLabel(BefInfo, CardBefName);
        CardAfName.text = string.Format(COLOR_AFTER_REFINE, CardDataController.GetCardNameStr(AfInfo));

        
        CharacterValues vs = BefInfo.TotalValues;
        ValueBefContent[0].text = vs.iHP.ToString ();
        ValueBefContent[1].text = vs.iStr.ToString ();
        ValueBefContent[2].text = vs.iInt.ToString ();
        ValueBefContent[3].text = vs.iMP.ToString ();
        ValueBefContent[4].text = vs.iAgi.ToString ();

        vs = AfInfo.TotalValues;

        ValueAfContent[0].text = string.Format(COLOR_AFTER_REFINE, vs.iHP);
        ValueAfContent[1].text = string.Format(COLOR_AFTER_REFINE, vs.iStr);
        ValueAfContent[2].text = string.Format(COLOR_AFTER_REFINE, vs.iInt);
        ValueAfContent[3].text = string.Format(COLOR_AFTER_REFINE, vs.iMP);
        ValueAfContent[4].text = string.Format(COLOR_AFTER_REFINE, vs.iAgi);
    }


    /// <summary>
    /// Skipping only jumps the animator to its end clip; ShowEffectInit has already filled the
    /// labels.
    /// </summary>
    void SkipEffect (GameObject obj)
    {        
        animator.Update(0);
        animator.Play("CardRefine_End");
    }


    /// <summary>
    /// In the tutorial, exit goes to the home page without running the callback or closing;
    /// otherwise ShowEffectResult does both.
    /// </summary>
    void ExitAni (GameObject obj)
    {
        App.playSound(AudioBox.instance.Sure01Sound);

        if (mIsInNewbie)
        {            
            MainUI.ChangePage(MainFuncKind.Home);
        }
        else
            ShowEffectResult ();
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
