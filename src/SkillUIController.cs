/*
 * Builds a scrollable grid of skill buttons for a RoleData in three modes. The battle mode shows
 * active skills, with a newbie variant at positions 0 and 3. The map-play mode shows active skills
 * that target a partner. The display mode shows the normal skills from the skill table, the friend
 * skill at position 4 and the leader skill at position 5, with masks on skills not yet learned.
 * Each load clears the old items, loads the prefab if needed and adds items through AddSkillItem
 * or AddNewbieSkillItem, which keep the GameObject and controller lists in step. Every item's
 * selection goes to SkillSelected, which lights up only the clicked item and raises
 * OnSkillSelected. Cancel plays a sound, hides the object and raises OnSkillCanceled.
 */
using UnityEngine;
using System.Collections.Generic;  //Dictionary, List

public class SkillUIController : MonoBehaviour {
    #region custom_event_define
    public event DelegateDefine.DelegateSkillItemDataReturnVoid OnSkillSelected;
    public event DelegateDefine.DelegateVoidReturnVoid OnSkillCanceled;
    #endregion

    GameObject skillItemPrefab;
    /// <summary>
    /// Kept index-aligned with skillItemControllers: both add methods append to both lists, and
    /// ClearAllSkillItems empties both.
    /// </summary>
    List<GameObject> skillItemList = new List<GameObject>();
    List<SkillItemObjController> skillItemControllers = new List<SkillItemObjController>();

    public UIGrid myGrid; 
    public GameObject skillCaneclBtn;  //取消按钮
    public UIScrollView myScrollView;
    public GameObject SlideBg;                //滑动时的触发background
    public AudioClip SlideSound;
    public AudioClip BtnSound;
    public AudioClip CloseSound;

    void Start() {
        // Uses assignment, so any handler set earlier on the button is replaced.
        UIEventListener.Get(skillCaneclBtn).onClick = OnSkillCancelClicked;
        if (SlideBg != null)
        {
            // The slide sound for the background is attached once here, not on every load.
            SlideBg.AddComponent<SlideSound>().Init(myScrollView, BtnSound, SlideSound);
        }
    }

    void OnEnable()
    {
        myScrollView.ResetPosition();
    }

    public void LoadAllSkillDatas(RoleData data)
    {
        ClearAllSkillItems();
        if (skillItemPrefab == null) {
            skillItemPrefab = Resources.Load<GameObject>("UI/Common/SkillItemObj");
        }
        // The loop index is passed as pos, so skipped entries leave gaps. For example, [passive,
        // active, null, active] gives items with pos 1 and 3.
        for (int i = 0; i < data.roleSkillDatas.Length; ++i) {
            if (data.roleSkillDatas[i] == null) {
                continue;
            }
            if (data.roleSkillDatas[i].SkillType == SkillTableType.active){
                if (DataStore.player.newbie == 3)
                {
                    // While DataStore.player.newbie equals 3, only active skills at index 0 or 3
                    // get the newbie handler.
                    if (i == 0 || i == 3)
                    {
                        AddNewbieSkillItem(data.roleSkillDatas[i], data.MP, i);
                    }
                    else
                    {
                        AddSkillItem(data.roleSkillDatas[i], data.MP, i);
                    }
                }
                else
                {
                    AddSkillItem(data.roleSkillDatas[i], data.MP, i);
                }
            }
        }
        myGrid.repositionNow = true;
    }

    public void LoadAllSkillDatasForMapPlay(RoleData data)
    {
        ClearAllSkillItems();
        if (skillItemPrefab == null) {
            skillItemPrefab = Resources.Load<GameObject>("UI/Common/SkillItemObj");
        }
        for (int i = 0; i < data.roleSkillDatas.Length; ++i) {
            if (data.roleSkillDatas[i] == null) {
                continue;
            }
            // A skill needs both conditions, being active and targeting a partner, to be listed.
            if (data.roleSkillDatas[i].SkillType == SkillTableType.active && data.roleSkillDatas[i].Target == SkillTargetType.STT_TO_PARTNER) {
                AddSkillItem(data.roleSkillDatas[i], data.MP, i);
            }
        }
        myGrid.repositionNow = true;
    }



