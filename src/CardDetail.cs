/*
 * Builds and drives a card-detail screen. Create or CreatePvpCardDetail puts a prefab under "UI
 * Root" and attaches a CardDetailPresenter, which Start hands to a View. Start connects buttons,
 * equipment icons and long presses to private handlers; each handler plays a sound and raises a
 * public event, and the outside code subscribed to that event acts on it. CreateChildObj fills two
 * strips with one child per card and names each child by its index. The Set* methods redraw
 * labels, equipment, friendship and reminders for one card, and a null card clears them.
 */
#define ENABLE_LOG

using System;
using UnityEngine;
using System.Collections.Generic;

public class CardDetail : MonoBehaviour, ICardDetail
{
    #region INSPECTOR DATA

    public UITexture BgTexture;
    public GameObject CardDetailGroupObj;
    public UILabel CardName;
    public UILabel CardLv;
    public UISprite CardJob;
    public UILabel CardLeader; //隊長
    //愛情度
    public UISprite FriendshipPointSp;
    public UILabel FriendshipPointLbl;
    public GameObject FriendshipEffect;
    public UILabel[] CardFriendShip;
    public IconSet[] IconSet;
    /// <summary>
    /// Built in Start with one entry per IconSet element, at the same index. SetEquipmentIconData
    /// turns these on or off, so the equipment slots of an empty card cannot be clicked.
    /// </summary>
    private BoxCollider[] IconSetCollider;
    public UILabel[] EquipLvLbl;
    /// <summary>
    /// Start sets Index to each element's array position, so OnEquipmentHint receives the
    /// zero-based slot that was long-pressed.
    /// </summary>
    public LongPress[] EquipLongPress;
    public UILabel[] EquipRemindHintLbl;

    public GameObject LvUpBtnObj;
    public GameObject SourceBtnObj;
    public GameObject FriendshipPointBtnObj;
    public GameObject BreakBtnObj;
    public GameObject BreakRemindObj;

    public UIButton LvUpBtnComp;
    public UIButton RefineBtnComp;
    public UIButton ChangeBtnComp;
    public UIButton GiftBtnComp;
    public GameObject ClickDetailInfoObj;
    public StarGroup RankGroup;

    /// <summary>
    /// Centers the lower strip. After the first recenter in Start, its onFinished is DoDragAct, so
    /// every later centering reports the card index.
    /// </summary>
    public UICenterOnChild centerOnChild;
    public GameObject FinishSelect;
    public GameObject ListChildObj;
    public GameObject DetailChildObj;
    public UICenterOnChild UpperCenterComp;
    public UIGrid UpperGridObj;
    public UIScrollView UpperScrollView;
    public UIGrid belowGridObj;
    public UIScrollView belowScrollView;
    public GameObject CloseBtn;

    #endregion
    #region EVENT

    /// <summary>
    /// These events are raised only by the private Do* handlers and by SelectAct, and each one is
    /// null-checked first. If nothing is subscribed, a click only plays its sound.
    /// </summary>
    public event Action OnShow;
    public event Action<int> OnDragAct;
    public event Action<int> OnUpperSetPosIdx;
    public event Action<CardInfo> OnCardHint;
    public event Action OnFinishSelect;
    public event Action OnLevelUp;
    public event Action OnBreak;
    public event Action OnSource;
    public event Action OnFriendshipPoint;
    public event Action<int> OnEquipmentHint;
    public event Action<int> OnSelectEquip;
    public event Action OnGift;
    public event Action OnChangeCard;

    #endregion

    #region FIELD

    private IView view;
    private CardDetailPresenter presenter;
    private NewbieObject _newbieObject;
    /// <summary>
    /// Set only by Create and cleared in OnDestroy. CreatePvpCardDetail never sets it, so the
    /// static helpers do not see a PvP instance.
    /// </summary>
    private static CardDetail mInstance;

