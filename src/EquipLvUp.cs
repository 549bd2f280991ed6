/*
 * Runs the equipment level-up screen as a view that raises events, with an EquipLvUpPresenter,
 * constructed with this view and an item serial, handling them. CreateShowData fetches the lazily
 * loaded single instance and moves the event subscriptions to a fresh presenter. The loading
 * routine Init waits for the background, prepares the screen, then asks the presenter for data on
 * the next frame. The IEquipLvUp methods fill the labels, run or stop the level-up animation, and
 * track whether it is playing.
 */
using System;
using System.Collections;
using UnityEngine;

public class EquipLvUp : MonoBehaviour, IEquipLvUp
{
    /// <summary>
    /// Raised by the view for the presenter to handle; each one is null-checked before it is
    /// raised.
    /// </summary>
    public event Action OnShow;
    public event Action OnHint;
    public event Action OnAutoLvUp;
    public event Action OnLvUp;
    public event Action<EffectLvUpParam> OnEffectPerLvUpAct;
    public event Action OnEffectEndAct;

    public UITexture BgTexture;
    public GameObject BtnL;
    public GameObject BtnR;
    public UIButton BtnLComp;
    public UIButton BtnRComp;
    public UILabel LBtnLbl;
    public UILabel RBtnLbl;
    public UITexture IconSp;
    public UILabel Name;
    public UILabel RefineValue;
    public UILabel LvLimit;
    public UILabel Cost;
    public UILabel Level;
    public UILabel Effect;
    public StarGroup RankGroup;
    public GameObject HintObj;
    public UISprite IconFrameSp;

    public ParticleSystem LvUpParticle;
    public GameObject EffectObj;
    public UILabel EffectInfo;
    public TweenAlpha EffectAlpha;
    public TweenScale EffectScale;

    //effect enhendcement
    public GameObject BefValueGroupObj;

    /// <summary>
    /// Set true when the animation starts and set false by SetData or SetIsPlayingEffect; read
    /// through GetIsPlayingEffect.
    /// </summary>
    private bool isPlayingEffect;
    private IView view;
    private EquipLvUpPresenter presenter;
    private NewbieObject _newbieObject;

    private static EquipLvUp mInstance;
    /// <summary>
    /// Loads and instantiates the prefab under "UI Root" on first access, logging and returning
    /// null if that fails. OnDestroy clears mInstance, so a later access loads a new copy.
    /// </summary>
    private static EquipLvUp Instance
    {
        get
        {
            if (mInstance == null)
            {
                var root = GameObject.Find("UI Root");
                var loadGo = Resources.Load("UI/Equip/EquipLvUp") as GameObject;
                if (loadGo == null)
                {
                    Util.LogError("could not load card info prefab");
                    return null;
                }

                var instGo = NGUITools.AddChild(root, loadGo);
                if (instGo == null)
                {
                    Util.LogError("could not instantiate card info view");
                    return null;
                }

                mInstance = instGo.GetComponent<EquipLvUp>();
            }
            return mInstance;
        }
    }

    /// <summary>
    /// Labels both buttons, routes hint clicks to the OnHint event, and registers Init as the
    /// view's loading routine. Each showing activates the object and then raises OnShow.
    /// </summary>
    void Awake()
    {
        LBtnLbl.text = GlobalString.Button_EquipmentAutoLevelup;
        RBtnLbl.text = GlobalString.LvUp;
        UIEventListener.Get(HintObj).onClick += DoHint;

        _newbieObject = this.gameObject.GetComponent<NewbieObject>();

        // 賦予該UI物件的配方
        this.view = new View(this.gameObject,
                             string.Empty,
                             null,
                             Init());
        this.view.OnShow += () =>
        {
            this.gameObject.SetActive(true);
            if (this.OnShow != null)
            {
                this.OnShow();
            }
        };
    }

    /// <summary>
    /// Waits until the background callback fires, plus one more frame. It then sets the title,
    /// applies the background, hides the effect, clears the playing flag and runs the guide, and
    /// sets presenter data on the following frame.
    /// </summary>
    public IEnumerator Init()
    {
        bool backgroundLoaded = false;
        // The loaded texture is not used here; ChangeBackground later sets BgTexture from
        // getCachedUiBackground.
        AssetLoader.loadUiBackground("UI_bg_items", texture =>
        {
            backgroundLoaded = true;
        });
        while (!backgroundLoaded)
        {
            yield return null;
        }
        yield return null;

        SetTitle(GlobalString.Title_EquipmentLvUp);
        ChangeBackground("UI_bg_items");
        SetEffectInvisible();
        SetIsPlayingEffect(false);
        SetNewbie();


        App.runAtNextFrame(() =>
        {
            this.presenter.SetData();
        });
    }

    /// <summary>
    /// Stops the animation by name, matching how StartEquipmentLvUpEffect starts it, and clears the
    /// instance so the prefab is reloaded next time.
    /// </summary>
    void OnDestroy()
    {
        StopCoroutine("ShowEquipmentLvUpEffect");
        mInstance = null;
    }

