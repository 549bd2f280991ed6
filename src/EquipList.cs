/*
 * Shows the equipment a card can wear in one slot as a scrolling list of rows, with an extra row
 * on top for the piece already worn there. CreateShowData instantiates the prefab once under the
 * UI root, keeps it in a static field, and stores the card serial and slot; later calls only
 * reactivate it. Each page build runs RenewPage, which gathers the worn items and fills
 * mEquipmentList with filtered, sorted equipment. CreateListObj then replaces the grid rows. Row
 * buttons route by item serial to the level-up, refine, put-on and hint handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EquipList : MonoBehaviour
{
    public UISprite SpBg;                                       //背景面板
    public UITexture BgTexture;                                 //背景
    public UIScrollView ScrollViewObj;                          //捲軸
    public UIGrid GridObj;                                      //列表生成
    public GameObject ListChildObj;                             //列表子項目
    /// <summary>
    /// Row for the currently worn item, created once in CreateSelfEquipObj and reused. It is a
    /// child of the list rather than the grid, so ClearListObj and grid repositioning never touch
    /// it.
    /// </summary>
    private EquipCardListChild SelfEquipObj;                   //自身裝備項目物件
    /// <summary>
    /// When a worn item exists, the self row takes the top area, so the panel clip region shrinks
    /// to EQUIP_RANGE and the background to BG_Length. Without one, the ORI_ values restore the
    /// full-height list. NGUI reads the Vector4 as centre x, centre y, width, height.
    /// </summary>
    readonly Vector4 ORI_EQUIP_RANGE = new Vector4(0, -26.6f,
                                617, 708.3f);                   //原本顯示區塊
    readonly Vector4 EQUIP_RANGE = new Vector4(0, -96.1f,
                                617, 560);                      //當前顯示區塊
    readonly int ORI_BG_Length = 717;                           //原本BG長度
    readonly int BG_Length = 570;                               //當前BG長度

    public UnityEngine.Vector3 SelfEquipmentPos = new UnityEngine.Vector3(36.67079f, 241.1104f, 0);
        
    public UIPanel mEquipListPanel;
    /// <summary>
    /// Single shared instance used by the static methods. OnDestroy clears it, so the next
    /// CreateShowData loads the prefab again.
    /// </summary>
    private static EquipList equiplist;
    /// <summary>
    /// Filtered and sorted items shown as grid rows; SetListData replaces it on every page build.
    /// </summary>
    private List<ItemInfo> mEquipmentList = new List<ItemInfo>();
    /// <summary>
    /// Grid row objects, each named with its item serial so DelTargetChild can find it by name.
    /// </summary>
    private List<GameObject> mChildGroup = new List<GameObject>();
    private IView view;
    /// <summary>
    /// Slot being changed and the owning card serial. Both are -1 until CreateShowData sets them,
    /// and PutOnEpuip refuses a slot or serial of -1.
    /// </summary>
    private int mPartIdx = -1;
    private int mCardSerial = -1;
    private NewbieObject _newbieObject;

    /// <summary>
    /// Registers preload as the view's loading routine and OnShow for later showings. It also
    /// caches the guide component that CreateSelfEquipObj and CreateListObj hand buttons to.
    /// </summary>
    void Awake()
    {
        this.view = new View(gameObject,
                             GlobalString.SelectEquipment,
                             null,
                             preload());
        this.view.OnShow += this.OnShow;

        //有指引UI物件時找出第一次註冊的Component.
        this._newbieObject = this.gameObject.GetComponent<NewbieObject>();
    }

    void OnDestroy()
    {
        equiplist = null;
    }

    /// <summary>
    /// Polls each frame until the background callback has fired, then defers the first ShowList to
    /// the next frame, so the list is built after loading and not during Awake.
    /// </summary>
    private IEnumerator preload()
    {
        bool backgroundLoaded = false;
        AssetLoader.loadUiBackground("UI_bg_items", texture =>
        {
            BgTexture.mainTexture = texture;
            backgroundLoaded = true;
        });
        while (!backgroundLoaded)
        {
            yield return null;
        }

        App.runAtNextFrame(this.ShowList);

        yield break;
    }

    /// <summary>
    /// Rebuilds the whole page on every showing so rows reflect current player data. Unlike
    /// ShowList, it does not rerun the guide.
    /// </summary>
    private void OnShow()
    {
        if (this.gameObject)
        {
            this.gameObject.SetActive(true);
        }
        RenewPage();

        ScrollViewObj.ResetPosition();
        CreateListObj();
        GridObj.Reposition();
    }

    //set data
    private void SetListData(CardInfo info, int partIdx, ItemInfo[] baseIDgroup)
    {
        // All sub slots share one equipment kind, so any index at or above Sub1 filters by Sub1.
        // The real index is still passed to CheckEquipShow, which needs to know the exact slot.
        int partKind = partIdx;
        if (partKind >= (int)eEquipPart.Sub1)
        {
            partKind = (int)eEquipPart.Sub1;
        }

        // Cleared first, so when the player owns no items the list stays empty after the early
        // return.
        mEquipmentList.Clear();

        List<ItemInfo> addlist = new List<ItemInfo>();

        //add equipment
        if (DataStore.player.Items.Count == 0)
        {
            return;
        }

        // Keeps only pieces that have item data of the equipment category, have equipment data,
        // match the slot's kind, and are accepted by CheckEquipShow.
        foreach (var item in DataStore.player.Items)
        {
            if (item.Value.itemData == null || item.Value.itemData.Category != (int)eItemType.Equipment)
            {
                continue;
            }

            if (item.Value.equipmentData == null)
            {
                Util.Log("EquipmentData ID = {0} is null", item.Value.ID);
                continue;
            }

            if (item.Value.equipmentData.Kind != partKind)
                continue;

            //如果裝備使用者(Holder)已經穿在身上,就不能顯示在列表上
            if (CheckEquipShow(partIdx, baseIDgroup, item.Value) == false)
            {
                continue;
            }

            addlist.Add(item.Value.clone());
        }

        //sort step 1 holder / 2 frendship / 3 base
        addlist.Sort((ItemInfo a, ItemInfo b) => {
            if ((a.SubData.Holder > 0) && (b.SubData.Holder == 0))
            {
                return -1;
            }
            if ((a.SubData.Holder == 0) && (b.SubData.Holder > 0))
            {
                return 1;
            }
            
            if (info.CheckEquipFrendship(a) && info.CheckEquipFrendship(b)==false)
            {
                return -1;
            }
            if (info.CheckEquipFrendship(a) == false && info.CheckEquipFrendship(b))
            {
                return 1;
            }

            return SortCardEquipList(a, b);
        });
        
        mEquipmentList = addlist;
    }

    /// <summary>
    /// Sorts descending by base rank, limit rank, refine value and level, in that order, then
    /// ascending by ID as the final tie-break. Example: two pieces equal in every rank and level
    /// with IDs 5 and 9 sort 5 first. Returns 0 when either piece lacks equipment data.
    /// </summary>
    private int SortCardEquipList(ItemInfo a, ItemInfo b)
    {
        if (a.equipmentData == null ||
            b.equipmentData == null)
        {
            return 0;
        }

        if (a.equipmentData.BaseRank > b.equipmentData.BaseRank)
        {
            return -1;
        }
        if (a.equipmentData.BaseRank < b.equipmentData.BaseRank)
        {
            return 1;
        }

        if (a.equipmentData.LimitRank > b.equipmentData.LimitRank)
        {
            return -1;
        }
        if (a.equipmentData.LimitRank < b.equipmentData.LimitRank)
        {
            return 1;
        }

        if (a.SubData.RankValue > b.SubData.RankValue)
        {
            return -1;
        }
        if (a.SubData.RankValue < b.SubData.RankValue)
        {
            return 1;
        }

        if (a.SubData.Level > b.SubData.Level)
        {
            return -1;
        }
        if (a.SubData.Level < b.SubData.Level)
        {
            return 1;
        }

        if (a.ID > b.ID)
        {
            return 1;
        }
        if (a.ID < b.ID)
        {
            return -1;
        }

        return 0;
    }

    /// <summary>
    /// Decides whether target may appear, given cur, the three-entry array of worn items built by
    /// IsChangeEquipment. Null entries in cur are skipped, and a null array or target gives false.
    /// </summary>
    private bool CheckEquipShow(int partIdx,
                                ItemInfo[] cur,
                                ItemInfo target)
    {
        if (cur == null || target == null)
        {
            return false;
        }
        
        for(int i=0;i<cur.Length;i++)
        {
            if (cur[i] == null)
            {
                continue;
            }

            //如果是Sub的Card，只有剩餘欄位不是自己使用的裝備時，才能再加進去
            if (target.equipmentData.Kind == (int)eEquipPart.Sub1)
            {
                // Sub equipment is matched on RankUpBaseID. A piece sharing it with an item worn
                // in a different sub slot is hidden; in the slot being changed, only the exact
                // worn piece is hidden. Example: when changing slot Sub1+1, a match in cur[0]
                // hides the target, while a match in cur[1] hides it only if ID and non-zero
                // holder also agree.
                if (cur[i].equipmentData.RankUpBaseID == target.equipmentData.RankUpBaseID)
                {

                    //同一個Part的Slot裡的裝備不需顯示已穿戴訊息
                    if (partIdx == (i + (int)eEquipPart.Sub1))
                    {
                        if (cur[i].ID == target.ID && cur[i].SubData.Holder != 0 && cur[i].SubData.Holder == target.SubData.Holder)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            else
            {
                // Non-sub equipment is hidden only when it is the worn item itself, meaning same
                // ID and the same non-zero holder.
                if (cur[i].ID == target.ID && cur[i].SubData.Holder != 0 && cur[i].SubData.Holder == target.SubData.Holder)
                {
                    return false;
                }
            }
        }

        return true;
    }

    //顯示
    public static void CreateShowData(int cardSerial, int partIdx)
    {
        // On first use, the prefab is loaded and instantiated under the object named "UI Root",
        // and the self row is created. Any failure logs and returns without storing the serial and
        // slot. Later calls only reactivate the existing object. The card serial and slot are
        // stored last and are read when the page is next built.
        if (equiplist == null)
        {
            var root = GameObject.Find("UI Root");
            var loadGo = Resources.Load("UI/Equip/EquipList") as GameObject;
            if (loadGo == null)
            {
                Util.LogError("could not load equip list prefab");
                return;
            }

            var instGo = NGUITools.AddChild(root, loadGo);
            if (instGo == null)
            {
                Util.LogError("could not instantiate equip list view");
                return;
            }

            equiplist = instGo.GetComponent<EquipList>();
            if (equiplist == null)
            {
                Util.LogError("could not get equip list view from object");
                return;
            }

            equiplist.CreateSelfEquipObj();
        }
        else
        {
            SetUIActive(true);
        }
        equiplist.mCardSerial = cardSerial;
        equiplist.mPartIdx = partIdx;
    }

    //產生自己身上的裝備資訊
    private void CreateSelfEquipObj()
    {
        // Added under the list object, not the grid, so grid layout and row clearing leave it
        // alone; its position is set explicitly instead.
        GameObject selfGo = NGUITools.AddChild(gameObject, ListChildObj);
        if (selfGo == null)
        {
            Util.LogError("could not add self equipment object");
            return;
        }
        selfGo.name = "SelfEquipment";
        selfGo.transform.localPosition = new UnityEngine.Vector3(36.67079f, 241.1104f, 0);
        SelfEquipObj = selfGo.GetComponent<EquipCardListChild>();
        
        // The guide receives the self row's level-up button, which is the row's Btn1.
        if (_newbieObject)
        {
            _newbieObject.SetObj((int)NewbieObject.UIChildObjKind.Btn1, SelfEquipObj.Btn1);
        }
        if (SelfEquipObj == null)
        {
            Util.LogError("could not get self equipment component");
        }
    }

    //設置EquipList是否顯示
    public static void SetUIActive(bool isShow)
    {
        // Does nothing before the list has been created.
        if (equiplist == null || equiplist.gameObject == null)
        {
            return;
        }
        equiplist.gameObject.SetActive(isShow);
    }

    //刪除EquipList的子物件GameObject
    public static void DelChildObj(int serial)
    {
        // Static entry used by the refine completion callback to drop the consumed material's row;
        // does nothing when no list exists.
        if (equiplist == null)
        {
            return;
        }
        equiplist.DelTargetChild(serial);
    }

    //顯示
    public void ShowList()
    {
        // First build after loading: the same steps as OnShow plus a one-shot guide run. The
        // onReposition handler starts the guide once the grid has laid out its rows, then sets
        // onReposition to null, which removes it and any other handler.
        RenewPage();

        ScrollViewObj.ResetPosition();
        CreateListObj();
        ScrollViewObj.ResetPosition();
        GridObj.onReposition += () => {
            NewbieView.RunAndCheckNewbie(
                NewbieUIKind.EquipmentList, this._newbieObject, false, false);
            GridObj.onReposition = null;
        };
        GridObj.Reposition();
        
    }

    private void RenewPage()
    {
        // Nothing is rebuilt when the stored serial does not resolve to a card.
        CardInfo cardInfo = DataStore.player.GetCardInfo(mCardSerial);
        if (cardInfo == null)
        {
            return;
        }

        //設置列表資料
        ItemInfo selfinfo;
        ItemInfo[] baseIDAy;
        // If a piece is worn in the slot, the self row shows it and the list area shrinks below
        // it. Otherwise the self row is hidden and the full area returns. Both branches rebuild
        // the data with the same worn-item array.
        if (IsChangeEquipment(mPartIdx, out baseIDAy, out selfinfo))
        {
            SetListData(cardInfo, mPartIdx, baseIDAy);
            SelfEquipObj.gameObject.SetActive(true);
            SetSelfEquipData(selfinfo);
            mEquipListPanel.baseClipRegion = EQUIP_RANGE;
            SpBg.height = BG_Length;
        }
        else
        {
            SetListData(cardInfo, mPartIdx, baseIDAy);
            SelfEquipObj.gameObject.SetActive(false);
            mEquipListPanel.baseClipRegion = ORI_EQUIP_RANGE;
            SpBg.height = ORI_BG_Length;
        }
    }
    
    //刪除子物件
    public void DelTargetChild(int serial)
    {
        //查詢要刪除的子物件
        int idx = mChildGroup.FindIndex(t => t.name == serial.ToString());
        // Rows are named by serial in CreateListObj, so the name is the lookup key. An unknown
        // serial or an already destroyed row is ignored.
        if (idx == -1 || mChildGroup[idx] == null)
        {
            return;
        }

        ScrollViewObj.ResetPosition();
        Destroy(mChildGroup[idx]);
        mChildGroup.RemoveAt(idx);
    }

    //當前要更換部位的裝備(自己)
    private bool IsChangeEquipment(int partIdx, out ItemInfo[] baseIDAy, out ItemInfo selfinfo)
    {
        // Returns true when the card has an item with ID 0 or more in the slot, and hands it back
        // as selfinfo. baseIDAy always has three entries. For a slot index above Main, it holds
        // the items of the three sub slots, with entries whose item is null or has ID 0 left null;
        // otherwise only entry 0 holds the slot's item. With no card, selfinfo is null and the
        // array stays all null.
        CardInfo cardInfo = DataStore.player.GetCardInfo(mCardSerial);
        baseIDAy = new ItemInfo[3] { null, null, null };
        if (cardInfo == null)
        {
            selfinfo = null;
            return false;
        }

        selfinfo = cardInfo.GetEquipItem(partIdx);

        bool isChange = false;
        if (selfinfo == null || selfinfo.ID < 0)
        {
            isChange = false;
        }
        else
        {
            isChange = true;
        }

        //設置卡片目前已裝備裝備的情報,collect 1~3
        if (partIdx > (int)eEquipPart.Main)
        {
            //reset & complete array
            for (int i = 0; i < 3; i++)
            {
                ItemInfo tmpInfo = cardInfo.GetEquipItem(i + (int)eEquipPart.Sub1);
                if (tmpInfo == null || tmpInfo.ID == 0)
                {
                    continue;
                }
                baseIDAy[i] = tmpInfo;
            }
        }
        else
        {
            if (selfinfo != null)
            {
                baseIDAy[0] = selfinfo;
            }
        }
                
        return isChange;
    }

    

    //設置自己的裝備資料
    private void SetSelfEquipData(ItemInfo data)
    {
        SelfEquipObj.Serial = data.Serial;
        SetEquipCardListChildData(SelfEquipObj, data);
        // Handlers are removed before being added again, so repeated calls on the reused worn row
        // do not stack them.
        SelfEquipObj.mHintAct -= HintAct;
        SelfEquipObj.mBtn1Act -= LvUpAct;
        SelfEquipObj.mBtn2Act -= RefineAct;
        SelfEquipObj.mBtn3Act -= PutOnAct;
        SelfEquipObj.mHintAct += HintAct;
        // On the self row, sub equipment only offers refine. Other kinds show level-up and refine,
        // with put-on subscribed and labelled but its button hidden.
        if (data.equipmentData.Kind == (int)eEquipPart.Sub1)
        {            
            SelfEquipObj.SetBtnActive(false, true, false);
            SelfEquipObj.mBtn2Act += RefineAct;

            SelfEquipObj.BtnLb2.text = GlobalString.EquipmentRefine;
        }
        else
        {
            SelfEquipObj.SetBtnActive(true, true, false);
            SelfEquipObj.mBtn1Act += LvUpAct;
            SelfEquipObj.mBtn2Act += RefineAct;
            SelfEquipObj.mBtn3Act += PutOnAct;

            SelfEquipObj.BtnLb1.text = GlobalString.EquipmentLvUp;
            SelfEquipObj.BtnLb2.text = GlobalString.EquipmentRefine;
            SelfEquipObj.BtnLb3.text = GlobalString.PutOnEquipment;
        }
        //signin remind
        SelfEquipObj.Remind2Obj.SetActive(RemindManager.instance.CheckEquipmentRefineRemind(data));
    }

    //設置child裝備資料
    void SetEquipCardListChildData(EquipCardListChild listchild, ItemInfo data)
    {
        string stateStr = string.Empty;

        // Holder stays -1 without sub data, and only a positive holder produces the worn-by text.
        // If the holder card is not found, the format string receives an empty name.
        int holder = -1;
        
        if (data.SubData != null)
        {            
            holder = data.SubData.Holder;
        }
        
        if (holder > 0)
        {
            var cardInfo = DataStore.player.GetCardInfo(holder);
            if (cardInfo != null)
            {
                stateStr = CardDataController.GetCardNameReplace(cardInfo.ID, cardInfo.data.Name);
            }
            stateStr = string.Format(GlobalString.EquipmentDressed, stateStr);
        }
        
        // Fills name, level, effect value, refine value as "+N", rank frame, icon, stars and
        // effect-kind sprite from the item's data.
        CardDataController.SetItemNameLabel(data, listchild.Name);
        listchild.Level.text = data.SubData.Level.ToString();
        listchild.Effect.text = CardDataController.GetEffectValueStr(
            data.equipmentData,
            data.SubData.Level,
            data.SubData.RankValue);
        listchild.State.text = stateStr;

        //設置refine value
        listchild.IconLv.text = string.Format("+{0}", data.SubData.RankValue);

        //設置frame底圖        
        CardDataController.SetFrame(eFrameSpKind.item, data.equipmentData.BaseRank, listchild.FrameSp);

        //設置icon
        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, data.itemData.Icon, listchild.Icon);
        listchild.RankGroup.SetEquipRankSp(data.equipmentData);
        ResourceMgr.SetSkillAgainstSp(data.equipmentData.EffectKind, listchild.EffectSprite);
    }

    /// <summary>
    /// Destroys every grid row and empties mChildGroup. The self row is not in this list and
    /// survives.
    /// </summary>
    private void ClearListObj()
    {
        for (int i = 0; i < mChildGroup.Count; i++)
        {
            if (mChildGroup[i] != null)
            {
                NGUITools.Destroy(mChildGroup[i]);
            }
        }
        mChildGroup.Clear();
    }

    //create child obj
    private void CreateListObj()
    {
        // Old rows are removed before the card check, so an unknown card leaves an empty grid.
        ClearListObj();
        CardInfo cardinfo = DataStore.player.GetCardInfo(mCardSerial);
        if (cardinfo == null)
        {
            return;
        }

        if (GridObj != null &&
            ListChildObj != null)
        {
            // Rows are new prefab instances each time, so subscribing handlers with += cannot
            // stack them across rebuilds.
            for (int i = 0; i < mEquipmentList.Count; i++)
            {
                var childObj = NGUITools.AddChild(GridObj.gameObject, ListChildObj);
                childObj.name = mEquipmentList[i].Serial.ToString();
                EquipCardListChild equipChield = childObj.GetComponent<EquipCardListChild>();
                // List rows show only the put-on button, although all four actions are subscribed
                // below.
                equipChield.SetBtnActive(false, false, true);
                equipChield.Serial = mEquipmentList[i].Serial;

                SetEquipCardListChildData(equipChield, mEquipmentList[i]);

                //active button                
                equipChield.mBtn1Act += LvUpAct;
                equipChield.mBtn2Act += RefineAct;
                equipChield.mBtn3Act += PutOnAct;
                equipChield.mHintAct += HintAct;

                //set text
                equipChield.BtnLb1.text = GlobalString.EquipmentLvUp;
                equipChield.BtnLb2.text = GlobalString.EquipmentRefine;
                equipChield.BtnLb3.text = GlobalString.PutOnEquipment;

                //set friendship
                if (cardinfo.CheckEquipFrendship(mEquipmentList[i]))
                {
                    equipChield.FriendshipHintLbl.cachedGameObject.SetActive(true);
                    equipChield.FriendshipHintLbl.text = GlobalString.EquipmentRemind_ListFriendship;
                }
                else
                {
                    equipChield.FriendshipHintLbl.cachedGameObject.SetActive(false);
                }

                mChildGroup.Add(childObj);

                //有指引UI物件時找出第一次註冊的Component.
                if (i == 0 && _newbieObject)
                {
                    // Only the first row's put-on button is handed to the guide.
                    _newbieObject.SetObj((int)NewbieObject.UIChildObjKind.Btn3,
                                         equipChield.Btn3);
                }
            }
        }
    }
    
    //hint
    void HintAct(int serial)
    {
        ItemHintView.CreateShowData(serial);
    }

    //child exit
    void ChildExitAct()
    {
        // Passed to the refine screen as its exit callback; it closes this list's view.
        view.Close();
    }

    //lvup
    void LvUpAct(int serial)
    {
        // Refuses with an error sound and message when the item is at its limit level, or when its
        // level is at or above the player's level. Example: a level-30 item with a level-30 player
        // hits the second check. Otherwise the list is hidden and the level-up screen opens for
        // this serial.
        ItemInfo data = DataStore.player.GetItemInfo(serial);

        if (data.SubData.Level >= data.equipmentData.LimitLv)
        {
            App.playSound(AudioBox.instance.Error01Sound);
            CentralMsg.ShowMsg(GlobalString.Text_EquipmentLevelLimit1);
            return;
        }
        else
        {
            if (data.SubData.Level >= DataStore.player.Level)
            {
                App.playSound(AudioBox.instance.Error01Sound);
                CentralMsg.ShowMsg(GlobalString.Text_EquipmentLevelLimit12);
                return;
            }
        }

        App.playSound(AudioBox.instance.Btn03Sound);
        SetUIActive(false);

        EquipLvUp.CreateShowData(serial);
    }

    /// <summary>
    /// Hides the list and opens the refine screen, which receives RefineDetailAct to perform a
    /// refine and ChildExitAct to close this list.
    /// </summary>
    void RefineAct(int serial)
    {
        App.playSound(AudioBox.instance.Btn03Sound);
        SetUIActive(false);

        EquipRefine.CreateShowData(
            serial,
        RefineDetailAct,
        ChildExitAct);
    }

    //做裝備refine的動作
    void RefineDetailAct(int serial, int materialserial)
    {
        // Sends the refine of serial using materialserial. The completion callback removes the
        // material's row from the grid and clears the material list.
        IPropsRepository pRepository = new PropsRepository();
        pRepository.SetEquipmentRefine(serial, materialserial,() =>
        {
            EquipList.DelChildObj(materialserial);
            MaterialList.ClearData();
        });
    }

    //put on eip
    void PutOnAct(int serial)
    {
        // 播裝備的音效?
        App.playSound(AudioBox.instance.Put01Sound);

        // The view closes whenever PutOnEpuip reports that the request was sent.
        bool isSucess = PutOnEpuip(serial, this.mPartIdx);
        if (isSucess)
        {
            view.Close();
        }
    }

    /// <summary>
    /// Returns false only when the slot or serial is -1. Otherwise it sends the equip request and
    /// returns true at once, without waiting for the server; the callback only logs a successful
    /// result.
    /// </summary>
    private bool PutOnEpuip(int equipmentSerial, int partIdx)
    {
        if (partIdx == -1 || equipmentSerial == -1)
        {
            return false;
        }

        ServerProxy.equipItem(this.mCardSerial, partIdx, equipmentSerial
            , (result) =>
            {
                if (result == Result.Success)
                {
                    Util.Log(result);
                    return;
                }
            });
        return true;
    }

}