    /// <summary>
    /// 英雄上半頁CHILD OBJ 可上下滑動
    /// </summary>
    private BetterList<TweenScaleIconChild> mUpperChildObj = new BetterList<TweenScaleIconChild>();
    /// <summary>
    /// 英雄下半部份DETAIL CHILDOBJ
    /// </summary>
    private BetterList<CardDetailChild> mDetailChildObj = new BetterList<CardDetailChild>();
    #endregion

    #region PUBLIC METHOD


    public static bool IsUIExit()
    {
        return mInstance != null;
    }

    /// <summary>
    /// Call only while IsUIExit is true. Otherwise mInstance is null and this throws
    /// NullReferenceException.
    /// </summary>
    public static void ResetUpperPosition()
    {
        mInstance.UpperScrollView.ResetPosition();
    }

    public void SetNewbie()
    {
        NewbieView.RunAndCheckNewbie(NewbieUIKind.CardDetailUI, _newbieObject, false);
    }

    

    void OnClose(GameObject g)
    {
        view.Close();
    }

    void OnDestroy()
    {
        mInstance = null;
    }

    void Awake()
    {
        this._newbieObject = this.gameObject.GetComponent<NewbieObject>();
    }

    /// <summary>
    /// Runs after Create or CreatePvpCardDetail has assigned presenter. Unity calls Start after
    /// AddChild returns, so presenter.Init below finds it set.
    /// </summary>
    void Start()
    {
        for (int i = 0; i < EquipLongPress.Length; i++)
        {
            // The index stored here is the zero-based slot that DoOpenEquipmentHint passes on.
            EquipLongPress[i].Index = i;
            EquipLongPress[i].IntAction = DoOpenEquipmentHint;
        }
        if (LvUpBtnObj!=null)
        {
            UIEventListener.Get(LvUpBtnObj).onClick = DoLevelUp;            
        }
        if (BreakBtnObj != null)
        {
            UIEventListener.Get(BreakBtnObj).onClick = DoBreak;
        }
        if (SourceBtnObj != null)
        {
            UIEventListener.Get(SourceBtnObj).onClick = DoSource;
        }
        if (FriendshipPointBtnObj != null)
        {
            UIEventListener.Get(FriendshipPointBtnObj).onClick = DoFriendshipPoint;
        }
        if (IconSet != null && IconSet.Length > 0)
        {
            IconSetCollider = new BoxCollider[IconSet.Length];
            for (int i = 0; i < IconSet.Length; i++)
            {
                IconSetCollider[i] = IconSet[i].GetComponent<BoxCollider>();
                // The handler is added with += rather than assigned, so any click listener already
                // on the icon keeps working.
                UIEventListener.Get(IconSet[i].gameObject).onClick += SelectEquip;
            }
        }
        if (this.CloseBtn) UIEventListener.Get(this.CloseBtn).onClick = this.OnClose;
        // This first handler only swaps in DoDragAct. The initial Recenter therefore raises no
        // OnDragAct, but every later centering does.
        centerOnChild.onFinished = () => 
        { 
            centerOnChild.onFinished = DoDragAct; 
        };
        centerOnChild.Recenter();
        // The View takes the result of presenter.Init. Showing the View goes through DoShowAct,
        // which activates the object before OnShow subscribers run.
        view = new View(this.gameObject, string.Empty, null, presenter.Init());
        view.OnShow += DoShowAct;
    }

    void DoShowAct()
    {
        gameObject.SetActive(true);
        if (OnShow!=null)
        {
            OnShow();
        }
        if (_newbieObject)
        {
            // Runs after OnShow, so the tutorial check sees whatever the subscribers have just set
            // up.
            NewbieView.RunAndCheckNewbie(NewbieUIKind.CardDetailUI, _newbieObject, false);
        }        
    }
    /// <summary>
    /// 背景
    /// </summary>
    /// <param name="filename"></param>
    public void ChangeBackground(string filename)
    {
        if (BgTexture)
        {
            // The texture comes from AssetLoader's cache under the given filename. Nothing happens
            // if no BgTexture is assigned.
            BgTexture.mainTexture = AssetLoader.getCachedUiBackground(filename);
        }
    }    

