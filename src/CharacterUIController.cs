/*
 * Builds a scrollable grid of character items from RoleData and reports which one the player
 * picks. Each item's GameObject and controller are kept in two parallel lists that are filled and
 * cleared together. Every item's OnRoleSelected leads to OnCharacterSelected, which lights up only
 * the clicked item and raises OnSelCharacter. The newbie variant also stops the list from being
 * dragged and moves the newbie guide to its next step after a pick. The cancel button plays a
 * sound, hides this object, then raises OnCancelSelCharacter.
 */
using UnityEngine;
using System.Collections.Generic;  //Dictionary, List

public class CharacterUIController : MonoBehaviour {
    #region custom_event_define
    public event DelegateDefine.DelegateRoleDataReturnVoid OnSelCharacter;
    public event DelegateDefine.DelegateVoidReturnVoid OnCancelSelCharacter;
    #endregion

    public GameObject characterCancelBtn;  //取消按钮
    public UIGrid myGrid;
    public UIScrollView myScrollView;
    public GameObject SlideBg;                //滑动时的触发background
    public AudioClip SlideSound;
    public AudioClip BtnSound;
    public AudioClip CloseSound;

    /// <summary>
    /// Loaded from Resources on the first add and reused for every later item.
    /// </summary>
    GameObject characterItemPrefab;

    /// <summary>
    /// Kept index-aligned with characterItemController: both add methods append to both lists, and
    /// ClearAllCharacterItems empties both.
    /// </summary>
    List<GameObject> characterItemList = new List<GameObject>();
    List<CharacterItemObjController> characterItemController = new List<CharacterItemObjController>();

    void Start() {
        // Uses assignment, so any handler set earlier on the button is replaced.
        UIEventListener.Get(characterCancelBtn).onClick = OnCancelBtnClicked;
    }

    void OnEnable() {
        // Scrolls back to the start every time the panel is re-enabled.
        myScrollView.ResetPosition();
    }

    public void LoadRoleDatas(RoleData[] roleDatas, CharacterItemObjController.eHPBarStyle showStyle)
    {
        // Clearing first makes each load replace the list instead of appending to it. Null entries
        // are skipped, so an array of 3 with a null in the middle gives 2 items.
        ClearAllCharacterItems();
        for (int i = 0; i < roleDatas.Length; ++i) {
            if (roleDatas[i] != null) {
                AddCharacter(roleDatas[i], showStyle);
            }
        }

        // The test uses the array length, so an array holding only nulls still reaches this line.
        if (SlideBg != null && roleDatas.Length > 0) {
            SlideBg.AddComponent<SlideSound>().Init(myScrollView, BtnSound, SlideSound);
        }
    }

    public void ClearAllCharacterItems()
    {
        foreach (GameObject go in characterItemList) {
            // Unity's Destroy is deferred to the end of the frame, so the lists are cleared here
            // instead of relying on the objects being gone.
            Destroy(go);
        }
        characterItemList.Clear();
        characterItemController.Clear();
        // Makes the grid lay out its children again on its next update.
        myGrid.repositionNow = true;
    }

    public  void AddNewbieCharacter(RoleData data, CharacterItemObjController.eHPBarStyle showStyle)
    {
        if (characterItemPrefab == null) {
            characterItemPrefab = Resources.Load<GameObject>("UI/Common/CharacterItemObj");
        }
        GameObject newObj = NGUITools.AddChild(myGrid.gameObject, characterItemPrefab);

        CharacterItemObjController controller = newObj.GetComponent<CharacterItemObjController>();
        controller.SetData(data, showStyle);
        // Uses a lambda so that selection can also advance the newbie guide. Because it is a
        // lambda, it cannot be removed later with -=.
        controller.OnRoleSelected += (RoleData roleData, GameObject gameObj) => {
            OnCharacterSelected(roleData, gameObj);
            NewbieView.JumpNextStep(NewbieUIKind.BattleScene);
        };

        // Turns off every drag forwarder on the item, so dragging it does not scroll the list.
        UIDragScrollView[] dragViews = newObj.GetComponentsInChildren<UIDragScrollView>();
        foreach (var obj in dragViews) {
            obj.enabled = false;
        }
        // Looks two levels up from the item, the grid's parent, for a UIScrollView and disables it
        // if one is there.
        UIScrollView parentScrollView = newObj.transform.parent.parent.gameObject.GetComponent<UIScrollView>();
        if (parentScrollView) {
            parentScrollView.enabled = false;
        }

        newObj.AddComponent<SlideSound>().Init(myScrollView, BtnSound, SlideSound);

        characterItemList.Add(newObj);
        characterItemController.Add(controller);
    }

    public  void AddCharacter(RoleData data, CharacterItemObjController.eHPBarStyle showStyle)
    {
        if (characterItemPrefab == null) {
            characterItemPrefab = Resources.Load<GameObject>("UI/Common/CharacterItemObj");
        }
        GameObject newObj = NGUITools.AddChild(myGrid.gameObject, characterItemPrefab);

        CharacterItemObjController controller = newObj.GetComponent<CharacterItemObjController>();
        controller.SetData(data, showStyle);
        controller.OnRoleSelected += OnCharacterSelected;
        newObj.AddComponent<SlideSound>().Init(myScrollView, BtnSound, SlideSound);

        characterItemList.Add(newObj);
        characterItemController.Add(controller);
    }

    /// <summary>
    /// Returns the first item added, or null when the list is empty.
    /// </summary>
    public GameObject GetNebieFirstObj()
    {
        if (characterItemList.Count > 0) {
            return characterItemList[0];
        }

        return null;
    }

    public void SelFirstOne()
    {
        // An empty list does nothing and raises no event.
        if (characterItemList.Count <= 0) {
            return;
        }
        GameObject obj = characterItemList[0];
        CharacterItemObjController controller = obj.GetComponent<CharacterItemObjController>();
        RoleData data = controller.GetMyRoleData();
        // Goes through the same path as a click, so the first item lights up and OnSelCharacter
        // gets its data.
        OnCharacterSelected(data, obj);
    }

    public void Show(bool show) {
        gameObject.SetActive(show);
    }

    void OnCharacterSelected(RoleData data, GameObject obj)
    {
        // Compares by GameObject, so only the matching item flashes. If obj is not in the list,
        // every item is turned off.
        characterItemController.ForEach((CharacterItemObjController controller) => {
            if (controller.gameObject == obj) {
                controller.SetFlashActive(true);
            }
            else {
                controller.SetFlashActive(false);
            }
        });

        if (OnSelCharacter != null) {
            OnSelCharacter(data);
        }
    }

    void OnCancelBtnClicked(GameObject obj)
    {
        App.playSound(CloseSound);
        Show(false);
        if (OnCancelSelCharacter != null) {
            OnCancelSelCharacter();
        }
    }
}
