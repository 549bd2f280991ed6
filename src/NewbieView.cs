/*
 * Drives a tutorial overlay under the NGUI "UI Root": one lazily created view shows a dialogue
 * with a character portrait, a looping finger animation, a name-entry panel and a set of mask
 * textures placed around a target. The static helpers route through one shared NewbiePresenter,
 * which holds the chapter and step: they check the UI kind with CheckUIRunNewbie, advance with
 * NextStep and play a step with RunCurrentStep. The Run overloads build each screen by choosing a
 * style, placing the dialogue and mask pieces, and then calling Show(true). A click on the focused
 * clone, the icon target or the view itself hides the overlay, advances the step and fires the
 * stored callback. Create must run once before the static helpers that use the presenter, and
 * OnDestroy clears the shared statics so the next access builds a fresh view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

/// <summary>
/// Scene references are assigned in the NewbieTeachingView prefab. Awake and the style code use
/// them without null checks, except TakeNameComp.
/// </summary>
public class NewbieView : MonoBehaviour, INewbieView
{
    public GameObject TakeNameGroup;
    public GameObject DialogGroup;
    public GameObject FingerGroup;

    public UITexture DialogPic;
    public UILabel DialogLbl;
    public GameObject DialogContinueObj;    // 點擊繼續的箭頭
    public UITexture Mask;
    /// <summary>
    /// Awake captures the collider's original center and size, so ResetMaskCollider can restore
    /// them after SetMaskCollider has changed it.
    /// </summary>
    public BoxCollider MaskCollider;

    /// <summary>
    /// Moved onto the current target by Focus and by the layout tables. UpdateStyle hides it only
    /// for the DialogueWithoutFinger style.
    /// </summary>
    public GameObject TempBtnObj;
    public UILabel TempBtnInfo;
    /// <summary>
    /// Animated by CreateFingerTween, which moves it in a repeating drop of TweenDist units.
    /// </summary>
    public UISprite FingerSp;

    public TakeNameObj TakeNameComp;
    public GameObject QuestStageWheelObj;
    public GameObject BattleSceneMaskObj;

    /// <summary>
    /// SetUIIconMaskTarget, SetFunctionBtnPos and SetBattleTarget move and resize these four
    /// textures for each target. Each matching box below is then resized to its texture.
    /// </summary>
    public UITexture UpSp, DnSp, LeftSp, RightSp;
    public UIWidget ClickTarget;
    /// <summary>
    /// Box centers are set per layout. Box sizes are copied from the textures after every layout
    /// call, and ClickTargetBox is sized only in SetUIIconMaskTarget.
    /// </summary>
    public BoxCollider UpBox, DnBox, LeftBox, RightBox, ClickTargetBox;

    public NewbiePresenter Presenter { get { return newbiePresenter; } }
    /// <summary>
    /// Static so the static helpers can reach it. It is created in Create and cleared in OnDestroy,
    /// so the helpers that use it (other than RunAndCheckNewbie) assume Create has already run.
    /// </summary>
    private static NewbiePresenter newbiePresenter;
    private static NewbieView mInstance;
    /// <summary>
    /// Non-null after the first Create. Later Create calls use this to reparent the view instead of
    /// building a second presenter.
    /// </summary>
    private static GameObject _originGameObject;    // 我自己這個GameObject
    /// <summary>
    /// The clickable copy made by Focus. At most one exists: Focus destroys the previous copy, and
    /// UnFocus destroys the current one.
    /// </summary>
    private GameObject focusCloneObj;
    /// <summary>
    /// Null whenever no finger animation exists, because EndTweenerFinger drops the reference after
    /// completing the tween.
    /// </summary>
    private Tweener _tweenerFinger;
    /// <summary>
    /// In the Focus path this points at the clone; in the CardDetailJobIcon path of Run it points
    /// at the real target.
    /// </summary>
    private UIEventListener _listener;
    /// <summary>
    /// Listens on the view's own GameObject, so clickNext handlers fire on clicks that reach the
    /// view itself. Show(false), UnFocus and UnFocusIcon all clear it.
    /// </summary>
    private UIEventListener _clickListener;
    /// <summary>
    /// Callback run after a focused click has advanced the step. Each Focus call or icon-style Run
    /// replaces it.
    /// </summary>
    private Action _onUnfocused;
    private Vector3 mMaskCenter;
    private Vector3 mMaskSize;
    private GameObject LastFocusObj;

    /// <summary>
    /// Builds the view on first access by cloning the prefab as a child of the object named "UI
    /// Root". Each failure logs and returns null without caching anything, so the next access tries
    /// again from the start.
    /// </summary>
    public static NewbieView Instance
    {
        get
        {
            if (mInstance == null)
            {
                GameObject uiRootObj = GameObject.Find("UI Root");
                if (uiRootObj == null)
                {
                    Util.LogError("UI Root not found.");
                    return null;
                }

                GameObject prefab = Resources.Load("UI/Newbie/NewbieTeachingView") as GameObject;
                if (prefab == null)
                {
                    Util.LogError("could not load NewbieView prefab");
                    return null;
                }

                // NGUITools.AddChild instantiates the prefab under the root, so the view takes the
                // root's layer and scale.
                GameObject go = NGUITools.AddChild(uiRootObj, prefab);
                if (go == null)
                {
                    Util.LogError("could not instantiate NewbieView");
                    return null;
                }

                mInstance = go.GetComponent<NewbieView>();
            }
            return mInstance;
        }
    }

    /// <summary>
    /// The finger starts TweenDist units higher on the y axis and returns to rest in TweenDuration
    /// seconds on each loop.
    /// </summary>
    private float TweenDist = 30f;
    private float TweenDuration = 0.65f;

    #region Init

    /// <summary>
    /// Captures the mask collider's prefab shape before any SetMaskCollider call can change it. It
    /// also registers the name panel callbacks once, and starts with both the wheel and the battle
    /// mask objects hidden.
    /// </summary>
    void Awake()
    {
        // Stored once and reused by every Run with clickNext, and cleared by the hide paths.
        _clickListener = UIEventListener.Get(gameObject);

        mMaskCenter = MaskCollider.center;
        mMaskSize = MaskCollider.size;

        SetTakeNameObj();
        SetQuestStageWheelObj(false);
        SetBattleSceneObj(false);
    }

    /// <summary>
    /// Clears all three statics, so a later Instance access builds a new view. The presenter is not
    /// rebuilt until Create runs again.
    /// </summary>
    void OnDestroy()
    {
        newbiePresenter = null;
        mInstance = null;
        _originGameObject = null;
    }

    /// <summary>
    /// The first call builds the view and a presenter bound to it, and leaves the view under UI
    /// Root, ignoring attachObj. Every later call only moves the existing view under attachObj.
    /// Example: Create(a) followed by Create(b) leaves one view, parented to b.
    /// </summary>
    public static void Create(GameObject attachObj)
    {
        if (_originGameObject)
        {
            _originGameObject.transform.parent = attachObj.transform;
        }
        else
        {
            _originGameObject = Instance.gameObject;
            newbiePresenter = new NewbiePresenter(Instance);
        }
    }

    public static void SetShow(bool flag, bool tween = true)
    {
        Instance.Show(flag, tween);
    }

    public static void SetNewbieChapter(int chapter)
    {
        newbiePresenter.Chapter = chapter;
    }

    /// <summary>
    /// 直接跳下一步
    /// </summary>
    public static void JumpNextStep(NewbieUIKind uikind)
    {
        // Unlike RunNextNewbie, this advances without playing the new step, and then hides the
        // view.
        if (!newbiePresenter.CheckUIRunNewbie(uikind)) return;
        Util.Log("JumpNextStep");
        newbiePresenter.NextStep();
        SetShow(false, true);
    }

    /// <summary>
    /// 善後
    /// </summary>
    public static void RenewChapterStep()
    {
        newbiePresenter.RenewChapterStep();
    }

    #endregion

    #region Function

    /// <summary>
    /// 執行下一步教學並且播放新的一步
    /// </summary>
    public static void RunNextNewbie(NewbieUIKind uikind, NewbieObject obj = null)
    {
        // NextStep comes before RunCurrentStep, so the step that plays is the one after the
        // current step.
        if (!newbiePresenter.CheckUIRunNewbie(uikind)) return;
        newbiePresenter.NextStep();
        newbiePresenter.RunCurrentStep(obj);
    }

    /// <summary>
    /// 執行跟檢查該Step是否可以執行
    /// </summary>
    /// <param name="uikind"></param>
    /// <param name="obj"></param>
    public static void RunAndCheckNewbie(NewbieUIKind uikind, NewbieObject obj = null, bool isInBattle = false, bool skip = false)
    {
        // skip forces Step to -1 before the UI check, so both the check and the run see the
        // overridden step. With no presenter, the call does nothing.
        if (skip && newbiePresenter != null) newbiePresenter.Step = -1;
        if (newbiePresenter == null) return;
        if (!newbiePresenter.CheckUIRunNewbie(uikind)) return;

        // Inside a battle, a presenter still at step 0 is moved to its battle starting step before
        // running, so step 0 itself is not played there.
        if (isInBattle && newbiePresenter.Step == 0) newbiePresenter.SetBattleInitStep();

        newbiePresenter.RunCurrentStep(obj);
    }

    /// <summary>
    /// 執行當下Step
    /// </summary>
    public static void RunCurrentStep(NewbieObject obj = null)
    {
        newbiePresenter.RunCurrentStep(obj);
    }

    /// <summary>
    /// 回城會需要做善後、跳過部分教學
    /// </summary>
    public static bool CheckNewbieTown()
    {
        // Any chapter other than 99 passes at once. For chapter 99, the player's ignoreNewbieSteps
        // list is checked for 14, then 20, then 21. The first value found is written to
        // DataStore.player.newbie and RenewChapterStep runs, so a list holding both 20 and 21 sets
        // 20. The method returns false only for chapter 99 with a non-null list that holds none of
        // the three.
        if (newbiePresenter.Chapter != 99) return true;

        List<int> checkList = DataStore.player.ignoreNewbieSteps;

        if (checkList == null) return true;

        if (checkList.Contains(14))
        {
            DataStore.player.newbie = 14;
            RenewChapterStep();
            return true;
        }

        if (checkList.Contains(20))
        {
            DataStore.player.newbie = 20;
            RenewChapterStep();
            return true;
        }

        if (checkList.Contains(21))
        {
            DataStore.player.newbie = 21;
            RenewChapterStep();
            return true;
        }

        return false;
    }

    /// <summary>
    /// 包覆Presenter給外部使用
    /// </summary>
    /// <param name="msg"></param>
    public void Run(string msg, BattleStepStyle battleStyle, NewbieTeachingDialogue posDialog = NewbieTeachingDialogue.Top, NewbieTeachingHead head = NewbieTeachingHead.Head01)
    {
        // Always uses BattleSceneSpMask, which disables the mask collider and shows the battle
        // mask object. SetBattleTarget must come after UpdateStyle so the texture layout is
        // applied on top of that style, and Show(true) comes last so the view only becomes active
        // once everything is placed.
        UpdateStyle(NewbieTeachingStyle.BattleSceneSpMask);
        UpdateDialoguePos(posDialog);
        SetDialogIcon(head);
        SetBattleTarget(battleStyle);
        SetText(msg);

        Show(true);
    }

    /// <summary>
    /// Click handler for the CardDetailJobIcon path. It hides the view and removes itself from the
    /// real target, so later clicks on that target no longer advance the tutorial. It then clears
    /// the clickNext handler, advances one step and runs the stored callback.
    /// </summary>
    private void UnFocusIcon(GameObject obj)
    {
        Show(false);
        if (_listener != null)
        {
            _listener.onClick -= UnFocusIcon;
        }
        if (_clickListener != null)
        {
            _clickListener.onClick = null;
        }

        // The step advances before the callback, so the callback sees the next step.
        newbiePresenter.NextStep();
        if (_onUnfocused != null)
        {
            _onUnfocused();
        }
    }

    public void Run(string msg, Transform t, NewbieTeachingStyle style, bool clickNext = false
        , Action clickAction = null, Action onUnfocused = null
        , NewbieTeachingDialogue posDialog = NewbieTeachingDialogue.Top, NewbieTeachingHead head = NewbieTeachingHead.Head01
        , NewbieFingerStyle finger = NewbieFingerStyle.Top)
    {
        UpdateStyle(style);
        UpdateDialoguePos(posDialog);
        SetDialogIcon(head);
        SetText(msg);

        // The job-icon style works on the real object rather than a clone: UnFocusIcon is attached
        // to it, and the mask pieces are laid out by SetUIIconMaskTarget.
        if (style == NewbieTeachingStyle.CardDetailJobIcon)
        {
            SetUIIconMaskTarget(style);
            _onUnfocused = onUnfocused;
            _listener = UIEventListener.Get(t.gameObject);
            _listener.onClick += UnFocusIcon;

            // With clickNext, a click on the view itself also ends the step: it hides the view,
            // advances and runs clickAction. Because it assigns rather than adds, it replaces any
            // earlier handler on the view.
            if (clickNext)
            {
                /// 一開始就會指到了，不會再移動
                _clickListener.onClick = delegate(GameObject obj) {
                    Show(false);
                    newbiePresenter.NextStep();

                    if (clickAction != null)
                    {
                        clickAction();
                    }
                };
            }

            // Delegates are immutable, so ClickTarget gets the target's handler list as it stands
            // now, UnFocusIcon included. Later changes to the target's onClick, such as
            // UnFocusIcon removing itself, do not reach this copy.
            UIEventListener.Get(ClickTarget.gameObject).onClick = _listener.onClick;
        }
        else
        {
            // Every other style goes through Focus. Focus returns at once when t is null, as in
            // the dialogue-only overload, which leaves just the dialogue and the optional
            // clickNext handler.
            Focus(t, onUnfocused, finger);

            if (clickNext)
            {
                /// 一開始就會指到了，不會再移動
                _clickListener.onClick = delegate(GameObject obj) {
                    Show(false);
                    newbiePresenter.NextStep();

                    if (clickAction != null)
                    {
                        clickAction();
                    }
                };
            }
        }

        // Show(true) runs last for both paths, so the finger tween starts only after the listeners
        // are attached.
        Show(true);
    }

    public void Run(string msg
        , bool clickNext = false, Action clickAction = null
        , NewbieTeachingHead head = NewbieTeachingHead.Head01, NewbieTeachingDialogue posDialog = NewbieTeachingDialogue.Top)
    {
        // Passes no transform and no unfocus callback. head and posDialog arrive in the reverse
        // order and are passed on in the main overload's order.
        Run(msg, null, NewbieTeachingStyle.DialogueWithoutMask, clickNext, clickAction
            , null, posDialog, head);
    }

    /// <summary>
    /// True only while the presenter's chapter is 3.
    /// </summary>
    public bool IsNewbieBattle()
    {
        if (newbiePresenter.Chapter == 3)
        {
            return true;
        }

        return false;
    }
    #endregion

    #region Style

    /// <summary>
    /// Only the y offset changes: Bottom mirrors Top, and Celing sits 100 units above Top. A value
    /// without a case leaves the dialogue where it was.
    /// </summary>
    private void UpdateDialoguePos(NewbieTeachingDialogue posDialog)
    {
        switch (posDialog)
        {
            case NewbieTeachingDialogue.Top:
                DialogGroup.transform.localPosition = new Vector3(0, 350);
                break;

            case NewbieTeachingDialogue.Center:
                DialogGroup.transform.localPosition = Vector3.zero;
                break;

            case NewbieTeachingDialogue.Bottom:
                DialogGroup.transform.localPosition = new Vector3(0, -350);
                break;

            case NewbieTeachingDialogue.Celing:
                DialogGroup.transform.localPosition = new Vector3(0, 450);
                break;
        }
    }

    private void UpdateStyle(NewbieTeachingStyle style)
    {
        Util.Log("UpdateStyle: " + style);

        // 需要配合的按鈕
        TempBtnObj.SetActive(style != NewbieTeachingStyle.DialogueWithoutFinger);

        // Each case sets every group's visibility, so nothing carries over from the previous
        // style. The dialogue styles keep MaskCollider enabled, while the battle and icon styles
        // disable it and show the battle mask object.
        switch (style)
        {
            case NewbieTeachingStyle.DialogueWithoutMask:
                DialogContinueObj.SetActive(true);
                TakeNameGroup.SetActive(false);
                DialogGroup.SetActive(true);
                FingerGroup.SetActive(false);
                Mask.gameObject.SetActive(false);
                SetBattleSceneObj(false);
                EnableMaskCollider();
                break;

            case NewbieTeachingStyle.Dialogue:
                DialogContinueObj.SetActive(true);
                TakeNameGroup.SetActive(false);
                DialogGroup.SetActive(true);
                FingerGroup.SetActive(false);
                Mask.gameObject.SetActive(true);
                SetBattleSceneObj(false);
                EnableMaskCollider();
                break;

            case NewbieTeachingStyle.TakeName:
                DialogContinueObj.SetActive(false);
                TakeNameGroup.SetActive(true);
                DialogGroup.SetActive(true);
                FingerGroup.SetActive(false);
                Mask.gameObject.SetActive(true);
                SetBattleSceneObj(false);
                EnableMaskCollider();
                break;


            // DialogueWithoutFinger shares this case but hides FingerGroup; the line above the
            // switch has already hidden TempBtnObj for it.
            case NewbieTeachingStyle.DialogueFinger:
            case NewbieTeachingStyle.DialogueWithoutFinger:
                DialogContinueObj.SetActive(false);
                TakeNameGroup.SetActive(false);
                DialogGroup.SetActive(true);
                FingerGroup.SetActive(style == NewbieTeachingStyle.DialogueFinger);
                Mask.gameObject.SetActive(true);
                SetBattleSceneObj(false);
                EnableMaskCollider();
                break;

            case NewbieTeachingStyle.AllClose:
                DialogContinueObj.SetActive(false);
                TakeNameGroup.SetActive(false);
                DialogGroup.SetActive(false);
                FingerGroup.SetActive(false);
                Mask.gameObject.SetActive(false);
                SetBattleSceneObj(false);
                EnableMaskCollider();
                break;

            case NewbieTeachingStyle.BattleSceneSpMask:
                DialogContinueObj.SetActive(false);
                TakeNameGroup.SetActive(false);
                DialogGroup.SetActive(true);
                FingerGroup.SetActive(true);
                Mask.gameObject.SetActive(false);
                SetBattleSceneObj(true);
                DisableMaskCollider();
                break;

            case NewbieTeachingStyle.CardDetailJobIcon:
                DialogContinueObj.SetActive(false);
                TakeNameGroup.SetActive(false);
                DialogGroup.SetActive(true);
                FingerGroup.SetActive(true);
                Mask.gameObject.SetActive(false);
                SetBattleSceneObj(true);
                DisableMaskCollider();
                ClickTarget.gameObject.SetActive(true);
                break;

            // ExploreButtonMask lays out its own mask pieces and returns. It is therefore the only
            // style that skips the last line and keeps ClickTarget active.
            case NewbieTeachingStyle.ExploreButtonMask:
                DialogContinueObj.SetActive(false);
                TakeNameGroup.SetActive(false);
                DialogGroup.SetActive(true);
                FingerGroup.SetActive(true);
                Mask.gameObject.SetActive(false);
                SetBattleSceneObj(true);
                DisableMaskCollider();
                ClickTarget.gameObject.SetActive(true);
                SetUIIconMaskTarget(style);
                return;
        }

        // Reached by every other style, including CardDetailJobIcon after its case and any style
        // that has no case.
        ClickTarget.gameObject.SetActive(false);
    }

    private void SetDialogIcon(NewbieTeachingHead head)
    {
        // An unknown head leaves photo empty, so the early return keeps whatever portrait texture
        // was already shown.
        string photo = string.Empty;

        switch (head)
        {
            case NewbieTeachingHead.Head01:
                photo = "Role_03_v1";
                break;
            case NewbieTeachingHead.Head02:
                photo = "StoryCharacter_07";
                break;
        }

        if (string.IsNullOrEmpty(photo))
        {
            return;
        }

        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, photo, DialogPic);
    }

    /// <summary>
    /// Holds fixed layouts for the two icon styles; any other style leaves the pieces where they
    /// are. The box sizes are copied from the textures afterwards, so each collider matches its
    /// texture's current size.
    /// </summary>
    private void SetUIIconMaskTarget(NewbieTeachingStyle style)
    {
        switch (style)
        {
            case NewbieTeachingStyle.CardDetailJobIcon:
                UpSp.gameObject.transform.localPosition = new Vector3(-371, 651f, 0);
                UpSp.SetDimensions(734, 295);
                DnSp.gameObject.transform.localPosition = new Vector3(-4, -639, 0);
                DnSp.SetDimensions(755, 940);
                LeftSp.gameObject.transform.localPosition = new Vector3(-363.0f, 345.7f, 0);
                LeftSp.SetDimensions(600, 45);
                RightSp.gameObject.transform.localPosition = new Vector3(360.0f, 345.7f, 0);
                RightSp.SetDimensions(25, 45);

                TempBtnObj.gameObject.transform.localPosition = new Vector3(300.0f, 300.0f, 0.0f);
                ClickTarget.SetDimensions(150, 60);
                ClickTarget.gameObject.transform.localPosition = new Vector3(280.0f, 330.0f, 0.0f);

                UpBox.center = new Vector3(367.0f, -300.0f, 0);
                DnBox.center = new Vector3(0.0f, 260.0f, 0);
                LeftBox.center = new Vector3(125.5f, -85.0f, 0);
                RightBox.center = new Vector3(-120.5f, -85.0f, 0);
                break;
            case NewbieTeachingStyle.ExploreButtonMask:
                UpSp.gameObject.transform.localPosition = new Vector3(-371, 651f, 0);
                UpSp.SetDimensions(731, 826);
                DnSp.gameObject.transform.localPosition = new Vector3(-4, -639, 0);
                DnSp.SetDimensions(730, 360);
                LeftSp.gameObject.transform.localPosition = new Vector3(-363.0f, -175f, 0);
                LeftSp.SetDimensions(310, 104);
                RightSp.gameObject.transform.localPosition = new Vector3(360.0f, -175f, 0);
                RightSp.SetDimensions(295, 104);

                TempBtnObj.gameObject.transform.localPosition = new Vector3(300.0f, 300.0f, 0.0f);
                ClickTarget.SetDimensions(150, 60);
                ClickTarget.gameObject.transform.localPosition = new Vector3(280.0f, 330.0f, 0.0f);

                UpBox.center = new Vector3(367.0f, -410.0f, 0);
                DnBox.center = new Vector3(0.0f, 180.0f, 0);
                LeftBox.center = new Vector3(53f, -50.0f, 0);
                RightBox.center = new Vector3(-145f, -50.0f, 0);
                break;
        }

        UpBox.size = new Vector3(UpSp.width, UpSp.height, 0);
        DnBox.size = new Vector3(DnSp.width, DnSp.height, 0);
        LeftBox.size = new Vector3(LeftSp.width, LeftSp.height, 0);
        RightBox.size = new Vector3(RightSp.width, RightSp.height, 0);
        // ClickTargetBox follows the 150 by 60 size given to ClickTarget above.
        ClickTargetBox.size = new Vector3(ClickTarget.width, ClickTarget.height, 0);
    }

    /// <summary>
    /// Lays out one slot in a row by index. Each slot is 140 units wide, so the left piece grows
    /// and the right piece shrinks by 140 per slot, and their widths always sum to 597. Example for
    /// posIdx 2: left width 19 + 280 = 299, right width 578 - 280 = 298, and TempBtnObj x = -260 +
    /// 280 = 20.
    /// </summary>
    private void SetFunctionBtnPos(byte posIdx)
    {
        UpSp.gameObject.transform.localPosition = new Vector3(-371, 649, 0);
        UpSp.SetDimensions(738, 1132);
        DnSp.gameObject.transform.localPosition = new Vector3(0, -642, 0);
        DnSp.SetDimensions(731, 25);
        UpBox.center = new Vector3(367.0f, -566.0f, 0);
        DnBox.center = new Vector3(0.0f, 12.5f, 0);

        LeftSp.gameObject.transform.localPosition = new Vector3(-366.0f, -483, 0);
        RightSp.gameObject.transform.localPosition = new Vector3(366.0f, -483, 0);
        LeftSp.SetDimensions(19 + 140 * posIdx, 134);
        RightSp.SetDimensions(578 - 140 * posIdx, 134);
        TempBtnObj.gameObject.transform.localPosition = new Vector3(-260 + 140 * posIdx, -538.7f, 0); ;
        // The box centers move 70 units per slot, half the width step. The left center always
        // equals half the left width: for posIdx 2, 9.5 + 140 = 149.5, which is half of 299.
        LeftBox.center = new Vector3(9.5f + 70 * posIdx, -67, 0);
        RightBox.center = new Vector3(-288.5f + 70 * posIdx, -67, 0);
    }

    /// <summary>
    /// Picks a fixed layout for each battle target; the five FunctionBtn values map to slots 0 to 4
    /// of SetFunctionBtnPos. A style without a case keeps the previous layout, but the box sizes
    /// below are still refreshed from the textures.
    /// </summary>
    private void SetBattleTarget(BattleStepStyle style)
    {
        switch (style)
        {
            case BattleStepStyle.SceneRole:
                UpSp.gameObject.transform.localPosition = new Vector3(-371, 649, 0);
                UpSp.SetDimensions(734, 396);
                DnSp.gameObject.transform.localPosition = new Vector3(-4, -643, 0);
                DnSp.SetDimensions(755, 698);
                LeftSp.gameObject.transform.localPosition = new Vector3(-366.0f, 253, 0);
                LeftSp.SetDimensions(350, 198);
                RightSp.gameObject.transform.localPosition = new Vector3(360.7f, 253, 0);
                RightSp.SetDimensions(208, 198);
                TempBtnObj.gameObject.transform.localPosition = new Vector3(87.3f, 145.33f, 0.0f);
                UpBox.center = new Vector3(367.0f, -198.0f, 0);
                DnBox.center = new Vector3(0.0f, 349.0f, 0);
                LeftBox.center = new Vector3(175.0f, -99.0f, 0);
                RightBox.center = new Vector3(-104.0f, -99.0f, 0);
                break;

            case BattleStepStyle.FirstSubIcon:
                UpSp.gameObject.transform.localPosition = new Vector3(-371, 649, 0);
                UpSp.SetDimensions(738, 1137);
                DnSp.gameObject.transform.localPosition = new Vector3(-4, -643, 0);
                DnSp.SetDimensions(755, 29);
                LeftSp.gameObject.transform.localPosition = new Vector3(-366.0f, -488, 0);
                LeftSp.SetDimensions(53, 126);
                RightSp.gameObject.transform.localPosition = new Vector3(366.0f, -488, 0);
                RightSp.SetDimensions(570, 126);
                TempBtnObj.gameObject.transform.localPosition = new Vector3(-241.1f, -538.7f, 0);
                UpBox.center = new Vector3(369.0f, -568.5f, 0);
                DnBox.center = new Vector3(0.0f, 14.5f, 0);
                LeftBox.center = new Vector3(26.5f, -63f, 0);
                RightBox.center = new Vector3(-220.0f, -63f, 0);
                break;

            case BattleStepStyle.SecondSubIcon:
                UpSp.gameObject.transform.localPosition = new Vector3(-371, 649, 0);
                UpSp.SetDimensions(738, 1137);
                DnSp.gameObject.transform.localPosition = new Vector3(-4, -643, 0);
                DnSp.SetDimensions(755, 29);
                LeftSp.gameObject.transform.localPosition = new Vector3(-366.0f, -488, 0);
                LeftSp.SetDimensions(173, 126);
                RightSp.gameObject.transform.localPosition = new Vector3(366.0f, -488, 0);
                RightSp.SetDimensions(454, 126);
                TempBtnObj.gameObject.transform.localPosition = new Vector3(-122.1f, -538.7f, 0);
                UpBox.center = new Vector3(369.0f, -568.5f, 0);
                DnBox.center = new Vector3(0.0f, 14.5f, 0);
                LeftBox.center = new Vector3(75.0f, -63f, 0);
                RightBox.center = new Vector3(-220.0f, -63f, 0);
                break;

            case BattleStepStyle.ThirdSubIcon:
                UpSp.gameObject.transform.localPosition = new Vector3(-371, 649, 0);
                UpSp.SetDimensions(738, 1132);
                DnSp.gameObject.transform.localPosition = new Vector3(-4, -641, 0);
                DnSp.SetDimensions(755, 37);
                LeftSp.gameObject.transform.localPosition = new Vector3(-366.0f, -483, 0);
                LeftSp.SetDimensions(291, 121);
                RightSp.gameObject.transform.localPosition = new Vector3(366.0f, -483, 0);
                RightSp.SetDimensions(330, 121);
                TempBtnObj.gameObject.transform.localPosition = new Vector3(3.22f, -538.7f, 0.0f);
                UpBox.center = new Vector3(367.0f, -566.0f, 0);
                DnBox.center = new Vector3(0.0f, 18.5f, 0);
                LeftBox.center = new Vector3(145.5f, -60.5f, 0);
                RightBox.center = new Vector3(-163.5f, -60.5f, 0);
                break;

            case BattleStepStyle.ForthSubIcon:
                UpSp.gameObject.transform.localPosition = new Vector3(-371, 649, 0);
                UpSp.SetDimensions(738, 1137);
                DnSp.gameObject.transform.localPosition = new Vector3(-4, -643, 0);
                DnSp.SetDimensions(755, 29);
                LeftSp.gameObject.transform.localPosition = new Vector3(-366.0f, -488, 0);
                LeftSp.SetDimensions(418, 126);
                RightSp.gameObject.transform.localPosition = new Vector3(366.0f, -488, 0);
                RightSp.SetDimensions(209, 126);
                TempBtnObj.gameObject.transform.localPosition = new Vector3(108.66f, -538.7f, 0.0f);
                UpBox.center = new Vector3(367.0f, -568.5f, 0);
                DnBox.center = new Vector3(0.0f, 14.5f, 0);
                LeftBox.center = new Vector3(209.0f, -63f, 0);
                RightBox.center = new Vector3(-104.5f, -63f, 0);
                break;

            case BattleStepStyle.FifthSubIcon:
                UpSp.gameObject.transform.localPosition = new Vector3(-371, 649, 0);
                UpSp.SetDimensions(738, 1132);
                DnSp.gameObject.transform.localPosition = new Vector3(-4, -641, 0);
                DnSp.SetDimensions(755, 37);
                LeftSp.gameObject.transform.localPosition = new Vector3(-366.0f, -483, 0);
                LeftSp.SetDimensions(529, 121);
                RightSp.gameObject.transform.localPosition = new Vector3(366.0f, -483, 0);
                RightSp.SetDimensions(88, 121);
                TempBtnObj.gameObject.transform.localPosition = new Vector3(240f, -538.7f, 0.0f);
                UpBox.center = new Vector3(367.0f, -566.0f, 0);
                DnBox.center = new Vector3(0.0f, 18.5f, 0);
                LeftBox.center = new Vector3(264.5f, -60.5f, 0);
                RightBox.center = new Vector3(-42.5f, -60.5f, 0);
                break;

            case BattleStepStyle.FunctionBtn1:
                SetFunctionBtnPos(0);
                break;

            case BattleStepStyle.FunctionBtn2:
                SetFunctionBtnPos(1);
                break;

            case BattleStepStyle.FunctionBtn3:
                SetFunctionBtnPos(2);
                break;

            case BattleStepStyle.FunctionBtn4:
                SetFunctionBtnPos(3);
                break;

            case BattleStepStyle.FunctionBtn5:
                SetFunctionBtnPos(4);
                break;

            case BattleStepStyle.MercenaryRole:
                UpSp.gameObject.transform.localPosition = new Vector3(-371, 649, 0);
                UpSp.SetDimensions(738, 259);
                DnSp.gameObject.transform.localPosition = new Vector3(0f, -640, 0);
                DnSp.SetDimensions(731, 925);
                LeftSp.gameObject.transform.localPosition = new Vector3(-366.0f, 390, 0);
                LeftSp.SetDimensions(20, 105);
                RightSp.gameObject.transform.localPosition = new Vector3(366.0f, 390, 0);
                RightSp.SetDimensions(609, 105);
                TempBtnObj.gameObject.transform.localPosition = new Vector3(-279.5f, 335.08f, 0);
                UpBox.center = new Vector3(367.0f, -129.5f, 0.0f);
                DnBox.center = new Vector3(0.0f, 462.5f, 0);
                LeftBox.center = new Vector3(10.0f, -52.5f, 0);
                RightBox.center = new Vector3(-303.0f, -52.5f, 0);
                break;

            case BattleStepStyle.MercenarySkill:
                UpSp.gameObject.transform.localPosition = new Vector3(-371, 649, 0);
                UpSp.SetDimensions(738, 1142);
                DnSp.gameObject.transform.localPosition = new Vector3(-4, -642, 0);
                DnSp.SetDimensions(755, 46);
                LeftSp.gameObject.transform.localPosition = new Vector3(-366.0f, -493, 0);
                LeftSp.SetDimensions(457, 103);
                RightSp.gameObject.transform.localPosition = new Vector3(366.0f, -493, 0);
                RightSp.SetDimensions(170, 103);
                TempBtnObj.gameObject.transform.localPosition = new Vector3(157.84f, -538.7f, 0);
                UpBox.center = new Vector3(367.0f, -566.0f, 0.0f);
                DnBox.center = new Vector3(0.0f, 12.5f, 0);
                LeftBox.center = new Vector3(225.3f, -52.81f, 0);
                RightBox.center = new Vector3(-82.0f, -50.3f, 0);
                break;

            case BattleStepStyle.MercenaryOk:
                UpSp.gameObject.transform.localPosition = new Vector3(-371, 649, 0);
                UpSp.SetDimensions(738, 1146);
                DnSp.gameObject.transform.localPosition = new Vector3(-4, -639, 0);
                DnSp.SetDimensions(755, 52);
                LeftSp.gameObject.transform.localPosition = new Vector3(-366.0f, -497, 0);
                LeftSp.SetDimensions(412, 90);
                RightSp.gameObject.transform.localPosition = new Vector3(366.0f, -497, 0);
                RightSp.SetDimensions(63, 90);
                TempBtnObj.gameObject.transform.localPosition = new Vector3(173.89f, -538.7f, 0);
                UpBox.center = new Vector3(367.0f, -566.0f, 0.0f);
                DnBox.center = new Vector3(0.0f, 26.0f, 0);
                LeftBox.center = new Vector3(206f, -45.0f, 0);
                RightBox.center = new Vector3(-30f, -45.0f, 0);
                break;

            case BattleStepStyle.HPItem:
                UpSp.gameObject.transform.localPosition = new Vector3(-371, 649, 0);
                UpSp.SetDimensions(738, 1144);
                DnSp.gameObject.transform.localPosition = new Vector3(-4, -643, 0);
                DnSp.SetDimensions(755, 43);
                LeftSp.gameObject.transform.localPosition = new Vector3(-366.0f, -495, 0);
                LeftSp.SetDimensions(49, 105);
                RightSp.gameObject.transform.localPosition = new Vector3(366.0f, -495, 0);
                RightSp.SetDimensions(579, 105);
                TempBtnObj.gameObject.transform.localPosition = new Vector3(-251.64f, -538.7f, 0);
                UpBox.center = new Vector3(367.0f, -572.0f, 0.0f);
                DnBox.center = new Vector3(0.0f, 21.5f, 0);
                LeftBox.center = new Vector3(24.5f, -52.5f, 0);
                RightBox.center = new Vector3(-288.0f, -52.5f, 0);
                break;

            case BattleStepStyle.FirstSkill:
                UpSp.gameObject.transform.localPosition = new Vector3(-371, 649, 0);
                UpSp.SetDimensions(738, 1136);
                DnSp.gameObject.transform.localPosition = new Vector3(-4, -643, 0);
                DnSp.SetDimensions(755, 51);
                LeftSp.gameObject.transform.localPosition = new Vector3(-366.0f, -487, 0);
                LeftSp.SetDimensions(63, 105);
                RightSp.gameObject.transform.localPosition = new Vector3(366.0f, -487, 0);
                RightSp.SetDimensions(559, 105);
                TempBtnObj.gameObject.transform.localPosition = new Vector3(-236.22f, -538.7f, 0);
                UpBox.center = new Vector3(367.0f, -568.0f, 0.0f);
                DnBox.center = new Vector3(0.0f, 25.5f, 0);
                LeftBox.center = new Vector3(31.5f, -52.5f, 0);
                RightBox.center = new Vector3(-279.5f, -52.5f, 0);
                break;

            case BattleStepStyle.ForthSkill:
                UpSp.gameObject.transform.localPosition = new Vector3(-371, 649, 0);
                UpSp.SetDimensions(738, 1136);
                DnSp.gameObject.transform.localPosition = new Vector3(-4, -643, 0);
                DnSp.SetDimensions(755, 51);
                LeftSp.gameObject.transform.localPosition = new Vector3(-366.0f, -487, 0);
                LeftSp.SetDimensions(453, 105);
                RightSp.gameObject.transform.localPosition = new Vector3(366.0f, -487, 0);
                RightSp.SetDimensions(169, 105);
                TempBtnObj.gameObject.transform.localPosition = new Vector3(141.0f, -538.7f, 0);
                UpBox.center = new Vector3(367.0f, -568.0f, 0.0f);
                DnBox.center = new Vector3(0.0f, 25.5f, 0);
                LeftBox.center = new Vector3(226.5f, -52.5f, 0);
                RightBox.center = new Vector3(-84.5f, -52.5f, 0);
                break;
        }
        UpBox.size = new Vector3(UpSp.width, UpSp.height, 0);
        DnBox.size = new Vector3(DnSp.width, DnSp.height, 0);
        LeftBox.size = new Vector3(LeftSp.width, LeftSp.height, 0);
        RightBox.size = new Vector3(RightSp.width, RightSp.height, 0);
    }

    private void SetText(string text)
    {
        DialogLbl.text = text;
    }
    #endregion

    #region TakeName

    /// <summary>
    /// Wires the name panel's callbacks. It is called once, from Awake; because it uses +=, a
    /// second call would stack duplicate handlers. It returns early when the prefab has no
    /// TakeNameComp.
    /// </summary>
    private void SetTakeNameObj()
    {
        if (TakeNameComp == null)
        {
            return;
        }

        TakeNameComp.TakeNameInput.defaultText = GlobalString.Text_TakeNameDefaultText;

        // 註冊按紐
        TakeNameComp.LeftAct += () =>
        {
            TakeNameComp.TakeNameInput.value = DataStore.GetRandomSuchName();
        };

        TakeNameComp.RightAct += () =>
        {
            TakeNameComp.TakeNameInput.value = DataStore.GetRandomCommonName();
        };

        // Trims ASCII spaces and the full-width ideographic space from both ends on every change,
        // so a name made only of spaces becomes empty and is caught by the empty check in OkAct.
        char[] charTrim = new char[2] { ' ', '　' };
        TakeNameComp.OnChangeAct += () =>
        {
            TakeNameComp.TakeNameInput.value = TakeNameComp.TakeNameInput.value.Trim(charTrim);
        };

        // An empty or forbidden name shows a central message and nothing else happens. Only a name
        // that passes both checks reaches SendNameToServer.
        TakeNameComp.OkAct += () =>
        {
            // 檢查禁止詞
            string name = TakeNameComp.TakeNameInput.value;

            if (string.IsNullOrEmpty(name))
            {
                CentralMsg.ShowMsg(GlobalString.Text_TakeNameEmpty, null);
                return;
            }

            if (DataStore.IsForbiddenText(name))
            {
                CentralMsg.ShowMsg(GlobalString.Text_ForbiddenText, null);
                return;
            }

            newbiePresenter.SendNameToServer(name);
        };
    }
    #endregion

    #region Focus

    public void SetQuestStageWheelObj(bool isActive)
    {
        QuestStageWheelObj.SetActive(isActive);
    }

    public void SetBattleSceneObj(bool isActive)
    {
        BattleSceneMaskObj.SetActive(isActive);
    }

    public void ShowMask()
    {
        Mask.gameObject.SetActive(true);
    }

    /// <summary>
    /// Changes the shared MaskCollider shape. ResetMaskCollider restores the shape that Awake
    /// saved.
    /// </summary>
    public void SetMaskCollider(Vector3 newSize, Vector3 newCenter)
    {
        MaskCollider.size = newSize;
        MaskCollider.center = newCenter;
    }

    public void ResetMaskCollider()
    {
        MaskCollider.size = mMaskSize;
        MaskCollider.center = mMaskCenter;
    }

    /// <summary>
    /// UpdateStyle sets this for every style that has a case, so a manual change lasts only until
    /// the next Run.
    /// </summary>
    public void EnableMaskCollider()
    {
        MaskCollider.enabled = true;
    }

    public void DisableMaskCollider()
    {
        MaskCollider.enabled = false;
    }

    /// <summary>
    /// 聚焦在Icon上，以及自動消失(除了按鈕)
    /// </summary>
    /// <param name="focusObj"></param>
    private void Focus(Transform focusObj, Action onUnfocused = null, NewbieFingerStyle finger = NewbieFingerStyle.Top)
    {
        // A null target returns before any state changes, so the previous clone and callback stay
        // in place.
        if (!focusObj)
        {
            return;
        }

        // Focusing the same object twice in a row is ignored, so no second clone is made;
        // LastFocusObj is cleared in UnFocus, so a later step may target the same object again.
        if (LastFocusObj == focusObj.gameObject)
        {
            return;
        }

        LastFocusObj = focusObj.gameObject;

        // Only one clone exists at a time: the previous one is destroyed before a new one is made.
        if (focusCloneObj)
        {
            Destroy(focusCloneObj);
            focusCloneObj = null;
        }

        // 創造讓人點的東西
        GameObject dummyFocus = NGUITools.AddChild(focusObj.parent.gameObject,
            focusObj.gameObject);
        // The clone is created under the target's own parent and given the target's local
        // position, so it sits at the same world spot. Reparenting to FingerGroup keeps that world
        // position, which places the clone over the original but inside the overlay.
        dummyFocus.transform.localPosition = focusObj.localPosition;
        dummyFocus.transform.parent = FingerGroup.transform;
        dummyFocus.SetActive(true);
        // Copies the original's current click handlers onto the clone, so clicking the clone acts
        // like clicking the original. Handlers added to the original later are not copied.
        UIEventListener.Get(dummyFocus).onClick += UIEventListener.Get(focusObj.gameObject).onClick;

        focusCloneObj = dummyFocus;

        UIWidget uiWidget = dummyFocus.GetComponent<UIWidget>();

        // TopLeft shifts the finger left by a quarter of the widget width using integer division;
        // for example, width 150 gives 37. A finger style without a case leaves TempBtnObj where
        // it was.
        switch (finger)
        {
            case NewbieFingerStyle.Top:
                TempBtnObj.transform.localPosition = dummyFocus.transform.localPosition;
                break;

            case NewbieFingerStyle.TopLeft:
                if (uiWidget)
                {
                    TempBtnObj.transform.localPosition = new Vector3(dummyFocus.transform.localPosition.x - uiWidget.width / 4, dummyFocus.transform.localPosition.y, dummyFocus.transform.localPosition.z);
                }
                else
                {
                    TempBtnObj.transform.localPosition = dummyFocus.transform.localPosition;
                }
                break;
        }

        // resize widget target
        if(uiWidget)
        {
            // After the reparent, the widget is told its parent changed so NGUI refreshes which
            // panel draws it.
            uiWidget.ParentHasChanged();
        }

        // disable 拉卡牌的行為
        UIDragScrollView comp = dummyFocus.GetComponent<UIDragScrollView>();
        // Dragging and long-press are turned off on the clone, so touching it only counts as a
        // click.
        if (comp)
        {
            comp.enabled = false;
        }

        // disable 長按功能
        LongPress longComp = dummyFocus.GetComponent<LongPress>();
        if (longComp)
        {
            longComp.enabled = false;
        }


        // The copied original handlers were added first, so on a click they run before this one.
        // This handler then clears the clone's whole list, so a second click does nothing, and
        // hands off to UnFocus.
        _onUnfocused = onUnfocused;
        _listener = UIEventListener.Get(dummyFocus);
        _listener.onClick += delegate(GameObject obj) {
            _listener.onClick = null;
            UnFocus(obj);
        };
    }

    /// <summary>
    /// 拿掉聚焦的物件
    /// </summary>
    /// <param name="obj"></param>
    private void UnFocus(GameObject obj)
    {
        // Hides first, which also stops the finger tween, and then drops both click handlers so no
        // further click can advance the tutorial a second time.
        Show(false);

        if (_listener != null)
        {
            _listener.onClick = null;
        }
        if (_clickListener != null)
        {
            _clickListener.onClick = null;
        }

        LastFocusObj = null;

        // 執行下一步
        newbiePresenter.NextStep();

        // 如果回去的時候遺失物件，則立刻執行
        if (!focusCloneObj)
        {
            if (_onUnfocused != null)
            {
                _onUnfocused();
            }
            return;
        }

        // 拉動功能開啟
        UIDragScrollView comp = focusCloneObj.GetComponent<UIDragScrollView>();
        if (comp)
        {
            comp.enabled = true;
        }
        // 長按功能開啟
        LongPress longComp = focusCloneObj.GetComponent<LongPress>();
        if (longComp)
        {
            longComp.enabled = true;
        }

        // The callback runs after the clone is destroyed and the step has advanced, so it sees the
        // next step.
        Destroy(focusCloneObj);
        focusCloneObj = null;

        if (_onUnfocused != null)
        {
            _onUnfocused();
        }
    }

    #endregion

    #region Transform

    /// <summary>
    /// Hiding always clears the clickNext handler and stops the finger. Showing starts or resumes
    /// the finger only when tween is true, and stops it otherwise. The whole view's active state is
    /// set last.
    /// </summary>
    public void Show(bool flag, bool tween = true)
    {
        if (!flag)
        {
            if (_listener != null)
            {
                _listener.onClick -= UnFocus;
            }
            if (_clickListener != null)
            {
                _clickListener.onClick = null;
            }

            EndTweenerFinger();
        }
        else
        {
            if (tween)
            {
                CreateFingerTween();
            }
            else
            {
                EndTweenerFinger();
            }
        }

        this.gameObject.SetActive(flag);
    }

    private void CreateFingerTween()
    {
        // EndTweenerFinger nulls the reference, so this resume branch runs only when Show(true) is
        // called again while a tween is still held.
        if (_tweenerFinger != null)
        {
            _tweenerFinger.Play();
        }
        else
        {
            // A From tween with a relative PlugVector3 starts the finger 30 units up on y and
            // eases it back to its rest position over 0.65 seconds. Loops(-1) repeats it without
            // end, and it updates in LateUpdate.
            _tweenerFinger = HOTween.From(FingerSp.gameObject.transform, TweenDuration,
                new TweenParms()
                    .Prop("localPosition", new PlugVector3(new Vector3(0f, TweenDist, 0f), true))
                    .Ease(EaseType.EaseInBack)
                    .UpdateType(UpdateType.LateUpdate)
                    .Loops(-1));
            _tweenerFinger.Play();
        }
    }

    private void EndTweenerFinger()
    {
        if (_tweenerFinger == null)
        {
            return;
        }

        // The loop count is cleared before Complete so the endless loop no longer applies.
        // Complete then sends the finger to its end state, its rest position, before the reference
        // is dropped.
        _tweenerFinger.loops = 0;
        _tweenerFinger.Complete();
        _tweenerFinger = null;
    }
    #endregion

    /// <summary>
    /// Reads the shared presenter's step, so it needs Create to have run first.
    /// </summary>
    public int CurrentStep()
    {
        return newbiePresenter.Step;
    }
}