    public void SetUIActive(bool isShow)
    {
        this.gameObject.SetActive(isShow);
    }

    public void Close()
    {
        view.Close();
    }

    #region CREATE METHOD

    /// <summary>
    /// Logs an error and returns without creating a screen if the prefab fails to load or
    /// instantiate.
    /// </summary>
    public static void Create()
    {
        GameObject parent = GameObject.Find("UI Root");
        GameObject obj = Resources.Load("UI/CardDetail/CardInfo") as GameObject;
        if (obj == null)
        {
            Util.LogError("could not load CardInfo prefab");
            return;
        }
        GameObject go = NGUITools.AddChild(parent, obj);
        if (go == null)
        {
            Util.LogError("could not instantiate CardInfo view");
            return;
        }
        mInstance = go.GetComponent<CardDetail>();

        // The second argument is true while the player's newbie value is anything other than 99.
        mInstance.presenter = new CardDetailPresenter(mInstance, DataStore.player.newbie != 99);
    }

    public static void CreatePvpCardDetail(int cardIndex, List<CardInfo> cards, List<ItemInfo> items, string playerName)
    {
        var parent = GameObject.Find("UI Root");
        var obj = Resources.Load("UI/PVP/PvpCardInfo") as GameObject;
        if (obj == null)
        {
            Util.LogError("could not load PvpCardInfo prefab");
            return;
        }
        var go = NGUITools.AddChild(parent, obj);
        if (go == null)
        {
            Util.LogError("could not instantiate PvpCardInfo view");
            return;
        }
       
        CardDetail cardDetail = go.GetComponent<CardDetail>();
        // The PvP screen reads its cards, items and player name from a PvpCardDetailRepository and
        // opens at cardIndex. The third argument is false.
        cardDetail.presenter = new CardDetailPresenter(cardDetail, new PvpCardDetailRepository(cards, items, playerName), false, cardIndex);
    }
    
    /// <summary>
    /// For each card, adds one icon to the upper grid and one detail child to the lower grid, both
    /// named by the loop index. As a result, index i in mUpperChildObj, mDetailChildObj and the two
    /// grids always refers to cards[i]. Null entries in cards are allowed, because both children
    /// draw an empty state. Does nothing if UpperGridObj or ListChildObj is unassigned.
    /// </summary>
    public void CreateChildObj(List<CardInfo> cards, bool showDetailHint = true, Action act = null, bool isPvpCardInfo = false)
    {
        if (UpperGridObj != null && ListChildObj != null)
        {
            UpperScrollView.ResetPosition();
            belowScrollView.ResetPosition();

            for (int i = 0; i < cards.Count; i++)
            {
                GameObject childObj = NGUITools.AddChild(UpperGridObj.gameObject, ListChildObj);
                // DoDragAct parses this name back into the card index, so it must stay a plain
                // integer.
                childObj.name = i.ToString();
                childObj.AddComponent<SlideSound>().Init(UpperScrollView, AudioBox.instance.Btn03Sound, AudioBox.instance.Slide03Sound);
                TweenScaleIconChild listChild = childObj.GetComponent<TweenScaleIconChild>();
                listChild.ID = i;
                listChild.IconLbl.gameObject.SetActive(false);
                listChild.SetFlashActive(false);
                CardInfo info = cards[i];
                SetUpperChildData(i, listChild, info, isPvpCardInfo);
                // Raises OnUpperSetPosIdx with the icon's index. When the player's newbie value is
                // 6, the next centering finish also runs the tutorial check and DoDragAct, then
                // restores plain DoDragAct. That extra step happens only once.
                listChild.SelectAct = (ID) =>
                {
                    if (DataStore.player.newbie == 6)
                    {
                        SpringPanel.OnFinished centerAct = () =>
                        {
                            NewbieView.RunAndCheckNewbie(NewbieUIKind.CardDetailUI, _newbieObject, false);
                            DoDragAct();
                        };
                        centerOnChild.onFinished = () =>
                        {
                            centerAct();
                            centerOnChild.onFinished = DoDragAct;
                        };
                    }
                    if (OnUpperSetPosIdx!=null)
                    {
                        OnUpperSetPosIdx(ID);
                    }
                    
                };

                mUpperChildObj.Add(listChild);

                // Registers tutorial targets: slot 2 is the first upper icon, slot 3 is the fourth
                // upper icon, and slot 0 (below) is the fourth detail child.
                if (i == 0 && _newbieObject)
                {
                    _newbieObject.SetObj(2, mUpperChildObj[i].gameObject);
                }
                else if (i == 3 && _newbieObject)
                {
                    _newbieObject.SetObj(3, mUpperChildObj[i].gameObject);
                }

                childObj = NGUITools.AddChild(belowGridObj.gameObject, DetailChildObj);
                childObj.name = i.ToString();
                CardDetailChild detailChild = childObj.GetComponent<CardDetailChild>();
                childObj.AddComponent<SlideSound>().Init(belowScrollView, AudioBox.instance.Btn03Sound, AudioBox.instance.Slide02Sound);
                detailChild.SetData(info);
                if (showDetailHint)
                {
                    detailChild.OnHint = ShowCardHint;                    
                }

                mDetailChildObj.Add(detailChild);

                if (i == 3 && _newbieObject)
                {
                    _newbieObject.SetObj(0, mDetailChildObj[3].gameObject);
                }
            }

            UpperGridObj.Reposition();
            // The callback clears itself before calling act. This way act runs exactly once, after
            // the lower grid has been laid out, and later repositions do not repeat it.
            belowGridObj.onReposition = () =>
            {
                belowGridObj.onReposition = null;
                if (act != null)
                {
                    act();
                }
            };

            belowGridObj.Reposition();
        }
    }