    public void LoadAllSKillDatasForNonPlayUI(RoleData data) {
        ClearAllSkillItems();
        if (skillItemPrefab == null) {
            skillItemPrefab = Resources.Load<GameObject>("UI/Common/SkillItemObj");
        }
        // The skills come from the character skill table for the card's SkillGroupIdx, not from
        // roleSkillDatas. The RoleData supplies only MP and learned state.
        CharacterSkill characterSkill = DataStore.GetCharacterSkillData(data.m_CardInfo.data.SkillGroupIdx);
        SkillTableData skillData = null;
        SkillItemObjController itemController = null;
        for (int i = 0; i < characterSkill.NormalSkill.Length; ++i) {
            skillData = DataStore.GetSkillTableData(characterSkill.NormalSkill[i].SkillID);
            // A missing table entry is skipped, but i still counts up, so pos always matches the
            // NormalSkill index.
            if (skillData == null) {
                continue;
            }
            itemController = AddSkillItem(skillData, data.MP, i);
            // Whether a skill is learned is looked up by the same position that was given to the
            // item.
            if (!data.m_CardInfo.HadLearnedSkillAtPos(i)) {
                itemController.ShowNotLearnedMask();
            }
        }
        skillData = DataStore.GetSkillTableData(characterSkill.FriendSkillID);
        if (skillData != null) {
            itemController = AddSkillItem(skillData, data.MP, 4); //for friend skill  force pos=4
            // The friend skill's learned state is checked at slot 4.
            if (!data.m_CardInfo.HadLearnedSkillAtPos(4)) {
                itemController.ShowNotLearnedMask();
            }
        }

        skillData = DataStore.GetSkillTableData(data.m_CardInfo.data.LeaderSkill);
        // The leader skill is never masked. When it is missing, an error is logged with the card
        // ID and no item is added.
        if (skillData == null) {
            Debug.LogError("Leader skilldata is null, roleID=" + data.m_CardInfo.ID);
        }
        else {
            AddSkillItem(skillData, data.MP, 5);  //for leader skill force pos = 5
        }
        myGrid.repositionNow = true;
    }

    void ClearAllSkillItems()
    {
        foreach (GameObject go in skillItemList) {
            Destroy(go); //avoid storage leak;
        }
        skillItemList.Clear();
        skillItemControllers.Clear();
        myGrid.repositionNow = true;
    }

    //pos 为0，1，2，……
    SkillItemObjController AddNewbieSkillItem(SkillTableData data, int currentMP, int pos)
    {
        if (data == null) {
            Debug.LogError("SkillTableData is null at pos=" + pos);
            return null;
        }
        BattlePlayCommonDefine.SkillItemData itemData = new BattlePlayCommonDefine.SkillItemData();
        itemData.pos = pos;
        itemData.data = data;
        itemData.currentMP = currentMP;
        GameObject newObj = NGUITools.AddChild(myGrid.gameObject, skillItemPrefab);
        // The object and its controller go into both lists at once, so their indexes match.
        skillItemList.Add(newObj);
        SkillItemObjController controller = newObj.GetComponent<SkillItemObjController>();
        skillItemControllers.Add(controller);
        controller.OnSkillSelected += (BattlePlayCommonDefine.SkillItemData skillitemData, GameObject gameobj) =>
        {
            // Runs the normal selection first, then moves the newbie guide on.
            SkillSelected(skillitemData, gameobj);
            NewbieView.RunNextNewbie(NewbieUIKind.BattleScene);
        };
        // Each item gets its own slide-sound component.
        newObj.AddComponent<SlideSound>().Init(myScrollView, BtnSound, SlideSound);
        // SetData runs after the handler is attached and the item is registered.
        controller.SetData(itemData);
        return controller;
    }

    //pos 为0，1，2，……
    SkillItemObjController AddSkillItem(SkillTableData data, int currentMP, int pos) 
    {
        if (data == null) {
            Debug.LogError("SkillTableData is null at pos=" + pos);
            return null;
        }
        BattlePlayCommonDefine.SkillItemData itemData = new BattlePlayCommonDefine.SkillItemData();
        itemData.pos = pos;
        itemData.data = data;
        itemData.currentMP = currentMP;
        GameObject newObj = NGUITools.AddChild(myGrid.gameObject, skillItemPrefab);
        skillItemList.Add(newObj);
        SkillItemObjController controller = newObj.GetComponent<SkillItemObjController>();
        skillItemControllers.Add(controller);
        controller.OnSkillSelected += SkillSelected;
        newObj.AddComponent<SlideSound>().Init(myScrollView, BtnSound, SlideSound);
        controller.SetData(itemData);
        return controller;
    }

    public BattlePlayCommonDefine.SkillItemData SelFirstOne()
    {
        // Returns null when the list is empty. Otherwise it selects the first item added and
        // returns its data.
        if (skillItemList.Count <= 0) {
            return null;
        }
        GameObject obj = skillItemList[0];
        SkillItemObjController controller = obj.GetComponent<SkillItemObjController>();
        BattlePlayCommonDefine.SkillItemData data = controller.GetMySkillItemData();
        SkillSelected(data, obj);
        // Scrolls back to the start after the selection.
        myScrollView.ResetPosition();
        return data;
    }

    public void Show(bool show)
    {
        gameObject.SetActive(show);
    }

    void SkillSelected(BattlePlayCommonDefine.SkillItemData data, GameObject obj)
    {
        // Compares by GameObject, so only the matching item flashes and every other item is turned
        // off.
        skillItemControllers.ForEach((SkillItemObjController controller) => {
            if (controller.gameObject == obj) {
                controller.SetFlashActive(true);
            }
            else {
                controller.SetFlashActive(false);
            }
        });

        if (OnSkillSelected != null)
        {
            OnSkillSelected(data);
        }
    }

    void OnSkillCancelClicked(GameObject obj)
    {
        App.playSound(CloseSound);
        Show(false);
        if (OnSkillCanceled != null) {
            OnSkillCanceled();
        }
    }
}
