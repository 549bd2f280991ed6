/*
 * Shows a friend's mercenary in detail and lets the player invite it or back out. CreateShowData
 * instantiates the prefab under the given parent, or under "UI Root" when none is given. SetData
 * fills the icon, frame, stars, name, level and skill list, and keeps the MercenaryData. Picking a
 * skill in the embedded SkillUIController writes its name and intro into the two labels. Invite
 * raises OnInvite with the stored MercenaryData, and Abort raises OnAbort; each plays its own clip
 * first.
 */
using UnityEngine;

/// <summary>
/// 显示好友代理人的详细信息
/// </summary>
public class FriendInviteUI : MonoBehaviour {
    #region custom_event_define
    public event DelegateDefine.DelegateMercenaryDataReturnVoid OnInvite;
    public event DelegateDefine.DelegateVoidReturnVoid OnAbort;
    #endregion

    public UITexture    characterIcon;
    public UISprite     frameSp;
    public SkillUIController    skillUIController;
    public UILabel      lvLabel;
    public UILabel      skillNameLabel;
    public UILabel      skillInfoLabel;
    public GameObject   abortBtn;
    public GameObject   inviteBtn;
    public StarGroup    RankGroup;
    public UILabel      playerName;
    public AudioClip InviteBtnClip;
    public AudioClip AbortBtnClip;

    /// <summary>
    /// Set only by SetData. It stays null until then, so an invite before SetData passes null.
    /// </summary>
    MercenaryData   m_MercenaryData;

    void Start() {
        UIEventListener.Get(inviteBtn).onClick = OnInviteBtnClicked;
        UIEventListener.Get(abortBtn).onClick = OnAbortBtnClicked;
    }

    public static FriendInviteUI CreateShowData(GameObject inputParent = null)
    {
        GameObject parent = inputParent;
        if (parent == null) {
            // Falls back to finding the root object by name.
            parent = GameObject.Find("UI Root");
        }
        GameObject prefabObj = Resources.Load<GameObject>("UI/Common/FriendInviteUI");
        GameObject newObj = NGUITools.AddChild(parent, prefabObj);
        FriendInviteUI controller = newObj.GetComponent<FriendInviteUI>();
        return controller;
    }

    void Update () {
	
	}

    public void SetData(MercenaryData mercenaryData, RoleData roleData)
    {
        m_MercenaryData = mercenaryData;
        // The icon, frame and level come from roleData, while the stars come from
        // mercenaryData.leaderInfo.
        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, roleData.m_CardInfo.data.RoleTextureName, characterIcon);
        CardDataController.SetFrame(eFrameSpKind.card, roleData.m_CardInfo.data.Rank, frameSp);
        RankGroup.SetCardRankSp(mercenaryData.leaderInfo.data);
        playerName.text = mercenaryData.playerName;
        lvLabel.text = roleData.m_CardInfo.Lv.ToString();
        // Subscribing before the load and SelFirstOne below means the first skill's name and intro
        // are filled in right away.
        skillUIController.OnSkillSelected += OnSkillClicked;
        skillUIController.LoadAllSKillDatasForNonPlayUI(roleData);
        // Raises OnSkillSelected for the first skill, which reaches OnSkillClicked.
        skillUIController.SelFirstOne();
    }

    void OnSkillClicked(BattlePlayCommonDefine.SkillItemData data)
    {
        skillNameLabel.text = data.data.Name;
        skillInfoLabel.text = data.data.Intro;
    }

    void OnInviteBtnClicked(GameObject obj)
    {
        App.playSound(InviteBtnClip);

        if (OnInvite != null) {
            OnInvite(m_MercenaryData);
        }
    }

    void OnAbortBtnClicked(GameObject obj)
    {
        App.playSound(AbortBtnClip);

        if (OnAbort != null) {
            OnAbort();
        }
    }
}