    /// <summary>
    /// pos must be a valid index into the children made by CreateChildObj.
    /// </summary>
    public void SetBelowTexturePic(int pos, CardInfo curCardInfo)
    {
        mDetailChildObj[pos].SetData(curCardInfo);        
    }

    /// <summary>
    /// Maps slots 0 to 5 to the six job strings, so pos 2 gives Text_ShipJob3. Any other value
    /// gives an empty string.
    /// </summary>
    private string GetJobStr(int pos)
    {
        switch (pos)
        {
            case 0:
                return GlobalString.Text_ShipJob1;
            case 1:
                return GlobalString.Text_ShipJob2;
            case 2:
                return GlobalString.Text_ShipJob3;
            case 3:
                return GlobalString.Text_ShipJob4;
            case 4:
                return GlobalString.Text_ShipJob5;
            case 5:
                return GlobalString.Text_ShipJob6;
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// 英雄詳細資料(職稱，名字，星星，等級，職業icon)
    /// </summary>
    public void SetBelowDetailInfo(int pos, CardInfo curCardInfo, string playerName = null)
    {
        // The job title depends only on the slot, so it is shown even when the slot is empty.
        CardLeader.text = GetJobStr(pos);

        if (curCardInfo == null)
        {
            RankGroup.SetCardRankSp(null);
            CardName.text = string.Empty;
            CardLv.text = string.Empty;
            CardJob.gameObject.SetActive(false);
        }
        else
        {
            RankGroup.SetCardRankSp(curCardInfo.data);
            CardDataController.SetCardNameLabel(curCardInfo, CardName, playerName);
            CardDataController.SetCardLimitLvInfo(curCardInfo, CardLv);
            CardJob.gameObject.SetActive(true);            
            // Read only after the null check above, because curCardInfo.data is dereferenced.
            CardJob.spriteName = CardDataController.GetCardJobSp(curCardInfo.data.Job);
        }        

        if (SourceBtnObj)
        {
            // The source button is shown only when the slot holds a card.
            SourceBtnObj.SetActive(curCardInfo != null);
        }
    }

    private void SetLvUpBtnComp(bool isEnable)
    {
        if (LvUpBtnComp)
        {
            Util.enableButton(LvUpBtnComp.gameObject, isEnable);
        }
    }

    private void SetChangeBtnComp(bool isEnable)
    {
        if (ChangeBtnComp)
        {
            Util.enableButton(ChangeBtnComp.gameObject, isEnable);
        }
    }

    private void SetGiftBtnComp(bool isEnable)
    {
        if (GiftBtnComp)
        {
            Util.enableButton(GiftBtnComp.gameObject, isEnable);        
        }
    }

    private void SetRefineBtnComp(bool isEnable)
    {
        if (RefineBtnComp)
        {
            Util.enableButton(RefineBtnComp.gameObject, isEnable);
        }
    }

    /// <summary>
    /// A null card disables every action and hides the detail link. Any card enables level-up and
    /// refine. A lead card also hides friendship and disables gift and change. Other cards show
    /// friendship points and enable change, and gift is enabled only if the card allows it.
    /// </summary>
    public void SetLeadPageActive(CardInfo info)
    {
        if (info == null)
        {
            FriendshipPointLbl.gameObject.SetActive(false);
            SetGiftBtnComp(false);
            SetChangeBtnComp(false);
            SetLvUpBtnComp(false);
            SetRefineBtnComp(false);
            ClickDetailInfoObj.SetActive(false);
        }
        else
        {
            SetLvUpBtnComp(true);
            SetRefineBtnComp(true);
            ClickDetailInfoObj.SetActive(true);
            if (CardDataController.CheckIsLead(info.ID))
            {
                FriendshipPointLbl.gameObject.SetActive(false);
                SetGiftBtnComp(false);
                SetChangeBtnComp(false);
            }
            else
            {
                FriendshipPointLbl.gameObject.SetActive(true);
                SetGiftBtnComp(info.CheckCanBeGift());
                SetChangeBtnComp(true);
                // The effect appears at 1000 points or more. The gauge fills at points / 1000, so
                // 500 points gives 0.5.
                FriendshipEffect.SetActive(info.FriendshipPoint >= 1000);
                FriendshipPointLbl.text = info.FriendshipPoint.ToString();
                FriendshipPointSp.fillAmount = info.FriendshipPoint / 1000f;
            }
        }
    }

    /// <summary>
    /// Fills one icon per IconSet slot from equips[i]. Start must have run first, because
    /// IconSetCollider is built there. When info is not null, equips needs at least IconSet.Length
    /// entries, and null entries show an empty frame.
    /// </summary>
    public void SetEquipmentIconData(CardInfo info, ItemInfo[] equips)
    {
        for (int i = 0; i < IconSet.Length; i++)
        {
            if (info == null)
            {
                SetEquipRemindHintLbl(i, string.Empty);
                IconSet[i].SetEmptyData(eFrameSpKind.item);
                IconSetCollider[i].enabled = false;
            }
            else
            {                
                IconSetCollider[i].enabled = true;
                // The reminder text comes from the presenter, per slot. A null or empty result
                // hides the label.
                SetEquipRemindHintLbl(i, presenter.GetEquipmentRemidStr(info, i, equips[i]));
                if (equips[i] == null)
                {
                    IconSet[i].SetEmptyData(eFrameSpKind.item);
                }
                else
                {
                    ItemInfo equip = equips[i];
                    IconSet[i].SetData(equip.itemData.Icon,
                                       CardDataController.GetEquipNameShortStr(equip),
                                       string.Format("+{0}", equip.SubData.RankValue),
                                       equip.equipmentData.BaseRank,
                                       ResourceMgr.IconKind.IK_PROP);

                    // The level label is set only when a label exists for this slot.
                    if (EquipLvLbl != null && EquipLvLbl.Length > i)
                    {
                        EquipLvLbl[i].text = equip.SubData.Level.ToString();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Slots without a matching label are skipped. An empty string hides the label instead of
    /// showing blank text.
    /// </summary>
    private void SetEquipRemindHintLbl(int idx, string str)
    {
        if (EquipRemindHintLbl != null && EquipRemindHintLbl.Length > idx)
        {
            if (string.IsNullOrEmpty(str))
            {
                EquipRemindHintLbl[idx].gameObject.SetActive(false);
            }
            else
            {
                EquipRemindHintLbl[idx].gameObject.SetActive(true);
                EquipRemindHintLbl[idx].text = str;
            }
        }
    }

    /// <summary>
    /// Labels are filled by index up to friendshipData.Data.Length and cleared after that. For
    /// example, 3 entries and 5 labels leaves the last two empty. A null card or null friendship
    /// data clears every label.
    /// </summary>
    public void SetFriendshipData(CardInfo info)
    {
        if (info==null)
        {
            for (int i = 0; i < CardFriendShip.Length; i++)
            {
                CardFriendShip[i].text = String.Empty;
            }
            return;
        }

        FriendshipData friendShipData = info.friendshipData;

        if (friendShipData == null)
        {
            for (int i = 0; i < CardFriendShip.Length; i++)
            {
                CardFriendShip[i].text = String.Empty;
            }
        }
        else
        {
            for (int i = 0; i < CardFriendShip.Length; i++)
            {
                if (i < friendShipData.Data.Length)
                {
                    CardFriendShip[i].text = CardDataController.GetFrienshipName(info, i, friendShipData);
                }
                else
                {
                    CardFriendShip[i].text = String.Empty;
                }
            }
        }
    }

    public void SetBreakRemind(CardInfo info, bool isPvpCardInfo)
    {

        // Hidden first so a reminder from the previous card never stays visible. It is shown again
        // only outside PvP when a refine reminder applies.
        NGUITools.SetActive(BreakRemindObj, false);
        if (!isPvpCardInfo)
        {
            if (RemindManager.instance.CheckPartnerRefineRemind(info, false))
            {
                NGUITools.SetActive(BreakRemindObj, true);
            }
        }
    }

    /// <summary>
    /// Only the icon at curPosIdx flashes. An index outside the list turns every flash off.
    /// </summary>
    public void SelectUpperChild(int curPosIdx, bool isCenter = true)
    {        
        for (int i = 0; i < mUpperChildObj.size; i++)
        {
            if (i == curPosIdx)
            {
                mUpperChildObj[i].SetFlashActive(true);                
            }
            else
            {
                mUpperChildObj[i].SetFlashActive(false);
            }
        }
    }

    public void BelowCenterOnChild(int pos)
    {
        // Finishing this centering calls centerOnChild.onFinished, which is normally DoDragAct, so
        // it reports pos back through OnDragAct.
        centerOnChild.CenterOn(mDetailChildObj[pos].gameObject.transform);
    }

    public void ResetUpperChildData(int pos, CardInfo info, bool isPvpCardInfo)
    {        
        SetUpperChildData(pos, mUpperChildObj[pos], info, isPvpCardInfo);
    }

    
    /// <summary>
    /// The reminder is hidden first. A null card gets an empty icon and a rank-0 frame and returns.
    /// A card with null data keeps its previous icon. The reminder shows only outside PvP when a
    /// refine reminder applies.
    /// </summary>
    public void SetUpperChildData(int pos, TweenScaleIconChild listchild, CardInfo info, bool isPvpCardInfo)
    {
        NGUITools.SetActive(listchild.RemindObj, false);
        if (info == null)
        {
            ResourceMgr.SetEmptyIcon(listchild.IconSp);
            CardDataController.SetFrame(eFrameSpKind.card, 0, listchild.FrameSp);
            return;
        }
        else
        {
            if (info.data != null)
            {
                ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, info.data.RoleTextureName, listchild.IconSp);
                CardDataController.SetFrame(eFrameSpKind.card, info.data.Rank, listchild.FrameSp);
            }
        }

        if (!isPvpCardInfo)
        {
            if (RemindManager.instance.CheckPartnerRefineRemind(info, false))
            {
                NGUITools.SetActive(listchild.RemindObj, true);
            }
        }
    }

    /// <summary>
    /// Reads the centered child's name as its card index, set in CreateChildObj. Returns silently
    /// if nothing is centered or the name is not an integer, and otherwise raises OnDragAct with
    /// that index.
    /// </summary>
    private void DoDragAct()
    {
        GameObject centerObj = centerOnChild.centeredObject;
        if (centerObj == null)
        {
            return;
        }
        int mid = -1;
        if (!int.TryParse(centerObj.name, out mid) || mid == -1)
        {
            return;
        }
        if (OnDragAct!=null)
        {
            OnDragAct(mid);
        }
    }

    private void DoOpenEquipmentHint(int index)
    {
        if (OnEquipmentHint!=null)
        {
            OnEquipmentHint(index);
        }
    }

    /// <summary>
    /// During the tutorial, any equipment click raises OnSelectEquip(1), whichever icon was
    /// clicked. Otherwise the slot number is the sixth character of the clicked object's name. A
    /// PvP screen turns it into a zero-based hint index, so a name whose sixth character is 2
    /// requests hint slot 1. A normal screen passes the number unchanged.
    /// </summary>
    private void SelectEquip(GameObject obj)
    {
        //先切到第一部份
        if (DataStore.player.newbie != 99)
        {
            if (OnSelectEquip != null)
            {
                OnSelectEquip(1);
            }            
            return;
        }

        int idx = -1;
        if (!int.TryParse(obj.name.Substring(5, 1),out idx) || idx == -1)
        {
            return;
        }
        if(presenter.isPvpCardInfo())
        {
            if (OnEquipmentHint != null)
            {
                OnEquipmentHint(idx - 1);
            }           
        }
        else
        {
            if (OnSelectEquip != null)
            {
                OnSelectEquip(idx);
            }         
        }   
    }

    private void ShowCardHint(CardInfo info)
    {
        if (OnCardHint != null)
        {
            OnCardHint(info);
        }
    }

    /// <summary>
    /// Public, unlike the button handlers that Start wires. It plays its own sound, then raises
    /// OnFinishSelect.
    /// </summary>
    public void DoFinishSelect()
    {
        App.playSound(AudioBox.instance.Btn04Sound);
        if (OnFinishSelect != null)
        {
            OnFinishSelect();
        }
    }

    /// <summary>
    /// Public and not wired in Start. It plays the button sound and raises OnChangeCard.
    /// </summary>
    public void DoChange()
    {
        App.playSound(AudioBox.instance.Btn02Sound);
        if (OnChangeCard != null)
        {
            OnChangeCard();
        }
    }

    /// <summary>
    /// Connected to LvUpBtnObj in Start. Each private click handler below follows the same pattern:
    /// sound first, then its event.
    /// </summary>
    private void DoLevelUp(GameObject obj)
    {
        App.playSound(AudioBox.instance.Btn02Sound);
        if (OnLevelUp != null)
        {
            OnLevelUp();
        }
    }

    private void DoBreak(GameObject obj)
    {
        App.playSound(AudioBox.instance.Btn02Sound);
        if (OnBreak != null)
        {
            OnBreak();
        }
    }

    private void DoFriendshipPoint(GameObject obj)
    {
        App.playSound(AudioBox.instance.Btn02Sound);
        if (OnFriendshipPoint != null)
        {
            OnFriendshipPoint();
        }
    }

    private void DoSource(GameObject obj)
    {
        App.playSound(AudioBox.instance.Btn02Sound);
        if (OnSource != null)
        {
            OnSource();
        }
    }

    /// <summary>
    /// Public and not wired in Start, like DoChange. It plays the button sound and raises OnGift.
    /// </summary>
    public void DoGift()
    {
        App.playSound(AudioBox.instance.Btn02Sound);
        if (OnGift != null)
        {
            OnGift();
        }
    }
    #endregion
    #endregion
}