    /// <summary>
    /// set title
    /// </summary>
    /// <param name="title"></param>
    public void SetTitle(string title)
    {
        view.ShowBackTitle(title);
    }

    /// <summary>
    /// change background
    /// </summary>
    /// <param name="filename"></param>
    public void ChangeBackground(string filename)
    {
        BgTexture.mainTexture = AssetLoader.getCachedUiBackground(filename);
    }

    /// <summary>
    /// 指引
    /// </summary>
    public void SetNewbie()
    {
        NewbieView.RunAndCheckNewbie(
            NewbieUIKind.EquipemntLvUp, this._newbieObject, false, false);
    }
    
    /// <summary>
    /// Disables both buttons only while the player's newbie value equals 11.
    /// </summary>
    public void SetNewbieLockBtn()
    {
        if (DataStore.player.newbie == 11)
        {
            Util.enableButton(BtnLComp.gameObject, false);
            Util.enableButton(BtnRComp.gameObject, false);
        }
    }

    /// <summary>
    /// 顯示自己
    /// </summary>
    /// <param name="serial"></param>
    public static void CreateShowData(int serial)
    {
        var lvup = Instance;
        if (lvup.presenter != null)
        {
            lvup.OnShow -= lvup.presenter.OnShow;
            lvup.OnHint -= lvup.presenter.DoHint;
            lvup.OnAutoLvUp -= lvup.presenter.DoAutoLvUp;
            lvup.OnLvUp -= lvup.presenter.DoLvUp;
            lvup.OnEffectPerLvUpAct -= lvup.presenter.DoEffectPerLvUpAct;
            lvup.OnEffectEndAct -= lvup.presenter.DoEffectEndAct;
        }
        lvup.presenter = new EquipLvUpPresenter(lvup, serial);
        // Each call makes a new presenter and subscribes it. The previous presenter's
        // subscriptions on the same instance are removed first.
        lvup.OnShow += lvup.presenter.OnShow;
        lvup.OnHint += lvup.presenter.DoHint;
        lvup.OnAutoLvUp += lvup.presenter.DoAutoLvUp;
        lvup.OnLvUp += lvup.presenter.DoLvUp;
        lvup.OnEffectPerLvUpAct += lvup.presenter.DoEffectPerLvUpAct;
        lvup.OnEffectEndAct += lvup.presenter.DoEffectEndAct;
    }

    #region IEquipLvUp implements

    /// <summary>
    /// 自動強化
    /// </summary>
    public void DoLeftBtn()
    {
        if (this.OnAutoLvUp != null)
        {
            this.OnAutoLvUp();
        }
    }

    /// <summary>
    /// 強化實體
    /// </summary>
    public void DoLvUp()
    {
        if (this.OnLvUp != null)
        {
            this.OnLvUp();
        }
    }

    /// <summary>
    /// 說明
    /// </summary>
    /// <param name="obj"></param>
    private void DoHint(GameObject obj)
    {
        if (this.OnHint != null)
        {
            this.OnHint();
        }
    }

    /// <summary>
    /// 設置效果物件無效
    /// </summary>
    public void SetEffectInvisible()
    {
        EffectObj.SetActive(false);
        EffectInfo.text = string.Empty;
    }

    /// <summary>
    /// Marks the effect as playing, hides previous text, and raises OnEffectPerLvUpAct so
    /// subscribers can react before the animation. Tweens are reset so each run starts from the
    /// beginning. The message showing list.AddLv scales in, holds for 1.5 s, then fades for 0.8 s
    /// before OnEffectEndAct is raised. The playing flag is not cleared here.
    /// </summary>
    public IEnumerator ShowEquipmentLvUpEffect(EffectLvUpParam list)
    {

        //lock play effect
        isPlayingEffect = true;
        SetEffectInvisible();
        //lock other button
        if (this.OnEffectPerLvUpAct != null)
        {
            this.OnEffectPerLvUpAct(list);
        }

        App.playSound(AudioBox.instance.Magic01Sound);

        EffectAlpha.ResetToBeginning();
        EffectScale.ResetToBeginning();
        EffectObj.SetActive(true);
        LvUpParticle.Clear();
        LvUpParticle.Play();
        EffectInfo.text = String.Format(GlobalString.Text_SuccessEquipLvUpMsg, list.AddLv);
        EffectScale.PlayForward();
        yield return new WaitForSeconds(1.5f);
        EffectAlpha.PlayForward();
        yield return new WaitForSeconds(0.8f);

        //unlock play effect
        if (this.OnEffectEndAct != null)
        {
            this.OnEffectEndAct();
        }        
    }

    /// <summary>
    /// Started by name with one argument, so StopCoroutine with the same name can end it.
    /// </summary>
    public void StartEquipmentLvUpEffect(EffectLvUpParam list)
    {
        StartCoroutine("ShowEquipmentLvUpEffect", list);
    }

    /// <summary>
    /// Ends the animation early and re-enables the main UI function buttons; OnEffectEndAct is not
    /// raised on this path.
    /// </summary>
    public void StopEquipmentLvUpEffect()
    {
        StopCoroutine("ShowEquipmentLvUpEffect");
        MainUI.SetFuncBtnClick(true);
    }

