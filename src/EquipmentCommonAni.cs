/*
 * Shows a one-off result popup for equipment actions, as a lazily created singleton from a prefab
 * under "UI Root". CreateShowData stores up to three callbacks, and SetData sets the icon, frame
 * and message before starting ShowEquipmentEffect. That coroutine resets the tweens, plays the
 * particle chosen by EffectKind, scales for 1.5 seconds and fades for 0.8 seconds. It then either
 * runs the end callback and destroys the popup, or leaves it open with an active hint button. The
 * OK button runs the exit callback and destroys the popup. Each destruction clears the singleton,
 * so the next call builds a new one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EquipmentCommonAni : MonoBehaviour
{
    /// <summary>
    /// The values are set explicitly from 1, and SetEquipKind switches on each of them.
    /// </summary>
    public enum EffectKind
    { 
        Refine = 1,//精煉
        RefineSp = 2,//精煉神
        Combine = 3,//煉裝
        
    }
    public UIAtlas RefineAtlas;
    public UIAtlas RefineSpAtlas;


    public UITexture IconSprite;
    public UISprite IconFrameSp;

    public UILabel EffectInfo;
    public TweenAlpha EffectAlpha;
    public TweenScale EffectScale;

    public GameObject BtnObj;
    public UILabel BtnLbl;

    public GameObject InfoBtnObj;
    public UILabel InfoLbl;

    public GameObject EffectObj;

    public ParticleSystem RefineParticle;
    public ParticleSystem RefineSpParticle;

    /// <summary>
    /// These actions are stored by CreateShowData and read when the animation ends or a button is
    /// pressed.
    /// </summary>
    Action mRefineSpExitAct;
    Action mHintAct;
    Action mEndAct;
    void Start()
    {
        InfoLbl.text = GlobalString.Button_ClickShowEqDetail;
        BtnLbl.text = GlobalString.Ok;
        // Only the OK button is wired here. The info button is wired by ShowEquipmentEffect after
        // the animation.
        UIEventListener.Get(BtnObj).onClick = DoExit;
    }

    void OnDestroy()
    {
        mInstance = null;
    }

    static EquipmentCommonAni mInstance;

    static EquipmentCommonAni Instance
    {
        get
        {
            if (mInstance == null)
            {
                GameObject uiRoot = GameObject.Find("UI Root");
                //add prefab
                var prefab = Resources.Load("UI/Equip/EquipmentCommonAni") as GameObject;
                if (prefab == null)
                {
                    Util.LogError("could not load CardTween prefab");
                    return null;
                }

                GameObject cardInfo = NGUITools.AddChild(uiRoot, prefab);
                if (cardInfo == null)
                {
                    Util.LogError("could not instantiate CardTween view");
                    return null;
                }
                mInstance = cardInfo.GetComponent<EquipmentCommonAni>();
            }

            return mInstance;
        }
    }



    public static void CreateShowData(byte category, ResourceMgr.IconKind iconKind, string icon, string msgformat/*訊息*/, Action endact, EquipmentCommonAni.EffectKind kind, Action hintact = null,Action refineSpExitAct = null)
    {
        // The callbacks are stored before SetData starts the coroutine, because the coroutine
        // reads them when it finishes.
        Instance.mEndAct = endact;
        Instance.mHintAct = hintact;
        Instance.mRefineSpExitAct = refineSpExitAct;
        Instance.SetData(category, iconKind, icon, msgformat, kind);
    }


    void SetData(byte category, ResourceMgr.IconKind iconKind, string iconspname, string msg, EquipmentCommonAni.EffectKind kind)
    {   

        ResourceMgr.SetIconTexture(iconKind, iconspname, IconSprite);
        CardDataController.SetFrame(eFrameSpKind.item,category, IconFrameSp);

        EffectInfo.text = msg;     
        StartCoroutine(ShowEquipmentEffect(kind));
    }

    /// <summary>
    /// Refine and Combine behave the same way: they hide the info label and button and play
    /// RefineParticle. RefineSp shows both and plays RefineSpParticle. Clear before Play restarts
    /// each system from no particles.
    /// </summary>
    private void SetEquipKind(EffectKind kind)
    {
        EffectObj.SetActive(true);
        switch (kind)
        {
            case EffectKind.Refine:
                InfoLbl.gameObject.SetActive(false);
                BtnObj.gameObject.SetActive(false);
                RefineParticle.gameObject.SetActive(true);
                RefineParticle.Clear();
                RefineParticle.Play();
                break;
            case EffectKind.RefineSp:
                InfoLbl.gameObject.SetActive(true);
                BtnObj.gameObject.SetActive(true);
                RefineSpParticle.gameObject.SetActive(true);
                RefineSpParticle.Clear();
                RefineSpParticle.Play();
                break;
            case EffectKind.Combine:
                InfoLbl.gameObject.SetActive(false);
                BtnObj.gameObject.SetActive(false);
                RefineParticle.gameObject.SetActive(true);
                RefineParticle.Clear();
                RefineParticle.Play();
                break;
        }
    }

    public IEnumerator ShowEquipmentEffect(EffectKind kind)
    {
        // Rewinding lets a reused popup replay both tweens from their start values.
        EffectAlpha.ResetToBeginning();
        EffectScale.ResetToBeginning();
        // Everything is hidden before SetEquipKind turns the chosen parts back on.
        SetEffectInvisible();

        SetEquipKind(kind);

        EffectScale.PlayForward();
        yield return new WaitForSeconds(1.5f);

        EffectAlpha.PlayForward();
        yield return new WaitForSeconds(0.8f);
        SetEffectInvisible();
        // With an end action, the popup is destroyed once it returns. Destroy takes effect at the
        // end of the frame, so the hint wiring below still runs.
        if (mEndAct != null)
        {
            mEndAct();
            UnityEngine.Object.Destroy(gameObject);
        }

        if (mHintAct != null)
        {
            // The info button only responds once the animation has finished.
            UIEventListener.Get(InfoBtnObj).onClick = DoHint;
        }
    }


    private void SetEffectInvisible()
    {
        RefineParticle.gameObject.SetActive(false);
        RefineSpParticle.gameObject.SetActive(false);
        EffectObj.SetActive(false);
    }

    private void DoHint(GameObject obj)
    {
        // The popup closes whether or not a hint action was given.
        if (mHintAct != null)
        {
            mHintAct();
        }
        UnityEngine.Object.Destroy(gameObject);
    }

    private void DoExit(GameObject obj)
    {
        App.playSound(AudioBox.instance.Sure01Sound);
        // The confirm sound plays and the popup is destroyed even without an exit action.
        if (mRefineSpExitAct != null)
        {
            mRefineSpExitAct();
        }
        UnityEngine.Object.Destroy(gameObject);
    }
}
