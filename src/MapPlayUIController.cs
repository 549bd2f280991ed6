/*
 * Drives the map-exploration command bar. It runs the skill and item buttons, a message label, the
 * reward counters, and the step-by-step choice of who acts, what is used and on whom. Button
 * clicks open either the item list or a list of roles that own a partner-targeted active skill.
 * Each pick fills myMapPlayController.m_currentCmdData (command, action ID, target type, target
 * position). _CurrentSelRoleState records which step the shared character list is serving, so a
 * role pick reaches the right handler. When a target is fixed, or an all-targets skill is
 * confirmed in messageDialog, UserSelActionCompleted hands the finished command to
 * DoActionCommand.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapPlayUIController : MonoBehaviour
{
    /// <summary>
    /// Shared controller whose m_currentCmdData, m_currentActionRoleData and playerRoleDatas every
    /// flow here reads and writes. The command is built up across several handlers before it is
    /// executed.
    /// </summary>
    public MapPlayController myMapPlayController;
    
    public GameObject gotMoneyLabel;
    public GameObject gotExpLabel;
    public GameObject gotPartnerNumLabel;
    public GameObject menuButton;
    public UILabel msgLabel;
    public CharacterUIController characterUI;
    public ItemUIController itemUI;
    public SkillUIController skillUI;
    public GameObject messageDialog;
    public GameObject msgOKBtn;
    public GameObject msgCancelBtn;
    public GameObject skillButton;
    public GameObject itemButton;
    public UILabel skillBtnLabel;
    public UILabel itemBtnLabel;
    public AudioClip MenuClip;
    
    public float msgDisplayTime = 2f;
    
    /// <summary>
    /// Cached in Awake, which Unity runs before Start. GetComponent returns null when the object
    /// has no UIButton, so EnableMapPlayCommand checks these before use.
    /// </summary>
    private UIButton m_SkillBtn;
    private UIButton m_ItemBtn;

    /// <summary>
    /// Tells which selection the character list is serving. ST_MAX means none: SetSelRoleState only
    /// hides the list for it, and OnCharacterSelBtnClick routes nothing for it.
    /// </summary>
    private enum eSelRoleStates
    {
        ST_SEL_USE_SKILL_ROLE,
        ST_SEL_SKILL_EFFECTED_ROLE,
        ST_SEL_ITEM_EFFECTED_ROLE,
        ST_MAX
    }
    private eSelRoleStates _CurrentSelRoleState = eSelRoleStates.ST_MAX;

    void Start()
    {
        // The menu button is wired only when newbie equals 99. For any other value the button's
        // parent object is deactivated instead.
        if (DataStore.player.newbie == 99)
        {
            UIEventListener.Get(menuButton).onClick = OnMenuButtonClick;
        }
        else
        {
            menuButton.transform.parent.gameObject.SetActive(false);
        }
        UIEventListener.Get(skillButton).onClick = OnSkillButtonClick;
        UIEventListener.Get(itemButton).onClick = OnItemButtonClick;
        UIEventListener.Get(msgOKBtn).onClick = OnClickOKUseSkillToAll;
        UIEventListener.Get(msgCancelBtn).onClick = OnClickCancelUseSkillToAll;
        
        // These subscriptions are what move the selection flow forward. Each item, role or skill
        // pick arrives here through these events, not through direct calls.
        itemUI.OnItemClicked += OnItemSelBtnClick;
        itemUI.OnCancelClicked += OnItemCancelBtnClick;
        itemUI.EnableFlash(false);
        
        characterUI.OnCancelSelCharacter += OnCharacterCancelBtnClick;
        characterUI.OnSelCharacter += OnCharacterSelBtnClick;
        
        skillUI.OnSkillCanceled += OnSkillCancelBtnClick;
        skillUI.OnSkillSelected += OnSkillSelBtnClick;
        
        // Counters are filled once from PlayDataMgr. Only money has a public setter for later
        // updates.
        SetHadGotRewards();
    }
    
    void Awake()
    {
        m_SkillBtn = skillButton.GetComponent<UIButton>();
        m_ItemBtn = itemButton.GetComponent<UIButton>();
    }
    
    /// <summary>
    /// When enabling, the item button comes on, and the skill button depends on whether the acting
    /// role carries ET_SILENCE. This branch reads m_currentActionRoleData without a null check, so
    /// it must be set before enable is true. When disabling, both labels turn gray and both buttons
    /// are turned off.
    /// </summary>
    public void EnableMapPlayCommand(bool enable)
    {
        if (m_ItemBtn != null)
            m_ItemBtn.isEnabled = enable;

        if (enable)
        {
            itemBtnLabel.color = Color.white;
            
            RoleData roleData = myMapPlayController.m_currentActionRoleData;
            if (roleData.EffectExists(BattlePlayCommonDefine.eEffectType.ET_SILENCE))
            {
                // 禁止技能使用
                skillBtnLabel.color = Color.gray;
                if (m_SkillBtn != null)
                    m_SkillBtn.isEnabled = false;
            }
            else
            {
                // 还是可以使用技能
                skillBtnLabel.color = Color.white;
                if (m_SkillBtn != null)
                    m_SkillBtn.isEnabled = true;
            }
        }
        else
        {
            skillBtnLabel.color = Color.gray;
            itemBtnLabel.color = Color.gray;
            if (m_SkillBtn != null)
                m_SkillBtn.isEnabled = false;
        }
    }

	void Update ()
    {
	
	}
    
    
    void OnDestroy()
    {
        itemUI.OnItemClicked -= OnItemSelBtnClick;
        itemUI.OnCancelClicked -= OnItemCancelBtnClick;
    }
    
    private void SetHadGotRewards()
    {
        SetGotMoney(PlayDataMgr.Instance.gotMoney);
        SetGotExp(PlayDataMgr.Instance.gotExp);
        // The partner counter shows how many IDs are in gotPartnerIDs; for example, three IDs
        // display as "3".
        SetGotPartner(PlayDataMgr.Instance.gotPartnerIDs.Count);
    }
    
    public void SetGotMoney(int iMoney)
    {
        gotMoneyLabel.GetComponent<UILabel>().text = iMoney.ToString();
    }
    
    private void SetGotExp(int iExp)
    {
        gotExpLabel.GetComponent<UILabel>().text = iExp.ToString();
    }
    
    private void SetGotPartner(int iNum)
    {
        gotPartnerNumLabel.GetComponent<UILabel>().text = iNum.ToString();
    }
    
    /// <summary>
    /// Replaces the whole text and skips a missing label through Unity's object bool test.
    /// AddCurrentMessage, ClearCurrentMessage and IsCurrentMsgEmpty have no such check and expect
    /// msgLabel to be assigned.
    /// </summary>
    public void SetCurrentMessage(string sMsg)
    {
        if (msgLabel)
        {
            msgLabel.text = sMsg;
        }
    }
    
    /// <summary>
    /// A newline goes in only when text already exists, so the first message has no leading break.
    /// For example, "A" followed by adding "B" gives "A\nB".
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
    
    public bool IsCurrentMsgEmpty()
    {
        if (msgLabel.text.Length == 0)
        {
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Rebuilds the character list with each role that can receive the item whose table ID
    /// OnItemSelBtnClick stored in iActinoID. Returns true when at least one role was added.
    /// Returns false when none qualify, or after logging an error when no use-item data matches the
    /// ID.
    /// </summary>
    private bool ShowItemTargetRoles()
    {
        characterUI.ClearAllCharacterItems();
        bool bShow = false;
        
        BattlePlayCommonDefine.UseItemData useItemData = PlayDataMgr.Instance.GetUseItemDataByID(myMapPlayController.m_currentCmdData.iActinoID);
        if (useItemData == null)
        {
            Debug.LogError("Can't find useItemData id=" + myMapPlayController.m_currentCmdData.iActinoID);
            return false;
        }
                
        
        RoleData[] roles = myMapPlayController.playerRoleDatas;
        for (uint i = 0; i < roles.Length; ++i)
        {
            RoleData role = roles[i];
            if (role == null)
                continue;
            bool bCanBeTarget = ItemEffectMgr.Instance.RoleCanBeItemTarget(role, useItemData.itemInfoTabData);
            if (bCanBeTarget)
            {
                bShow = true;
                // When Function equals 2 the entry shows an MP bar; any other value shows an HP
                // bar.
                if (useItemData.itemInfoTabData.Function == 2)
                {
                    characterUI.AddCharacter(role, CharacterItemObjController.eHPBarStyle.SHOW_MP);
                }
                else
                {
                    characterUI.AddCharacter(role, CharacterItemObjController.eHPBarStyle.SHOW_HP);
                }
            }
        }
        
        return bShow;
    }
    
    /// <summary>
    /// Collects living roles (HP above 0) that own at least one active skill targeting STT_PARTNER.
    /// Only these are offered as skill users on the map. The list is replaced through LoadRoleDatas
    /// with no bar, rather than cleared and added entry by entry.
    /// </summary>
    private bool ShowRolesWhoCanUseSkill()
    {
        List<RoleData> selRoles = new List<RoleData>();
        foreach (RoleData roleData in myMapPlayController.playerRoleDatas)
        {
            if (roleData == null || roleData.HP <= 0)
                continue;
            
            bool bSelThisRole = false;
            foreach (SkillTableData skillTableData in roleData.roleSkillDatas)
            {
                if (skillTableData.SkillType == SkillTableType.active &&
                    skillTableData.Target == SkillTargetType.STT_PARTNER)
                {
                    bSelThisRole = true;
                    break;
                }
            }
            
            if (bSelThisRole)
            {
                selRoles.Add(roleData);
            }
        }
        
        if (selRoles.Count > 0)
        {
            characterUI.LoadRoleDatas(Util.toArray(selRoles), CharacterItemObjController.eHPBarStyle.DO_NOT_SHOW);
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Here iActinoID is a slot index into the acting role's roleSkillDatas, set from data.pos in
    /// OnSkillSelBtnClick, not a table ID. m_currentActionRoleData must already be set, which
    /// SelUseSkillRole does. Matching roles are added with an HP bar, and the return value tells
    /// whether any matched.
    /// </summary>
    private bool ShowSkillTargetRoles()
    {
        characterUI.ClearAllCharacterItems();
        bool bShow = false;
        
        RoleData actionRoleData = myMapPlayController.m_currentActionRoleData;
        SkillTableData skillTableData = actionRoleData.roleSkillDatas[myMapPlayController.m_currentCmdData.iActinoID];
        
        RoleData[] roles = myMapPlayController.playerRoleDatas;
        for (uint i = 0; i < roles.Length; ++i)
        {
            RoleData role = roles[i];
            if (role == null)
                continue;
            bool bCanBeTarget = RoleSkillEffectMgr.Instance.RoleCanBeSkillTarget(role, skillTableData);
            if (bCanBeTarget)
            {
                bShow = true;
                characterUI.AddCharacter(role, CharacterItemObjController.eHPBarStyle.SHOW_HP);
            }
        }
        
        return bShow;
    }
    
    /// <summary>
    /// The new state is stored before the branch, so failure paths still leave it recorded. Success
    /// falls through to show the list. Failure resets the command, posts a message, hides the list
    /// and returns early. The user-selection step replaces the message, while the two target steps
    /// append, so the item or skill description already shown stays above the prompt.
    /// </summary>
    private void SetSelRoleState(eSelRoleStates state)
    {
        _CurrentSelRoleState = state;
        switch (state)
        {
            case eSelRoleStates.ST_SEL_USE_SKILL_ROLE:
                {
                    if (ShowRolesWhoCanUseSkill())
                    {
                        SetCurrentMessage(GlobalString.Msg_ChooseSkillUser);
                        itemUI.ShowItemUI(false);
                    }
                    else
                    {
                        myMapPlayController.m_currentCmdData.Reset();
                        SetCurrentMessage(GlobalString.Msg_NoSkillTarget);
                        characterUI.Show(false);
                        return;
                    }
                }
                break;
            case eSelRoleStates.ST_SEL_ITEM_EFFECTED_ROLE:
                if (ShowItemTargetRoles())
                {
                    AddCurrentMessage(GlobalString.Msg_ChooseItemTarget);
                }
                else
                {
                    myMapPlayController.m_currentCmdData.Reset();
                    AddCurrentMessage(GlobalString.Msg_NotNeedUseItem);
                    characterUI.Show(false);
                    itemUI.ShowItemUI(true);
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
                    myMapPlayController.m_currentCmdData.Reset();
                    AddCurrentMessage(GlobalString.Msg_NoSkillTarget);
                    characterUI.Show(false);
                    return;
                }
                break;
            case eSelRoleStates.ST_MAX:
                characterUI.Show(false);
                return;
        }
        characterUI.Show(true);
    }
    
    void OnMenuButtonClick(GameObject obj)
    {
        App.playSound(MenuClip);
        PlayMenuUI.CreateUI(gameObject);
    }
    
    /// <summary>
    /// The skill flow starts by choosing the user: the item list and character list are hidden
    /// before the user list is built.
    /// </summary>
    void OnSkillButtonClick(GameObject obj)
    {
        itemUI.ShowItemUI(false);
        characterUI.Show(false);
        SetSelRoleState(eSelRoleStates.ST_SEL_USE_SKILL_ROLE);
    }
    
    /// <summary>
    /// In the item flow the acting role is always the main player's role, read through its
    /// RoleSettings. With items present but mainPlayer null, nothing is shown and no message is
    /// set.
    /// </summary>
    void OnItemButtonClick(GameObject obj)
    {
        skillUI.Show(false);
        characterUI.Show(false);
        if (PlayDataMgr.Instance.playerItems.Count > 0)
        {
            if (myMapPlayController.mainPlayer != null)
            {
                RoleSettings roleSettings = myMapPlayController.mainPlayer.GetComponent<RoleSettings>();
                myMapPlayController.m_currentActionRoleData = roleSettings.myRoleController.m_RoleData;
                if (myMapPlayController.m_currentActionRoleData == null)
                {
                    Debug.Log("OnItemButtonClick: Can't find the role data!");
                    return;
                }
                
                itemUI.ShowItemUI(true);
                SetCurrentMessage(GlobalString.Msg_ChooseItem);
            }
        }
        else
        {
            SetCurrentMessage(GlobalString.Msg_NoItme);
        }
    }
    
    /// <summary>
    /// Fills the command with the item's table ID, a partner target and the use-item command. The
    /// item's name and explanation become the message that the target prompt is then appended to.
    /// </summary>
    void OnItemSelBtnClick(BattlePlayCommonDefine.UseItemData data)
    {
        myMapPlayController.m_currentCmdData.iActinoID = data.itemInfoTabData.ID;
        myMapPlayController.m_currentCmdData.eTargetType = BattlePlayCommonDefine.eActionTargetType.AT_PARTNER;
        myMapPlayController.m_currentCmdData.eActionCmd = BattlePlayCommonDefine.eRoleActionCommands.RAC_USE_ITEM;
        ItemData dataStoreData = DataStore.GetItemData(myMapPlayController.m_currentCmdData.iActinoID);
        string sIteminfo = dataStoreData.Name + "\n" + dataStoreData.Explain;
        SetCurrentMessage(sIteminfo);
        // Hidden first, so a failed target search can show the list again.
        itemUI.ShowItemUI(false);
        SetSelRoleState(eSelRoleStates.ST_SEL_ITEM_EFFECTED_ROLE);
    }
    
    void OnItemCancelBtnClick(GameObject obj)
    {
        itemUI.ShowItemUI(false);
        SetSelRoleState(eSelRoleStates.ST_MAX);
        ClearCurrentMessage();
    }
    
    void OnCharacterCancelBtnClick()
    {
        SetSelRoleState(eSelRoleStates.ST_MAX);
        ClearCurrentMessage();
    }
    
    /// <summary>
    /// Routes the pick by the current state, using the role's m_RolePos as an index.
    /// SelUseSkillRole indexes playerRoleDatas with it, so m_RolePos must match the role's slot in
    /// that array. The list is hidden afterwards in every state.
    /// </summary>
    void OnCharacterSelBtnClick(RoleData data)
    {
        switch (_CurrentSelRoleState)
        {
            case eSelRoleStates.ST_SEL_ITEM_EFFECTED_ROLE:
                SelItemEfectedRole((int)data.m_RolePos);
                break;
            case eSelRoleStates.ST_SEL_USE_SKILL_ROLE:
                SelUseSkillRole((int)data.m_RolePos);
                break;
            case eSelRoleStates.ST_SEL_SKILL_EFFECTED_ROLE:
                SelSkillEffectedRole((int)data.m_RolePos);
                break;
        }
        
        characterUI.Show(false);
    }
    
    /// <summary>
    /// The state returns to ST_MAX before the command runs, so a later role pick is not routed back
    /// here.
    /// </summary>
    void SelItemEfectedRole(int iSelIdx)
    {
        itemUI.ShowItemUI(false);
        SetSelRoleState(eSelRoleStates.ST_MAX);
        myMapPlayController.m_currentCmdData.iTargetPos = iSelIdx;
        UserSelActionCompleted();
    }
    
    /// <summary>
    /// Sets the acting role and opens the skill panel with that role's skills. The state stays
    /// ST_SEL_USE_SKILL_ROLE until a skill is chosen.
    /// </summary>
    void SelUseSkillRole(int iSelIdx)
    {
        myMapPlayController.m_currentActionRoleData = myMapPlayController.playerRoleDatas[iSelIdx];
        if (myMapPlayController.m_currentActionRoleData == null)
            return;
        skillUI.Show(true);
        skillUI.LoadAllSkillDatasForMapPlay(myMapPlayController.m_currentActionRoleData);
        SetCurrentMessage(GlobalString.Msg_ChooseSkill);
    }
    
    void SelSkillEffectedRole(int iSelIdx)
    {
        SetSelRoleState(eSelRoleStates.ST_MAX);
        myMapPlayController.m_currentCmdData.iTargetPos = iSelIdx;
        UserSelActionCompleted();
    }
    
    /// <summary>
    /// A target position of -1 stands for all targets, as OnSkillSelBtnClick already set. It is
    /// written again before running the command.
    /// </summary>
    void OnClickOKUseSkillToAll(GameObject obj)
    {
        messageDialog.SetActive(false);
        myMapPlayController.m_currentCmdData.iTargetPos = -1;
        UserSelActionCompleted();
    }
    
    void OnClickCancelUseSkillToAll(GameObject obj)
    {
        messageDialog.SetActive(false);
    }
    
    /// <summary>
    /// Cancelling the skill panel empties the command built so far and clears the message.
    /// </summary>
    void OnSkillCancelBtnClick()
    {
        myMapPlayController.m_currentCmdData.Reset();
        ClearCurrentMessage();
    }
    
    void UserSelActionCompleted()
    {
        myMapPlayController.DoActionCommand();
    }
    
    /// <summary>
    /// Shows the bracketed skill name and its text. If MPCost exceeds the role's MP (for example,
    /// cost 12 with MP 10), a warning is appended and the method returns with the panel still open
    /// and the command untouched. Otherwise the slot index data.pos becomes the action ID.
    /// </summary>
    void OnSkillSelBtnClick(BattlePlayCommonDefine.SkillItemData data)
    {
        RoleData roleData = myMapPlayController.m_currentActionRoleData;
        SkillTableData skillTableData = roleData.roleSkillDatas[data.pos];
        string sSkillInfo = string.Format(GlobalString.Symbol_SquareBrackets, skillTableData.Name) + "\n" + skillTableData.SkillText;
        SetCurrentMessage(sSkillInfo);
        if (skillTableData.MPCost > roleData.MP)
        {
            AddCurrentMessage(GlobalString.Msg_NotEnoughMP);
            return;
        }

        myMapPlayController.m_currentCmdData.eActionCmd = BattlePlayCommonDefine.eRoleActionCommands.RAC_USE_SKILL;
        myMapPlayController.m_currentCmdData.iActinoID = data.pos;
        skillUI.Show(false);
        string sMsg = string.Empty;
        // The target type follows the skill's Target: STT_PARTNER means partners, and any other
        // value means enemies. The matching confirmation text is picked at the same time.
        if (skillTableData.Target == SkillTargetType.STT_PARTNER)
        {
            myMapPlayController.m_currentCmdData.eTargetType = BattlePlayCommonDefine.eActionTargetType.AT_PARTNER;
            sMsg = GlobalString.Msg_SureToUseSKillToAllPartners;
        }
        else
        {
            myMapPlayController.m_currentCmdData.eTargetType = BattlePlayCommonDefine.eActionTargetType.AT_ENEMY;
            sMsg = GlobalString.Msg_SureToUseSKillToAllEnemys;
        }
        
        // All-targets skills skip role selection and ask for confirmation in messageDialog; its OK
        // button runs the command. Other skills open the target list.
        if (skillTableData.Amount == SkillAmountType.SAT_TARGET_TO_ALL)
        {
            myMapPlayController.m_currentCmdData.iTargetPos = -1;
            AddCurrentMessage(sMsg);
            messageDialog.SetActive(true);
        }
        else
        {
            SetSelRoleState(eSelRoleStates.ST_SEL_SKILL_EFFECTED_ROLE);
        }
    }
}