    /// <summary>
    /// The auto button label, playing flag and level-up button are reset before the input checks.
    /// They therefore apply even when info or its equipment data is null, in which case nothing
    /// else is filled.
    /// </summary>
    public void SetData(ItemInfo info)
    {
        LBtnLbl.text = GlobalString.Button_EquipmentAutoLevelup;

        isPlayingEffect = false;
        Util.enableButton(BtnRComp.gameObject, true);

        if (info == null)
        {
            return;
        }

        if (info.equipmentData == null)
        {
            Util.Log("EquipmentData ID = {0} is Null", info.ID);
            return;
        }
        
        //set frame
        CardDataController.SetFrame(eFrameSpKind.item, info.equipmentData.BaseRank, IconFrameSp);

        //icon
        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, info.itemData.Icon, IconSp);

        //name
        CardDataController.SetItemNameLabel(info, Name);

        //rank
        RankGroup.SetEquipRankSp(info.equipmentData);

        //refine value
        RefineValue.text = string.Format("+{0}", info.SubData.RankValue);

        //currnet limit lv
        CardDataController.SetEquipLimitLvInfo(info, LvLimit);

        //level up effect info
        SetNormalDetailData(info);
    }

    /// <summary>
    /// 設置強化特殊動畫的數值顯示
    /// </summary>
    /// <param name="info"></param>
    /// <param name="paraData"></param>
    public void SetEffectDetailData(ItemInfo info, EffectLvUpParam paraData)
    {
        // Shows the state after the animated levels. At or above the limit, it shows the final
        // level and effect, with the limit message in place of a cost. Otherwise it shows before
        // and after, for example BefLv 3 and AfLv 6 display "3 -> 6", with the cost looked up for
        // AfLv and no colouring against coins.
        LvLimit.text = paraData.AfLv.ToString();
        if (paraData.AfLv >= info.equipmentData.LimitLv)
        {
            Level.text = paraData.AfLv.ToString();
            Effect.text = CardDataController.GetEffectValueStr(info.equipmentData, paraData.AfLv, info.SubData.RankValue);
            Cost.text = GlobalString.EquipmentLvLimitMsg;
        }
        else
        {
            Level.text = string.Format("{0} -> {1}", paraData.BefLv, paraData.AfLv);
            Effect.text = string.Format("{0} {1} -> {2}",
                                        CardDataController.GetEffectStr(info.equipmentData.EffectKind),
                                        CardDataController.GetEquipEffectValue(info.equipmentData, paraData.BefLv, info.SubData.RankValue),
                                        CardDataController.GetEquipEffectValue(info.equipmentData, paraData.AfLv, info.SubData.RankValue));
            int cost = DataStore.GetEquipLvUpCost(paraData.AfLv, info.equipmentData.BaseRank);
            Cost.text = cost.ToString();
        }
    }

    /// <summary>
    /// 設置普通強化的數值顯示
    /// </summary>
    /// <param name="info"></param>
    public void SetNormalDetailData(ItemInfo info)
    {
        // Previews a single level: level 4 with limit 10 shows "4 -> 5" and the effect at both
        // levels. The cost is looked up for the current level and wrapped in NGUI's [ff0000]...[-]
        // red markup when it exceeds the player's GameCoin. At the limit, the cost label shows the
        // limit message.
        if (info.SubData.Level >= info.equipmentData.LimitLv)
        {
            Level.text = info.SubData.Level.ToString();
            Effect.text = CardDataController.GetEffectValueStr(info.equipmentData, info.SubData.Level,info.SubData.RankValue);
            Cost.text = GlobalString.EquipmentLvLimitMsg;
        }
        else
        {
            Level.text = string.Format("{0} -> {1}", info.SubData.Level, info.SubData.Level + 1);
            Effect.text = string.Format("{0} {1} -> {2}",
                                        CardDataController.GetEffectStr(info.equipmentData.EffectKind),
                                        CardDataController.GetEquipEffectValue(info.equipmentData, info.SubData.Level,info.SubData.RankValue),
                                        CardDataController.GetEquipEffectValue(info.equipmentData, info.SubData.Level + 1,info.SubData.RankValue));
            int cost = DataStore.GetEquipLvUpCost(info.SubData.Level, info.equipmentData.BaseRank);
            if (cost > DataStore.player.GameCoin)
            {
                Cost.text = string.Format("[ff0000]{0}[-]", cost);
            }
            else
            {
                Cost.text = cost.ToString();
            }
        }
    }

    /// <summary>
    /// 動畫是否正在播放
    /// </summary>
    /// <returns></returns>
    public bool GetIsPlayingEffect()
    {
        return isPlayingEffect;
    }

    /// <summary>
    /// 設置動畫播放狀態
    /// </summary>
    public void SetIsPlayingEffect(bool isPlaying)
    {
        isPlayingEffect = isPlaying;
    }

    #endregion
}
