/*
 * Drives the battle scene's on-screen controls: the command buttons, the party HP/MP panels, the
 * enemy status markers, the AP gauge, the reward counters, the message label and the reward
 * sequence after a win. Button, list and role-click callbacks fill in
 * myBattleController.m_currentCmdData (command, action id, target type, target position) step by
 * step. UserSelActionCompleted then hands that command over by switching the battle controller to
 * BS_ROLE_ACTION. Target choice is tracked in _CurrentSelRoleState, set through SetSelRoleState,
 * which fills characterUI with eligible roles; the character list's select and cancel events read
 * that state back. Awake caches button components before Start wires the handlers, and OnDestroy
 * detaches the handlers added to RoleController, itemUI, skillUI, PlayDataMgr and the mercenary
 * widgets.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using BattlePlayCommonDefine;
using Holoville.HOTween;

// Battle UI Controller Class, bind to the BattleScene's atcUI Controller.
public class BattleUIController : MonoBehaviour {
    /// <summary>
    /// Owner of the battle state. This UI writes into its m_currentCmdData and reads its
    /// playerRoleDatas, enemyRoleDatas and enemyHasBossSkill arrays, which are indexed by the same
    /// slot numbers as this class's own arrays.
    /// </summary>
    public BattleController myBattleController;

    // The UI objects.
    public SimpleCountingNumber gotMoneyLabel;
    public SimpleCountingNumber gotExpLabel;
    public SimpleCountingNumber gotPartnerNumLabel;

    // menu button
    public GameObject menuButton;

    // The Info Message Label.
    public UILabel msgLabel;

    // The target character UI.
    public CharacterUIController characterUI;

    /// <summary>
    /// The mercenary's portrait and the button behind it. Once a mercenary skill has been
    /// committed, UserSelActionCompleted disables the button, and EnableBattleCommand stops
    /// re-enabling it for the rest of the battle.
    /// </summary>
    public CharacterItemObjController mercenaryCharacterItem;
    public UIButton mercenaryCharacterBtn;

    // The Item UI.
    public ItemUIController itemUI;

    // The skill UI.
    public SkillUIController skillUI;
    public SkillUIController mercenarySkillUI;

    // The command root.
    public GameObject battleRoot;

    // The action buttons.
    public GameObject attackButton;
    public GameObject skillButton;
    public GameObject defenceButton;
    public GameObject itemButton;
    public GameObject AIButton;

    // The label of action buttons.
    public UILabel atkBtnLabel;
    public UILabel skillBtnLabel;
    public UILabel defenceBtnLabel;
    public UILabel itemBtnLabel;
    public UILabel AIBtnLabel;

    // All screen will invoke all events
    public BoxCollider allScreenCollider;

    /// <summary>
    /// Filled from the button GameObjects in Awake. EnableBattleCommand null-checks them, but
    /// EnableAIBtn uses m_AIBtn directly, so AIButton must carry a UIButton component.
    /// </summary>
    UIButton m_AttackBtn;
    UIButton m_SkillBtn;
    UIButton m_defenceBtn;
    UIButton m_ItemBtn;
    UIButton m_AIBtn;

    // AC, DF, SP, HP
    public GameObject[] RoleBase;
    /// <summary>
    /// These arrays run parallel to RoleBase and are indexed by a player role's m_RolePos, so each
    /// one needs an entry for every player slot that is used.
    /// </summary>
    public UITexture[] RoleImgs;
    public UISprite[] RoleFrame;
    public UILabel[] HPLabels;
    public UISlider[] HPProcessBars;
    public UISprite[] HPForegrounds;
    public UILabel[] MPLabels;
    public UISlider[] MPProcessBars;

    public GameObject APBase;
    public UISprite APBar;

    /// <summary>
    /// One status marker per enemy slot, indexed by the enemy's m_RolePos, so six slots at most. An
    /// entry stays null until SetEnemyRoleData creates it, which is why every accessor checks for
    /// null first.
    /// </summary>
    private EnemyStatusObj[] enemyStatusObjs = new EnemyStatusObj[6];

    public GameObject[] playerTombStones;

    public GameObject messageDialog;
    public GameObject msgOKBtn;
    public GameObject msgCancelBtn;

    public UISprite roleOutline;
    public GameObject arrowToRole;


    public GetPartnerController getPartnerController;
    /// <summary>
    /// Advances the win sequence automatically when no tap does it first. It is turned off in Start
    /// and only enabled by WinRankingBegin.
    /// </summary>
    public SimpleTimer rewardProcessTimer;

    #region SoundIssue
    public AudioClip BtnClip;
    public AudioClip JumpRewardClip;
    public AudioClip WinClip;
    public AudioClip BossWinClip;

    public AudioClip MsgOKClip;
    public AudioClip MsgCancelClip;
    #endregion

    // Ranking step: first begin effect and show win board, second show all get partner, final finish.
    enum eRankingSteps
    {
        /// <summary>
        /// DoNextRankingStep advances by adding one to the current value, so the order of these
        /// members is the order of the sequence. RS_MAX marks a sequence that has not started.
        /// </summary>
        RS_BEGIN,
        RS_SHOW_WIN,
        RS_GET_PARTNER,
        RS_FINISH,
        RS_MAX
    };

    public UIButton playSpeedBtn;
    public UILabel playSpeedLabel;

    /// <summary>
    /// ST_MAX means no target list is open. The characterUI select and cancel handlers switch on
    /// this value to decide what the chosen role is for.
    /// </summary>
    private eSelRoleStates _CurrentSelRoleState = eSelRoleStates.ST_MAX;
    enum eSelRoleStates
    {
        ST_SEL_SKILL_EFFECTED_ROLE,
        ST_SEL_ITEM_EFFECTED_ROLE,
        ST_SEL_ATTACK_TARGET_ROLE,
        ST_MAX
    };

    // Current playing ranking step.
    eRankingSteps m_CurrentRankingStep = eRankingSteps.RS_MAX;

    /// <summary>
    /// Kept so HideCurrentRoleOutline can kill the endless color loop started by
    /// ShowCurrentRoleOutline.
    /// </summary>
    Tweener m_currentPlayerRoleBaseSpriteTweener;

    // Use this for initialization
    void Start () {
        m_CurrentRankingStep = eRankingSteps.RS_MAX;

        ClearCurrentMessage();

        // The menu button is wired only when DataStore.player.newbie equals 99. In every other
        // case its parent object is hidden.
        if (DataStore.player.newbie == 99)
        {
            UIEventListener.Get(menuButton).onClick = OnMenuButtonClick;
        }
        else
        {
            menuButton.transform.parent.gameObject.SetActive(false);
        }

        UIEventListener.Get(attackButton).onClick = OnAttackButtonClick;
        UIEventListener.Get(skillButton).onClick = OnSkillButtonClick;
        UIEventListener.Get(defenceButton).onClick = OnDefenceButtonClick;
        UIEventListener.Get(itemButton).onClick = OnItemButtonClick;
        UIEventListener.Get(AIButton).onClick = OnAIButtonClick;

        characterUI.OnCancelSelCharacter += OnCharacterCancelBtnClick;
        characterUI.OnSelCharacter += OnCharacterSelBtnClick;

        skillUI.OnSkillCanceled += OnSkillCancelBtnClick;
        skillUI.OnSkillSelected += OnSkillSelBtnClick;

        UIEventListener.Get(msgOKBtn).onClick = OnClickOKUseSkillToAll;
        UIEventListener.Get(msgCancelBtn).onClick = OnClickCancelUseSkillToAll;
        // A tap anywhere on the full-screen collider advances the win sequence. The collider stays
        // disabled until WinRankingBegin, so taps during the fight do nothing.
        UIEventListener.Get(allScreenCollider.gameObject).onClick = OnNextRankingStep;
        allScreenCollider.enabled = false;

        itemUI.OnItemClicked += OnItemSelBtnClick;
        itemUI.OnCancelClicked += OnItemCancelBtnClick;
        itemUI.EnableFlash(false);

        PlayDataMgr.Instance.OnAPChanged += OnAPChanged;

        mercenaryCharacterItem.OnRoleSelected += OnMercenaryCharacterItemClicked;
        mercenarySkillUI.OnSkillSelected += OnMercenarySkillItemClicked;
        mercenarySkillUI.OnSkillCanceled += OnMercenarySkillCancelBtnClick;

        AIBtnLabel.text = GlobalString.Text_AutoPlay;

        rewardProcessTimer.EnableTimer(false);

        ResetPlaySpeedLabel();
    }

    public void ResetPlaySpeedLabel()
    {
        if (playSpeedLabel != null)
        {
            // The speed is cast to int before formatting, so only the whole part appears after
            // "X".
            playSpeedLabel.text = string.Format("X{0}", (int)PlayDataMgr.Instance.CurrentPlaySpeed);
        }
    }

    /// <summary>
    /// Awake runs before Start on the same object, so the cached buttons exist before Start and any
    /// later handler use them. Awake also creates the newbie guide view under this object's parent
    /// and starts it hidden.
    /// </summary>
    void Awake()
    {
        m_AttackBtn = attackButton.GetComponent<UIButton>();
        m_SkillBtn = skillButton.GetComponent<UIButton>();
        m_defenceBtn = defenceButton.GetComponent<UIButton>();
        m_ItemBtn = itemButton.GetComponent<UIButton>();
        m_AIBtn = AIButton.GetComponent<UIButton>();
        NewbieView.Create(this.gameObject.transform.parent.gameObject);
        NewbieView.SetShow(false, true);

        // Every enemy slot starts empty; SetEnemyRoleData fills them as enemies are set up.
        for (int i = 0; i < enemyStatusObjs.Length; i++)
        {
            enemyStatusObjs[i] = null;
        }
    }

    public void RunNewbie()
    {
        NewbieView.RunAndCheckNewbie(NewbieUIKind.BattleScene, null, true);
    }

    public void ShowCurrentRoleArrow(){
        arrowToRole.SetActive(true);
    }

    public void HideCurrentRoleArrorw(){
        // Hiding goes through a coroutine built by Util.runAtEndOfFrame instead of a direct
        // SetActive call.
        StartCoroutine(Util.runAtEndOfFrame(() => {
            arrowToRole.SetActive(false);
        }));
    }

    /// <summary>
    /// Moves the outline sprite onto the given role slot. It then tweens the outline's color to
    /// gray over 0.5 s, with Loops(-1) yoyo repeating this back and forth with no end. Only
    /// HideCurrentRoleOutline stops it.
    /// </summary>
    public void ShowCurrentRoleOutline(uint idx){
        roleOutline.gameObject.SetActive(true);
        roleOutline.transform.localPosition = RoleBase[idx].transform.localPosition;

        TweenParms tparms = new TweenParms().Loops(-1, LoopType.Yoyo).Prop("color", Color.gray);
        m_currentPlayerRoleBaseSpriteTweener = HOTween.To(roleOutline, 0.5f, tparms);
    }

    /// <summary>
    /// Kills the loop first, then forces the color back to white, so the next
    /// ShowCurrentRoleOutline starts from white and not from a mid-tween gray.
    /// </summary>
    public void HideCurrentRoleOutline(){
        if (m_currentPlayerRoleBaseSpriteTweener != null)
        {
            m_currentPlayerRoleBaseSpriteTweener.Kill();
            m_currentPlayerRoleBaseSpriteTweener = null;
        }

        if (roleOutline != null)
        {
            roleOutline.color = Color.white;
            roleOutline.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// m_RolePos selects the portrait and frame slot. ChangeRoleUI then refreshes that slot's HP
    /// and MP bars from the same data.
    /// </summary>
    public void SetPlayerRoleData(RoleData data){
        SetRoleImgByRoleData(RoleImgs[data.m_RolePos], RoleFrame[data.m_RolePos], data);

        ChangeRoleUI(data);
    }

    /// <summary>
    /// A null role hides the mercenary portrait completely. EnableBattleCommand checks
    /// activeInHierarchy on it, so a hidden portrait also keeps its button from being toggled
    /// there.
    /// </summary>
    public void SetMercenaryRoleData(RoleData data)
    {
        if (data == null)
        {
            mercenaryCharacterItem.gameObject.SetActive(false);
        }
        else
        {
            mercenaryCharacterItem.SetData(data, CharacterItemObjController.eHPBarStyle.DO_NOT_SHOW);
            mercenaryCharacterBtn.normalSprite = data.m_CardInfo.data.RoleTextureName;

            mercenarySkillUI.LoadAllSkillDatas(data);
        }
    }

    /// <summary>
    /// The portrait texture comes from the card's RoleTextureName, and the frame sprite is picked
    /// by the card's Rank.
    /// </summary>
    private void SetRoleImgByRoleData(UITexture roleImg, UISprite sp, RoleData data)
    {
        const ResourceMgr.IconKind iconKind = ResourceMgr.IconKind.IK_CHARACTER;
        ResourceMgr.SetIconTexture(iconKind,
                                   data.m_CardInfo.data.RoleTextureName,
                                   roleImg);
        CardDataController.SetFrame(eFrameSpKind.card, data.m_CardInfo.data.Rank, sp);

    }

    /// <summary>
    /// A dead player is shown by a gray portrait tint plus a tombstone, when that slot has one.
    /// </summary>
    public void SetPlayerDead(uint idx)
    {
        RoleImgs[idx].color = Color.gray;
        if(playerTombStones[idx] != null)
        {
            playerTombStones[idx].SetActive(true);
        }
        
    }

    /// <summary>
    /// Besides undoing the dead look, this redraws the bars from the controller's current data for
    /// that slot, so HP restored on revival shows at once.
    /// </summary>
    public void SetPlayerAlive(uint idx)
    {
        RoleImgs[idx].color = Color.white;
        this.ChangeRoleUI(myBattleController.playerRoleDatas[idx]);
        if(playerTombStones[idx] != null)
        {
            playerTombStones[idx].SetActive(false);
        }

    }

    /// <summary>
    /// A dead enemy gets its tombstone, and its boss countdown and HP bar are hidden.
    /// </summary>
    public void SetEnemyDead(uint idx)
    {
        if (enemyStatusObjs[idx] != null)
        {
            enemyStatusObjs[idx].ShowTombStone(true);
        }

        ShowBossSkillRound(idx, false);
        ShowEnemyRoleHP(idx, false);
    }

    public void SetEnemyAlive(uint idx)
    {
        if (enemyStatusObjs[idx] != null)
        {
            enemyStatusObjs[idx].ShowTombStone(false);
        }
    }

    /// <summary>
    /// Uses the same index for enemyRoleDatas, enemyHasBossSkill and enemyStatusObjs, so the latter
    /// two must be at least as long as enemyRoleDatas.
    /// </summary>
    public void ShowEnemyInfo(bool show)
    {
        for (uint i = 0; i < myBattleController.enemyRoleDatas.Length; i++)
        {
            ShowBossSkillRound(i, show);
            ShowEnemyRoleHP(i, show);
        }
    }


    public void SetEnemyRoleData(RoleData data)
    {
        // Builds a new marker under the controller's roleRoot at the enemy's battle position,
        // replacing any marker already stored for that slot.
        enemyStatusObjs[data.m_RolePos] = EnemyStatusObj.Create(myBattleController.roleRoot, data.m_BattlePosition);
        if (data.isBoss)
        {
            enemyStatusObjs[data.m_RolePos].SetAsBoss();
        }
        
        enemyStatusObjs[data.m_RolePos].SetHPValue(data.HP, data.MaxHP);
        
    }

    public void SetEnemyRoleHP(uint uiIdx, int currentHP, int maxHP){
        if(enemyStatusObjs[uiIdx] != null)
        {
            enemyStatusObjs[uiIdx].SetHPValue(currentHP, maxHP);
        }
    }

    /// <summary>
    /// The HP bar follows the show flag only for an enemy that exists and has HP above 0. For
    /// example, show=true on an enemy with 0 HP still hides the bar.
    /// </summary>
    public void ShowEnemyRoleHP(uint uiIdx, bool show)
    {
        if (myBattleController.enemyRoleDatas[uiIdx] != null && myBattleController.enemyRoleDatas[uiIdx].HP > 0)
        {
            if (enemyStatusObjs[uiIdx] != null)
            {
                enemyStatusObjs[uiIdx].ShowHPBar(show);
            }
        }
        else
        {
            if (enemyStatusObjs[uiIdx] != null)
            {
                enemyStatusObjs[uiIdx].ShowHPBar(false);
            }
        }
    }

    public void ChangeRoleUI(RoleData data){
        SetRoleHP(data.m_RolePos, data.HP, data.MaxHP);
        SetRoleMP(data.m_RolePos, data.MP, data.MaxMP);
    }

    /// <summary>
    /// Draws an empty slot. The bars are set as 0 out of 1, which gives a zero fill without
    /// dividing by zero and selects the low-HP sprite.
    /// </summary>
    public void SetNoPlayerRole(uint pos){
        ResourceMgr.SetEmptyIcon(RoleImgs[pos]);
        SetRoleHP(pos, 0, 1);
        SetRoleMP(pos,0, 1);
    }

    /// <summary>
    /// Jumps the three reward counters straight to the totals held by PlayDataMgr, with no counting
    /// animation. The partner counter shows how many IDs are in gotPartnerIDs.
    /// </summary>
    public void SetHadGotRewards()
    {
        SetGotMoneyInstantly(PlayDataMgr.Instance.gotMoney);
        SetGotExpInstantly(PlayDataMgr.Instance.gotExp);
        SetGotPartnerInstantly(PlayDataMgr.Instance.gotPartnerIDs.Count);
    }

    /// <summary>
    /// AP events carry only the current value; the maximum is read from the current ship's Burst
    /// each time.
    /// </summary>
    private void OnAPChanged(int ap)
    {
        SetAPValue(ap, DataStore.player.GetCurrentShip().shipData.Burst);
    }

    public void InitAPValue(int value, int maxValue)
    {
        SetAPValue(value, maxValue);
    }

    public void ShowAP(bool show)
    {
        APBase.SetActive(show);
    }

    // clip fill amount value from 0.16 to 1, when the ap value from 0 to Burst.
    private void SetAPValue(int value, int maxValue)
    {
        // Both values are cast to float so the ratio is not cut down by integer division. Worked
        // example: value 5 with max 10 gives rate 0.5 and fill 0.16 + 0.42 = 0.58; value 0 gives
        // 0.16 and a full gauge gives 1.0.
        float rate = (float)value / (float)maxValue;
        // clip ap fill amount sprite.
        float apValue = 0.16f + 0.84f * rate;
        APBar.fillAmount = apValue;
    }


    /// <summary>
    /// Plays a hit reaction on a player slot. The portrait tints green (good status) or red over
    /// 0.25 s, then returns to white over another 0.25 s, all within one sequence. For a bad
    /// status, the slot also shakes toward a point 20 units to the right. That shake is started on
    /// its own, not appended, so it runs alongside the color sequence.
    /// </summary>
    public void PlayerRoleBeAttacked(uint uiIdx, bool goodStatus)
    {
        TweenParms parms = null;

        Sequence flashAndShakeAni = new Sequence();
        if (goodStatus)
        {
            parms = new TweenParms().Prop("color", Color.green);
            flashAndShakeAni.Append(HOTween.To(RoleImgs[uiIdx], 0.25f, parms));
        }
        else
        {
            parms = new TweenParms().Prop("color", Color.red);
            flashAndShakeAni.Append(HOTween.To(RoleImgs[uiIdx], 0.25f, parms));

            Vector3 moveVec = RoleBase[uiIdx].transform.localPosition;
            moveVec.x += 20;
            parms = new TweenParms().Prop("localPosition", moveVec);
            HOTween.Shake(RoleBase[uiIdx].transform, 0.5f, parms, 0.1f, 0.12f);
        }


        parms = new TweenParms().Prop("color", Color.white);
        flashAndShakeAni.Append(HOTween.To(RoleImgs[uiIdx], 0.25f, parms));
        flashAndShakeAni.Play();
        
    }

    /// <summary>
    /// Shows the enemy's countdown and HP bar when it is hit, then schedules hiding them again
    /// after 3 seconds.
    /// </summary>
    public void EnemyRoleBeAttacked(uint uiIdx)
    {
        this.ShowBossSkillRound(uiIdx, true);
        ShowEnemyRoleHP(uiIdx, true);
        StartCoroutine(HideEnemyRoleInfoDelay(uiIdx, 3.0f));
    }

    IEnumerator HideEnemyRoleInfoDelay(uint idx, float delaySec)
    {
        yield return new WaitForSeconds(delaySec);
        // During the player's choice phase the enemy info stays visible, because
        // EnableBattleCommand(true) shows it for the whole phase.
        if (myBattleController.GetCurrentState() != eBattleState.BS_PLAYER_CHOOSE_ACTION)
        {
            ShowBossSkillRound(idx, false);
            ShowEnemyRoleHP(idx, false);
        }
    }

    /// <summary>
    /// Switches the whole command panel on or off for the current turn. It shows or hides all enemy
    /// info, enables or disables the buttons and grays their labels, and listens for role clicks
    /// only while commands are enabled. In the first battle it also resumes the newbie guide.
    /// </summary>
    public void EnableBattleCommand(bool enable){
        this.ShowEnemyInfo(enable);

        if (m_AttackBtn != null)
        {
            m_AttackBtn.isEnabled = enable;
        }
        if (m_defenceBtn != null)
        {
            m_defenceBtn.isEnabled = enable;
        }
        if (m_ItemBtn != null)
        {
            m_ItemBtn.isEnabled = enable;
        }
        if (m_AIBtn != null)
        {
            m_AIBtn.isEnabled = enable;
        }

        // The mercenary button is only toggled while its portrait is visible and no mercenary
        // skill has been used in this battle.
        if (mercenaryCharacterItem != null && mercenaryCharacterItem.gameObject.activeInHierarchy
            && !myBattleController.hadUsedMercenarySkill)
        {
            mercenaryCharacterBtn.isEnabled = enable;
        }

        if (enable)
        {
            atkBtnLabel.color = Color.white;
            defenceBtnLabel.color = Color.white;
            itemBtnLabel.color = Color.white;
            AIBtnLabel.color = Color.white;
            RoleData data = myBattleController.GetCurrentRoleData();
            // A silenced current role gets a gray, disabled skill button even while the other
            // commands are enabled.
            if (data.EffectExists(eEffectType.ET_SILENCE))
            {
                skillBtnLabel.color = Color.gray;
                if (m_SkillBtn != null)
                {
                    m_SkillBtn.isEnabled = false;
                }
            }
            else
            {
                skillBtnLabel.color = Color.white;
                if (m_SkillBtn != null)
                {
                    m_SkillBtn.isEnabled = true;
                }
            }

        }
        else
        {
            atkBtnLabel.color = Color.gray;
            skillBtnLabel.color = Color.gray;
            defenceBtnLabel.color = Color.gray;
            itemBtnLabel.color = Color.gray;
            AIBtnLabel.color = Color.gray;

            if (m_SkillBtn != null)
            {
                m_SkillBtn.isEnabled = false;
            }
        }

        // Role clicks in the scene are only handled while commands are enabled; OnDestroy removes
        // the handler as well.
        if (enable)
        {
            RoleController.OnRoleClicked += this.OnRoleClicked;
        }
        else
        {
            RoleController.OnRoleClicked -= this.OnRoleClicked;
        }

        // In the first battle the guide is rerun each time commands open, except at the listed
        // steps.
        if (CheckIsFirstBattle() && enable)
        {
            int currentStep = NewbieView.Instance.CurrentStep();
            if (currentStep != (int)NewbieStep.DraggingToBattleQueue &&
                currentStep != (int)NewbieStep.BattleTipAttack &&
                currentStep != (int)NewbieStep.BattleSelected &&
                currentStep != (int)NewbieStep.FadeNewUnLockSkillTip &&
                currentStep != (int)NewbieStep.BattleSkillBtnWobble)
            {
                NewbieView.RunAndCheckNewbie(NewbieUIKind.BattleScene);
            }
        }
    }

    /// <summary>
    /// Detaches the handlers added in Start and EnableBattleCommand, so events raised after this
    /// object is destroyed do not reach it.
    /// </summary>
    void OnDestroy()
    {
        RoleController.OnRoleClicked -= this.OnRoleClicked;
        itemUI.OnItemClicked -= OnItemSelBtnClick;
        itemUI.OnCancelClicked -= OnItemCancelBtnClick;

        PlayDataMgr.Instance.OnAPChanged -= OnAPChanged;

        skillUI.OnSkillCanceled -= OnSkillCancelBtnClick;
        skillUI.OnSkillSelected -= OnSkillSelBtnClick;

        mercenaryCharacterItem.OnRoleSelected -= OnMercenaryCharacterItemClicked;
        mercenarySkillUI.OnSkillSelected -= OnMercenarySkillItemClicked;
        mercenarySkillUI.OnSkillCanceled -= OnMercenarySkillCancelBtnClick;
    }

    #region Got Money Exp and so on
    /// <summary>
    /// Adds a reward to its counting label. JRT_CARD counts partners, and any other type is
    /// ignored.
    /// </summary>
    public void AddGotReward(eJumpRewardType type, int value)
    {
        switch(type)
        {
        case eJumpRewardType.JRT_MONEY:
            gotMoneyLabel.AddNumber(value);
            break;
        case eJumpRewardType.JRT_EXP:
            gotExpLabel.AddNumber(value);
            break;
        case eJumpRewardType.JRT_CARD:
            gotPartnerNumLabel.AddNumber(value);
            break;
        default:break;
        }
    }

    /// <summary>
    /// SetNumber followed by StopCounting shows the final figure at once, without the counting
    /// animation.
    /// </summary>
    private void SetGotMoneyInstantly(int iMoney)
    {
        gotMoneyLabel.SetNumber(iMoney);
        gotMoneyLabel.StopCounting();
    }

    private void SetGotExpInstantly(int iExp)
    {
        gotExpLabel.SetNumber(iExp);
        gotExpLabel.StopCounting();
    }

    private void SetGotPartnerInstantly(int iNum)
    {
        gotPartnerNumLabel.SetNumber(iNum);
        gotPartnerNumLabel.StopCounting();
    }
    #endregion

    #region Message
    public void SetCurrentMessage(string sMsg)
    {
        msgLabel.text = sMsg;
    }
    /// <summary>
    /// A newline is inserted only when text is already showing. For example, "A" followed by "B"
    /// gives "A\nB", while an empty label followed by "B" gives just "B".
    /// </summary>
    public void AddCurrentMessage(string sMsg)
    {
        if (!IsCurrentMsgEmpty())
        {
            msgLabel.text += "\n";
        }
        msgLabel.text += sMsg;
    }
    public void ClearCurrentMessage()
    {
        msgLabel.text = string.Empty;
    }

    /// <summary>
    /// Empty means the label text has zero length.
    /// </summary>
    public bool IsCurrentMsgEmpty()
    {
        if (msgLabel.text.Length == 0)
        {
            return true;
        }
        return false;
    }
    #endregion

    #region Role UI
    // Modify properties of the role.
    private void SetRoleHP(uint uiIdx, int uiHP, int uiMaxHP){
        HPLabels[uiIdx].text = uiHP.ToString();

        HPProcessBars[uiIdx].value = (float)uiHP / (float)uiMaxHP;
        if (HPProcessBars[uiIdx].value > 0.5f)
        {
            HPForegrounds[uiIdx].spriteName = CharacterItemObjController.HPSpriteName;
        }
        else if (HPProcessBars[uiIdx].value > 0.25f)
        {
            HPForegrounds[uiIdx].spriteName = CharacterItemObjController.HPMiddleSpriteName;
        }
        else
        {
            HPForegrounds[uiIdx].spriteName = CharacterItemObjController.HPLowSpriteName;
        }
    }
    private void SetRoleMP(uint uiIdx, int uiMP, int uiMaxMP){
        MPLabels[uiIdx].text = uiMP.ToString();
        MPProcessBars[uiIdx].value = (float)uiMP / (float)uiMaxMP;
    }

    #endregion

    #region BossSkillRound
    /// <summary>
    /// The countdown is shown, following the flag, only for an enemy that has a boss skill, has a
    /// status marker and is still alive. In every other case it is forced hidden, whatever the show
    /// flag says.
    /// </summary>
    public void ShowBossSkillRound(uint uiIdx, bool show)
    {
        if (myBattleController.enemyHasBossSkill[uiIdx])
        {
            if (enemyStatusObjs[uiIdx] != null)
            {
                if (myBattleController.enemyRoleDatas[uiIdx].HP > 0)
                {
                    enemyStatusObjs[uiIdx].ShowBossSkillRound(show);
                    return;
                }
            }
        }

        if (enemyStatusObjs[uiIdx] != null)
        {
            enemyStatusObjs[uiIdx].ShowBossSkillRound(false);
        }
    }

    public void SetBossSkillRoundNum(uint uiIdx, int remainRound)
    {
        if (enemyStatusObjs[uiIdx] != null)
        {
            enemyStatusObjs[uiIdx].SetBossSkillRoundNum(remainRound);
        }
    }
    #endregion

    #region Battle Control

    /// <summary>
    /// Fills characterUI with the roles the current item can affect and returns whether any were
    /// added. The item is looked up by iActinoID; if it is missing, the error is logged and false
    /// is returned. Candidates come from the player or enemy list depending on eTargetType, and
    /// each one is filtered by ItemEffectMgr. OnItemSelBtnClick always sets AT_PARTNER, so items
    /// list the player's own roles.
    /// </summary>
    private bool ShowItemTargetRoles()
    {
        characterUI.ClearAllCharacterItems();
        // Get item effect table data.
        bool bContainTargetRole = false;
        UseItemData itemData = PlayDataMgr.Instance.GetUseItemDataByID(myBattleController.m_currentCmdData.iActinoID);
        if (itemData == null)
        {
            Debug.LogError("Can't find useItemData id=" + myBattleController.m_currentCmdData.iActinoID);
            return false;
        }

        RoleData[] list = null;
        if (myBattleController.m_currentCmdData.eTargetType == eActionTargetType.AT_PARTNER)
        {
            list = myBattleController.playerRoleDatas;
            
        }
        else
        {
            list = myBattleController.enemyRoleDatas;
        }

        for(uint i = 0; i < list.Length; i++)
        {
            RoleData role = list[i];
            if(role == null)
                continue;

            bool canBeTarget = ItemEffectMgr.Instance.RoleCanBeItemTarget(role, itemData.itemInfoTabData);
            if(canBeTarget)
            {
                bContainTargetRole = true;
                if (CheckIsFirstBattle())
                {
                    characterUI.AddNewbieCharacter(role, CharacterItemObjController.eHPBarStyle.SHOW_HP);
                }
                else
                {
                    // Items whose Function equals 2 list candidates with their MP bar; all other
                    // items show HP.
                    if (itemData.itemInfoTabData.Function == 2)
                    {
                        characterUI.AddCharacter(role, CharacterItemObjController.eHPBarStyle.SHOW_MP);
                    }
                    else
                    {
                        characterUI.AddCharacter(role, CharacterItemObjController.eHPBarStyle.SHOW_HP);
                    }
                }
            }
        }
        return bContainTargetRole;
    }
        

    /// <summary>
    /// The skill belongs to the mercenary when the pending command is a mercenary skill, otherwise
    /// to the acting role. iActinoID indexes that role's roleSkillDatas, and RoleSkillEffectMgr
    /// filters the candidates.
    /// </summary>
    private bool ShowSkillTargetRoles()
    {
        characterUI.ClearAllCharacterItems();
        bool bContainTargetRole = false;
        RoleData data = null;
        if (myBattleController.m_currentCmdData.eActionCmd == eRoleActionCommands.RAC_USE_MERCENARY_SKILL)
        {
            data = PlayDataMgr.Instance.GetMercenaryRoleData();
        }
        else
        {
            data = myBattleController.GetCurrentRoleData();
        }
        
        SkillTableData skillData = data.roleSkillDatas[myBattleController.m_currentCmdData.iActinoID];
        RoleData[] list = null;
        if (myBattleController.m_currentCmdData.eTargetType == eActionTargetType.AT_PARTNER)
        {
            list = myBattleController.playerRoleDatas;
            
        }
        else
        {
            list = myBattleController.enemyRoleDatas;
        }

        for(uint i = 0; i < list.Length; i++)
        {
            RoleData role = list[i];
            if(role == null)
                continue;

            bool canBeTarget = RoleSkillEffectMgr.Instance.RoleCanBeSkillTarget(role, skillData);
            if(canBeTarget)
            {
                bContainTargetRole = true;
                if (CheckIsFirstBattle())
                {
                    characterUI.AddNewbieCharacter(role, CharacterItemObjController.eHPBarStyle.SHOW_HP);
                }
                else
                {
                    characterUI.AddCharacter(role, CharacterItemObjController.eHPBarStyle.SHOW_HP);
                }
            }
        }
        return bContainTargetRole;
    }
       

    /// <summary>
    /// Every enemy with HP above 0 is a candidate; the result is false when none are alive.
    /// </summary>
    private bool ShowAttackTargetRoles()
    {
        characterUI.ClearAllCharacterItems();
        bool bContainTargetRole = false;
        // Enemy Team.
        RoleData[] list = myBattleController.enemyRoleDatas;
        for(uint i = 0; i < list.Length; i++)
        {
            RoleData role = list[i];
            if(role == null)
                continue;

            if(role.HP > 0)
            {
                bContainTargetRole = true;
                if (CheckIsFirstBattle())
                {
                    characterUI.AddNewbieCharacter(role, CharacterItemObjController.eHPBarStyle.SHOW_HP);
                }
                else
                {
                    characterUI.AddCharacter(role, CharacterItemObjController.eHPBarStyle.SHOW_HP);
                }
            }
        }
        return bContainTargetRole;
    }
   
    /// <summary>
    /// Records the state first and then opens the matching target list. If no role qualifies, the
    /// pending command is reset, a notice is shown and the list is closed, but _CurrentSelRoleState
    /// keeps the state that was asked for. The item and skill paths append their notice to the
    /// message, while the attack path replaces it.
    /// </summary>
    private void SetSelRoleState(eSelRoleStates state)
    {
        _CurrentSelRoleState = state;

        switch (state)
        {
            case eSelRoleStates.ST_SEL_ITEM_EFFECTED_ROLE:
                // Use Item.
                if (ShowItemTargetRoles() == true)
                {
                    AddCurrentMessage(GlobalString.Msg_ChooseItemTarget);
                    itemUI.ShowItemUI(false);
                }
                else // No one need this item.
                {
                    myBattleController.m_currentCmdData.Reset();
                    AddCurrentMessage(GlobalString.Msg_NotNeedUseItem);
                    characterUI.Show(false);
                    return;
                }
                break;

            case eSelRoleStates.ST_SEL_SKILL_EFFECTED_ROLE:
                if (ShowSkillTargetRoles())
                {
                    AddCurrentMessage(GlobalString.Msg_ChooseSkillTarget);
                }
                else
                {
                    myBattleController.m_currentCmdData.Reset();
                    AddCurrentMessage(GlobalString.Msg_NoSkillTarget);
                    characterUI.Show(false);
                    return;
                }
                break;

            case eSelRoleStates.ST_SEL_ATTACK_TARGET_ROLE:
                if (ShowAttackTargetRoles())
                {
                    SetCurrentMessage(GlobalString.Msg_ChooseAttackTarget);
                    
                }
                else
                {
                    myBattleController.m_currentCmdData.Reset();
                    SetCurrentMessage(GlobalString.Msg_NoAttackTarget);
                    characterUI.Show(false);
                    return;
                }
                break;

            // ST_MAX only closes the target list.
            case eSelRoleStates.ST_MAX:
                characterUI.Show(false);
                return;
            default:
                break;
        }

        // Show the Char list.
        characterUI.Show(true);
    }

    #region Btn Control

    private void OnMenuButtonClick(GameObject obj)
    {
        PlayMenuUI.CreateUI(this.gameObject);
    }
    /// <summary>
    /// Marks the command as an attack and opens the list of living enemies; the target is filled in
    /// when one is picked.
    /// </summary>
    private void OnAttackButtonClick(GameObject obj)
    {
        App.playSound(BtnClip);
        myBattleController.m_currentCmdData.eActionCmd = eRoleActionCommands.RAC_ATTACK;
        SetSelRoleState(eSelRoleStates.ST_SEL_ATTACK_TARGET_ROLE);
        // Battle tip attack newbie is audo run, do not need jump.
        if (CheckIsFirstBattle())
        {
            NewbieView.RunNextNewbie(NewbieUIKind.BattleScene);
        }
    }

    /// <summary>
    /// True only while the player's newbie value equals the FirstBattle step.
    /// </summary>
    bool CheckIsFirstBattle()
    {
        return DataStore.player.newbie == (int)NewbieStep.FirstBattle;
    }

    /// <summary>
    /// Opens the skill list only when the acting role has skills. The command data is left
    /// untouched until a skill is picked in OnSkillSelBtnClick.
    /// </summary>
    private void OnSkillButtonClick(GameObject obj)
    {
        App.playSound(BtnClip);
        RoleData currentRole = myBattleController.GetCurrentRoleData();
        if (currentRole.roleSkillDatas.Length > 0)
        {
            skillUI.LoadAllSkillDatas(currentRole);
            skillUI.Show(true);

            SetCurrentMessage(GlobalString.Msg_ChooseSkill);
        }
        else
        {
            SetCurrentMessage(GlobalString.Msg_NoSkill);
        }

        if (CheckIsFirstBattle())
        {
            NewbieView.RunNextNewbie(NewbieUIKind.BattleScene);
        }
    }

    /// <summary>
    /// Defence needs no target, so the command is completed at once.
    /// </summary>
    private void OnDefenceButtonClick(GameObject obj)
    {
        App.playSound(BtnClip);
        myBattleController.m_currentCmdData.eActionCmd = eRoleActionCommands.RAC_DEFENCE;
        UserSelActionCompleted();
        if (CheckIsFirstBattle())
        {
            NewbieView.RunNextNewbie(NewbieUIKind.BattleScene);
        }
    }

    /// <summary>
    /// Opens the item list only when the player owns at least one item; otherwise a notice is shown
    /// instead.
    /// </summary>
    private void OnItemButtonClick(GameObject obj)
    {
        App.playSound(BtnClip);
        if (PlayDataMgr.Instance.playerItems.Count > 0)
        {
            itemUI.ShowItemUI(true);
            SetCurrentMessage(GlobalString.Msg_ChooseItem);
        }
        else
        {
            SetCurrentMessage(GlobalString.Msg_NoItme);
        }
        if (CheckIsFirstBattle())
        {
            NewbieView.RunNextNewbie(NewbieUIKind.BattleScene);
        }
    }

    /// <summary>
    /// Sets both the button and its label color, so the label grays out whenever the button is off.
    /// </summary>
    public void EnableAIBtn(bool enable)
    {
        if (enable)
        {
            m_AIBtn.isEnabled = true;
            AIBtnLabel.color = Color.white;
        }
        else
        {
            m_AIBtn.isEnabled = false;
            AIBtnLabel.color = Color.gray;
        }
    }

    /// <summary>
    /// Toggles auto play. Turning it off sets m_PlayerWantToControl and restores the label.
    /// Commands reopen at once when the player is choosing an action; otherwise the AI button is
    /// disabled until commands are next enabled. Turning it on disables the manual commands and
    /// completes the current command data, so the battle controller can take over.
    /// </summary>
    private void OnAIButtonClick(GameObject obj)
    {
        App.playSound(BtnClip);
        if (myBattleController.m_IsRunningPlayerAI)
        {
            SetCurrentMessage(GlobalString.Msg_CancelAutoPlay);
            myBattleController.m_PlayerWantToControl = true;
            AIBtnLabel.text = GlobalString.Text_AutoPlay;
            if (myBattleController.GetCurrentState() == eBattleState.BS_PLAYER_CHOOSE_ACTION)
            {
                EnableBattleCommand(true);
            }
            else
            {
                EnableAIBtn(false);
            }
        }
        else
        {
            SetCurrentMessage(GlobalString.Msg_RunAutoPlay);
            myBattleController.m_IsRunningPlayerAI = true;
            myBattleController.m_PlayerWantToControl = false;
            EnableBattleCommand(false);
            // EnableBattleCommand(false) also disables the AI button, so it is re-enabled here to
            // let the player switch auto play off again.
            EnableAIBtn(true);
            AIBtnLabel.text = GlobalString.Text_ManualPlay;
            UserSelActionCompleted();
        }
        // In the first battle the AI button is disabled after either branch, and the guide jumps
        // to its next step.
        if (CheckIsFirstBattle())
        {
            EnableAIBtn(false);
            NewbieView.JumpNextStep(NewbieUIKind.BattleScene);
        }
    }

    /// <summary>
    /// Stores the chosen item as a use-item command aimed at the player's side. It shows the item's
    /// name and text, then opens the target list; the target position comes later from
    /// SelItemEfectedRole.
    /// </summary>
    private void OnItemSelBtnClick(UseItemData data)
    {
        myBattleController.m_currentCmdData.iActinoID = data.itemInfoTabData.ID;
        myBattleController.m_currentCmdData.eTargetType = eActionTargetType.AT_PARTNER;
        myBattleController.m_currentCmdData.eActionCmd = eRoleActionCommands.RAC_USE_ITEM;

        ItemData itemData = DataStore.GetItemData(myBattleController.m_currentCmdData.iActinoID);
        string strMessage = itemData.Name + "\n" + itemData.Explain;
        SetCurrentMessage(strMessage);

        SetSelRoleState(eSelRoleStates.ST_SEL_ITEM_EFFECTED_ROLE);
    }

    /// <summary>
    /// Closes any target list and clears the message; the command data is left as it is.
    /// </summary>
    private void OnItemCancelBtnClick(GameObject obj)
    {
        // do reloop.
        SetSelRoleState(eSelRoleStates.ST_MAX);
        ClearCurrentMessage();
    }

    /// <summary>
    /// Backs out of the open target list to the step before it. Item targets return to the item
    /// list, and player-skill targets reopen the skill list. Attack and mercenary-skill targets
    /// simply clear the message. In every case the pending command is reset afterwards.
    /// </summary>
    private void OnCharacterCancelBtnClick()
    {
        Util.Log("OnCharacterCancelBtnClick: " + _CurrentSelRoleState);
        switch (_CurrentSelRoleState)
        {
            case eSelRoleStates.ST_SEL_ITEM_EFFECTED_ROLE:
                itemUI.ShowItemUI(true);
                SetCurrentMessage(GlobalString.Msg_ChooseItem);
                SetSelRoleState(eSelRoleStates.ST_MAX);
                break;

            case eSelRoleStates.ST_SEL_ATTACK_TARGET_ROLE:
                SetSelRoleState(eSelRoleStates.ST_MAX);
                ClearCurrentMessage();
                break;

            case eSelRoleStates.ST_SEL_SKILL_EFFECTED_ROLE:
                if (myBattleController.m_currentCmdData.eActionCmd == eRoleActionCommands.RAC_USE_SKILL)
                {
                    skillUI.Show(true);
                    SetCurrentMessage(GlobalString.Msg_ChooseSkill);
                }
                else
                {
                    ClearCurrentMessage();
                }

                SetSelRoleState(eSelRoleStates.ST_MAX);

                break;
        }
        myBattleController.m_currentCmdData.Reset();
    }




    /// <summary>
    /// Passes the chosen role's m_RolePos as the target slot, according to the list that is open.
    /// With no list open, nothing happens.
    /// </summary>
    private void OnCharacterSelBtnClick(RoleData data)
    {
        switch (_CurrentSelRoleState)
        {
            case eSelRoleStates.ST_SEL_ITEM_EFFECTED_ROLE:
                SelItemEfectedRole((int)data.m_RolePos);
                break;
            case eSelRoleStates.ST_SEL_SKILL_EFFECTED_ROLE:
                SelSkillEffectedRole((int)data.m_RolePos);
                break;
            case eSelRoleStates.ST_SEL_ATTACK_TARGET_ROLE:
                SelAttackTargetRole((int)data.m_RolePos);
                break;
        }
    }

    /// <summary>
    /// The item list is closed before the command is completed, since it may still be open under
    /// the target list.
    /// </summary>
    private void SelItemEfectedRole(int iSelIdx)
    {
        itemUI.ShowItemUI(false);

        SetSelRoleState(eSelRoleStates.ST_MAX);

        myBattleController.m_currentCmdData.iTargetPos = iSelIdx;

        UserSelActionCompleted();
    }

    private void SelSkillEffectedRole(int iSelIdx)
    {
        SetSelRoleState(eSelRoleStates.ST_MAX);
        myBattleController.m_currentCmdData.iTargetPos = iSelIdx;
        UserSelActionCompleted();
    }

    /// <summary>
    /// The target type is set again here because an attack's target type is not set when the attack
    /// button is pressed.
    /// </summary>
    private void SelAttackTargetRole(int iSelIdx)
    {
        SetSelRoleState(eSelRoleStates.ST_MAX);

        // Attack betray
        myBattleController.m_currentCmdData.eTargetType = eActionTargetType.AT_ENEMY;
        myBattleController.m_currentCmdData.iTargetPos = iSelIdx;

        UserSelActionCompleted();
    }

    /// <summary>
    /// Ends the player's choice. A mercenary skill is marked as used and its button is disabled, so
    /// it can be used only once. The battle controller then moves to BS_ROLE_ACTION and acts on
    /// m_currentCmdData.
    /// </summary>
    private void UserSelActionCompleted()
    {
        HideCurrentRoleArrorw();
        if(myBattleController.m_currentCmdData.eActionCmd == eRoleActionCommands.RAC_USE_MERCENARY_SKILL)
        {
            myBattleController.hadUsedMercenarySkill = true;
            mercenaryCharacterBtn.isEnabled = false;
        }
        myBattleController.ChangeState(eBattleState.BS_ROLE_ACTION);
    }

    /// <summary>
    /// Resets the pending command and clears the message after the skill list is cancelled.
    /// </summary>
    private void OnSkillCancelBtnClick()
    {
        myBattleController.m_currentCmdData.Reset();

        ClearCurrentMessage();
    }

    /// <summary>
    /// Besides resetting the command, this restores the current role's outline and arrow, which
    /// OnMercenaryCharacterItemClicked hid.
    /// </summary>
    private void OnMercenarySkillCancelBtnClick()
    {
        myBattleController.m_currentCmdData.Reset();
        mercenaryCharacterItem.SetFlashActive(false);

        ClearCurrentMessage();

        RoleData role = myBattleController.GetCurrentRoleData();
        if (role != null)
        {
            ShowCurrentRoleOutline(role.m_RolePos);
        }
        ShowCurrentRoleArrow();
        
    }

    /// <summary>
    /// Looks up the skill by data.pos in the acting role's list and shows its name and text. When
    /// MPCost is greater than MP, only a warning is added and the skill list stays open; for
    /// example, cost 10 with MP 8 is refused, while cost 8 with MP 8 is allowed. Otherwise a skill
    /// that hits everyone sets target -1 and asks for confirmation, and a single-target skill opens
    /// the target list.
    /// </summary>
    private void OnSkillSelBtnClick(SkillItemData data)
    {
        RoleData currentRole = myBattleController.GetCurrentRoleData();

        SkillTableData skillData = currentRole.roleSkillDatas[data.pos];
        string strMessage = string.Format(GlobalString.Symbol_SquareBrackets, skillData.Name) + "\n" + skillData.SkillText;
        SetCurrentMessage(strMessage);

        if (skillData.MPCost > currentRole.MP)
        {
            AddCurrentMessage(GlobalString.Msg_NotEnoughMP);
        }
        else
        {
            myBattleController.m_currentCmdData.eActionCmd = eRoleActionCommands.RAC_USE_SKILL;
            myBattleController.m_currentCmdData.iActinoID = data.pos;
            skillUI.Show(false);

            string sWarn = string.Empty;
            // select Target.
			if (skillData.Target == SkillTargetType.STT_TO_PARTNER)
			{
                myBattleController.m_currentCmdData.eTargetType = eActionTargetType.AT_PARTNER;
                sWarn = GlobalString.Msg_SureToUseSKillToAllPartners;
			}
			else
			{
                myBattleController.m_currentCmdData.eTargetType = eActionTargetType.AT_ENEMY;
                sWarn = GlobalString.Msg_SureToUseSKillToAllEnemys;
			}

            if (skillData.Amount == SkillAmountType.SAT_TARGET_TO_ALL)
            {
                myBattleController.m_currentCmdData.iTargetPos = -1;
                AddCurrentMessage(sWarn);
                messageDialog.SetActive(true);
            }
            else
            {
                SetSelRoleState(eSelRoleStates.ST_SEL_SKILL_EFFECTED_ROLE);
            }
            
        }
    }

    /// <summary>
    /// Confirms an all-target skill. The target slot is set to -1 again before completing,
    /// whichever path opened the dialog.
    /// </summary>
    private void OnClickOKUseSkillToAll(GameObject obj)
    {
        // this skill need no target, like cure all, or attack all. 
        App.playSound(MsgOKClip);
        messageDialog.SetActive(false);

        myBattleController.m_currentCmdData.iTargetPos = -1;

        UserSelActionCompleted();
        if (CheckIsFirstBattle())
        {
            NewbieView.RunNextNewbie(NewbieUIKind.BattleScene);
        }
    }
    /// <summary>
    /// Closes the dialog and resets the pending command, so the player chooses again from the
    /// start.
    /// </summary>
    private void OnClickCancelUseSkillToAll(GameObject obj)
    {
        App.playSound(MsgCancelClip);
        messageDialog.SetActive(false);

        myBattleController.m_currentCmdData.Reset();

        ClearCurrentMessage();
    }

    /// <summary>
    /// Handles a click on a role in the battle scene. Every open panel is closed first, so even a
    /// rejected click leaves the menus shut. The pending command then decides the outcome: a role
    /// on the wrong side is ignored, and otherwise the target slot is filled in and the command is
    /// completed.
    /// </summary>
    private void OnRoleClicked(GameObject role)
    {
        if (CheckIsFirstBattle())
        {
            NewbieView.JumpNextStep(NewbieUIKind.BattleScene);
        }

        characterUI.Show(false);
        skillUI.Show(false);
        itemUI.ShowItemUI(false);
        messageDialog.SetActive(false);
        mercenarySkillUI.Show(false);
        mercenaryCharacterItem.SetFlashActive(false);

        // player used role click has no response
        RoleSettings roleSettin = role.GetComponent<RoleSettings>();
        RoleController roleCtrl = roleSettin.myRoleController;
        RoleData selTargetRoleData = roleCtrl.m_RoleData;

        switch (myBattleController.m_currentCmdData.eActionCmd)
        {
            case eRoleActionCommands.RAC_ATTACK:
                if(selTargetRoleData.bIsPlayer)
                {
                    return;
                }
                
                myBattleController.m_currentCmdData.iTargetPos = (int)selTargetRoleData.m_RolePos;
                myBattleController.m_currentCmdData.eTargetType = eActionTargetType.AT_ENEMY;

                break;
            case eRoleActionCommands.RAC_USE_SKILL:
            case eRoleActionCommands.RAC_USE_MERCENARY_SKILL:
                {
                    // invalid operation.
                    if(myBattleController.m_currentCmdData.eTargetType == eActionTargetType.AT_ENEMY &&
                       selTargetRoleData.bIsPlayer)
                    {
                        return;
                    }
                    if (myBattleController.m_currentCmdData.eTargetType == eActionTargetType.AT_PARTNER &&
                        selTargetRoleData.bIsPlayer == false)
                    {
                        return;
                    }

                    RoleData used = null;
                    if (myBattleController.m_currentCmdData.eActionCmd == eRoleActionCommands.RAC_USE_MERCENARY_SKILL)
                    {
                        used = PlayDataMgr.Instance.GetMercenaryRoleData();
                    }
                    else
                    {
                        used = myBattleController.GetCurrentRoleData();
                    }

                    SkillTableData skillData = used.roleSkillDatas[myBattleController.m_currentCmdData.iActinoID];
                    // Only a single-target skill takes the clicked role. An all-target skill keeps
                    // the -1 target set earlier, so clicking any role on the valid side confirms
                    // it without the dialog.
                    if (skillData.Amount == SkillAmountType.SAT_TARGET_TO_SINLGE)
                    {
                        myBattleController.m_currentCmdData.iTargetPos = (int)selTargetRoleData.m_RolePos;
                    }
                }
                break;
            case eRoleActionCommands.RAC_USE_ITEM:
                {
                    // invalid operation.
                    if (myBattleController.m_currentCmdData.eTargetType == eActionTargetType.AT_ENEMY &&
                        selTargetRoleData.bIsPlayer)
                    {
                        return;
                    }
                    if (myBattleController.m_currentCmdData.eTargetType == eActionTargetType.AT_PARTNER &&
                        selTargetRoleData.bIsPlayer == false)
                    {
                        return;
                    }

                    myBattleController.m_currentCmdData.iTargetPos = (int)selTargetRoleData.m_RolePos;
                }
                break;
            // Clicking an enemy role with no command pending acts as an attack on that role.
            default:
                if (selTargetRoleData.bIsPlayer)
                {
                    return;
                }
                myBattleController.m_currentCmdData.eTargetType = eActionTargetType.AT_ENEMY;
                myBattleController.m_currentCmdData.eActionCmd = eRoleActionCommands.RAC_ATTACK;
                myBattleController.m_currentCmdData.iTargetPos = (int)selTargetRoleData.m_RolePos;
                break;
        }

        UserSelActionCompleted();
    }

    /// <summary>
    /// Switches to mercenary mode. The other panels close, the portrait flashes, and the current
    /// role's outline and arrow are hidden while the mercenary skill list is open.
    /// </summary>
    private void OnMercenaryCharacterItemClicked(RoleData data, GameObject obj)
    {
        itemUI.ShowItemUI(false);
        characterUI.Show(false);
        skillUI.Show(false);
        mercenaryCharacterItem.SetFlashActive(true);

        HideCurrentRoleOutline();
        HideCurrentRoleArrorw();

        App.playSound(BtnClip);
        mercenarySkillUI.Show(true);
        SetCurrentMessage(GlobalString.Msg_ChooseSkill);

        if (CheckIsFirstBattle())
        {
            NewbieView.RunNextNewbie(NewbieUIKind.BattleScene);
        }
    }

    /// <summary>
    /// Commits a mercenary skill as the pending command and restores the current role's outline and
    /// arrow. The text comes from data.data, while the all-target check reads the mercenary's own
    /// roleSkillDatas at data.pos. All-target skills go to the confirm dialog, and the others open
    /// the target list.
    /// </summary>
    private void OnMercenarySkillItemClicked(SkillItemData data)
    {
        mercenaryCharacterItem.SetFlashActive(false);

        RoleData role = myBattleController.GetCurrentRoleData();
        if (role != null)
        {
            ShowCurrentRoleOutline(role.m_RolePos);
        }
        ShowCurrentRoleArrow();

        RoleData currentRole = PlayDataMgr.Instance.GetMercenaryRoleData();

        SkillTableData skillData = data.data;
        string strMessage = skillData.Name + "\n" + skillData.SkillText;
        SetCurrentMessage(strMessage);

        myBattleController.m_currentCmdData.eActionCmd = eRoleActionCommands.RAC_USE_MERCENARY_SKILL;
        myBattleController.m_currentCmdData.iActinoID = data.pos;
        mercenarySkillUI.Show(false);

        string sWarn = string.Empty;
        // select Target.
        if (skillData.Target == SkillTargetType.STT_TO_PARTNER)
        {
            myBattleController.m_currentCmdData.eTargetType = eActionTargetType.AT_PARTNER;
            sWarn = GlobalString.Msg_SureToUseSKillToAllPartners;
        }
        else
        {
            myBattleController.m_currentCmdData.eTargetType = eActionTargetType.AT_ENEMY;
            sWarn = GlobalString.Msg_SureToUseSKillToAllEnemys;
        }

        if (currentRole.roleSkillDatas[data.pos].Amount == SkillAmountType.SAT_TARGET_TO_ALL)   // all target
        {
            myBattleController.m_currentCmdData.iTargetPos = -1;
            AddCurrentMessage(sWarn);
            messageDialog.SetActive(true);
        }
        else
        {
            SetSelRoleState(eSelRoleStates.ST_SEL_SKILL_EFFECTED_ROLE);
        }
    }
    #endregion

    #endregion

    #region Win Show Sequential UI
    /// <summary>
    /// Starts the win sequence at RS_BEGIN. The tap collider is enabled, and the timer is set to
    /// call DoNextRankingStep after 2 seconds, so the sequence advances by tap or by timeout,
    /// whichever comes first.
    /// </summary>
    public void WinRankingBegin()
    {
        allScreenCollider.enabled = true;
        m_CurrentRankingStep = eRankingSteps.RS_BEGIN;
        rewardProcessTimer.SetEndTime(2.0f);
        rewardProcessTimer.SetTimesUpWork(DoNextRankingStep);
        rewardProcessTimer.EnableTimer(true);
        rewardProcessTimer.StartTimer();
    }

    private void OnNextRankingStep(GameObject obj)
    {
        // In the first battle, taps are ignored, and only the timer and the partner-completion
        // event move the sequence on.
        if (DataStore.player.newbie == (int)NewbieStep.FirstBattle)     // first battle
        {
            return;
        }
        DoNextRankingStep();
    }

    // Do next ranking step.
    private void DoNextRankingStep()
    {
        // Covers RS_MAX, the value held before WinRankingBegin, so a stray call before the
        // sequence starts does nothing.
        if (m_CurrentRankingStep > eRankingSteps.RS_FINISH)
        {
            return;         // Not will happen.
        }

        // The timer is stopped on every advance, so a tap and a timeout cannot both advance the
        // same step; only RS_SHOW_WIN restarts it.
        rewardProcessTimer.StopTimer();

        // Special judge for RS_GET_PARTNER, should show every partner step by step.
        if (m_CurrentRankingStep == eRankingSteps.RS_GET_PARTNER)
        {
            // While partners remain, each call only reveals the next one and stays on
            // RS_GET_PARTNER. Once all are shown, the next call moves on to RS_FINISH and returns
            // to the map.
            if (getPartnerController.hadShowTotalPartners)
            {
                m_CurrentRankingStep = m_CurrentRankingStep + 1;
            }
            else
            {
                getPartnerController.ShowNextPartner();
                return;
            }
        }
        else
        {
            m_CurrentRankingStep = m_CurrentRankingStep + 1;
        }

        switch (m_CurrentRankingStep)
        {
            // Plays the boss or normal win sound and the provider's win effect, then restarts the
            // timer so the sequence moves on to the partner step unaided.
            case eRankingSteps.RS_SHOW_WIN:
                
				if(myBattleController.m_IsBossFight){
					App.playSound(BossWinClip);
				}else{
					App.playSound(WinClip);
				}
                // Show boss battle win reward effect.
                
				EffectManager.CreateEffect(myBattleController.GetBattleDataProvider().getWinEffect(), this.gameObject);

                rewardProcessTimer.StartTimer();

                break;

            case eRankingSteps.RS_GET_PARTNER:
                // page.3 Show Partners get list and Effect.
                if (PlayDataMgr.Instance.currentGotPartnerIds.Count <= 0)
                {
                    // if have not got partner, we run finished.
                    myBattleController.GoBackToMapPlay();
                    return;
                }
                // Subscribes before starting the display, so completion is not missed; the handler
                // unsubscribes itself when it runs.
                getPartnerController.OnShowGetPartnerCompleted += OnShowGetPartnerCompleted;
                getPartnerController.ShowGetPartner();

                break;

            case eRankingSteps.RS_FINISH:
                // page.4 continue.
                myBattleController.GoBackToMapPlay();
                return;
        }
    }

    public void ReplayNewbiePartnerAni()
    {
        getPartnerController.ReplayNewbiePartnerAni();
    }

    /// <summary>
    /// Unsubscribes before advancing, so each partner display triggers DoNextRankingStep only once.
    /// </summary>
    void OnShowGetPartnerCompleted()
    {
        getPartnerController.OnShowGetPartnerCompleted -= OnShowGetPartnerCompleted;
        DoNextRankingStep();
    }
    #endregion

    /// <summary>
    /// Moves to the next play speed in PlayDataMgr and redraws this class's own speed label.
    /// </summary>
    public void OnPlaySpeedBtnClicked(UILabel speedLabel)
    {
        App.playSound(BtnClip);
        PlayDataMgr.Instance.NextPlaySpeed();
        ResetPlaySpeedLabel();
    }

    /// <summary>
    /// Returns the array itself, not a copy, so callers see its current entries and slots that are
    /// still null.
    /// </summary>
    public EnemyStatusObj[] GetEnemyStatusObjs()
    {
        return enemyStatusObjs;
    }



}
