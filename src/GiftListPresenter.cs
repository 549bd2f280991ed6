/*
 * Drives the gift list for one card. It gathers the giftable items, sends a chosen gift to the
 * server, refreshes the affected row, and then plays the matching story, shows a message or opens
 * a stage. The view's preload coroutine loads the background and, on the next frame, builds
 * mGiftList and hands it to the view. mGiftList stays in the same order as the view's rows, so
 * positions found here are passed straight to the view's RenewList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GiftListPresenter
{
    private IGiftList view;
    private IPropsRepository repository;
    private List<ItemInfo> mGiftList = new List<ItemInfo>();
    /// <summary>
    /// Serial of the card that gifts are sent to. It is -1 until the constructor sets it.
    /// </summary>
    private int mCardSerial = -1;
    
    /// <summary>
    /// Uses a default PropsRepository. The second constructor accepts any IPropsRepository.
    /// </summary>
    public GiftListPresenter(IGiftList view, int cardSerial)
        : this(view, new PropsRepository(), cardSerial)
    {        
    }
    
    public GiftListPresenter(IGiftList view, IPropsRepository repository, int cardSerial)
    {
        this.view = view;
        this.repository = repository;
        mCardSerial = cardSerial;
    }
    
    /// <summary>
    /// Keeps items that have item data and the fun-shop gift category. The current tutorial gift is
    /// kept whatever its category and moved to the front. If several items match as the tutorial
    /// gift, only the last one seen is kept.
    /// </summary>
    private void SetDataList()
    {
        mGiftList.Clear();
        ItemInfo tutorialInfo = null;

        foreach (var item in DataStore.player.Items)
        {
            ItemInfo info = item.Value;

            if (info.itemData == null)
            {
                //do nothing
                continue;
            }

            if (CheckIsNewbieGift(info.ID))
            {
                tutorialInfo = info;
                continue;
            }

            if (info.itemData.Category == (int)ePropsCategory.PROP_FUNSHOP_GIFT)
            {
                mGiftList.Add(info);
            }
        }

        if (tutorialInfo != null)
        {
            mGiftList.Insert(0, tutorialInfo);
        }
    }

    private bool CheckIsNewbieGift(int ID)
    {
        if(DataStore.player.newbie == 22 && ID == (int)GiftListUI.TutorialGiftID.FUN_BOOK ||
           DataStore.player.newbie == 23 && ID == (int)GiftListUI.TutorialGiftID.ROSE)
        {
               
            return true;
        }

        return false;
    }

    public IEnumerator preload()
    {
        bool backgroundLoaded = false;
        AssetLoader.loadUiBackground("UI_bg_player", delegate(Texture2D texture)
        {
            backgroundLoaded = true;
        });

        // Polls once per frame until the load callback fires. If the callback never fires, the
        // coroutine never ends.
        while (!backgroundLoaded)
        {
            yield return null;
        }

        view.ChangeBackground("UI_bg_player");

        App.runAtNextFrame( () => 
        {
            SetDataList();
            view.CreateData(mGiftList);
        });
    }

    //Send Gift Func
    public void SelectAct(int serial, GiftData data)
    {
        CardInfo info = DataStore.player.GetCardInfo(mCardSerial);
        if (info == null)
        {
            Util.Log("SelectAct Info Error");
            return;
        }

        // Friendship points before sending. The callback subtracts this from the new value, so 40
        // before and 55 after gives a gain of 15 for the message.
        int fBefore = info.FriendshipPoint;

        // Nothing is refreshed or shown unless the result is SUCCESS.
        ServerProxy.sendGift(mCardSerial, serial, delegate(int launched, byte situation, Result result)
        {
            if (result == Result.SUCCESS)
            {
                CardInfo newinfo = DataStore.player.GetCardInfo(mCardSerial);
                if (newinfo == null)
                {
                    Util.Log("sendGift cardinfo Error");
                    return;
                }
                
                int fAfter = newinfo.FriendshipPoint - fBefore;
                RenewList(serial);
                SetGiftValueKind(situation, launched, data, fAfter);
            }
        });
    }

    //刷列表 && 取實際對應的資訊來做確認
    private void RenewList(int serial)
    {
        // tInfo is null when the player no longer holds the item, for example after sending the
        // last copy. The entry is then removed; otherwise it is replaced with a clone of the
        // current info.
        ItemInfo tInfo = DataStore.player.GetItemInfo(serial);

        int pos = mGiftList.FindIndex(t => t.Serial == serial);
        if (pos > -1)
        {                
            if (tInfo == null)
            {
                mGiftList.RemoveAt(pos);
            }
            else 
            {
                mGiftList[pos] = tInfo.clone();
            }

            view.RenewList(pos, tInfo);
        }
    }

    //送好友禮物後開啟新的周章
    private void SetGiftValueKind(byte giftkind, int stageIdx, GiftData data, int addvalue)
    {
        var cardinfo = DataStore.player.GetCardInfo(mCardSerial);

        // Gift kinds with no case show no story, message or stage.
        switch (giftkind)
        {
            case (byte)eGiftKind.LIKE_GIFT:
            case (byte)eGiftKind.DISLIKE_GIFT:
            case (byte)eGiftKind.NORMAL_GIFT:
            case (byte)eGiftKind.LOVE_GIFT:
                // LOVE_GIFT looks up its story with a friendship value of 0. The other three kinds
                // use the card's current friendship, so their story can vary with the points
                // reached.
                int story_key;
                //判斷是否第一次送禮給該好友(發送劇情，還剩下幾次)
                if (giftkind == (byte)eGiftKind.LOVE_GIFT)
                {  
                    story_key = DataStore.GetGiftStoryIdx(cardinfo.data.ChatIdx, 0, giftkind);
                }
                else
                {
                    story_key = DataStore.GetGiftStoryIdx(cardinfo.data.ChatIdx, cardinfo.FriendshipPoint, giftkind);
                }
                
                // The message and the tutorial check wait until the story finishes.
                this.ShowGiftStory(story_key, delegate() 
                {
                    //劇情看完後才秀出Msg
                    CentralMsg.ShowMsg(string.Format(GlobalString.Msg_SendGift, addvalue, cardinfo.FriendshipPoint));   
                    NewbieView.RunAndCheckNewbie(NewbieUIKind.GiftListUI);
                });
               
                break;
            // Shows the message at once and opens the stage without a story.
            case (byte)eGiftKind.STAGE_GIFT:
                CentralMsg.ShowMsg(string.Format(GlobalString.Msg_SendGift, addvalue, cardinfo.FriendshipPoint));
                this.SendGiftOpenStage(cardinfo, stageIdx);
                break;
            case (byte)eGiftKind.SP_STAGE_GIFT:
                // Reuses the LOVE_GIFT story key. After the story the message appears, and the
                // stage opens on the following frame.
                story_key = DataStore.GetGiftStoryIdx(cardinfo.data.ChatIdx, 0, (byte)eGiftKind.LOVE_GIFT);
                this.ShowGiftStory(story_key, delegate() 
                {
                    CentralMsg.ShowMsg(string.Format(GlobalString.Msg_SendGift, addvalue, cardinfo.FriendshipPoint));    
                    App.runAtNextFrame( () => 
                    {
                        this.SendGiftOpenStage(cardinfo, stageIdx);
                    });
                });
                break;  
        }
    }  

    private void ShowGiftStory(int storyIdx, Action act) 
    { 
        StoryView.PlayStory(storyIdx, () => 
        {
            if (act != null)
            {
                act();
            } 
        },false);
    }

    /// <summary>
    /// A launched value of 0 opens nothing.
    /// </summary>
    private void SendGiftOpenStage(CardInfo cardinfo, int launched) 
    {
        if (launched == 0) 
        {
            return; 
        }
        
        //開啟客戶端特殊地區頁面 && 開啟該地區關卡
        QuestPresenter.pageType = QuestPageType.Special;
        
        // The static QuestPresenter page type and last stage tag are set to the special page and
        // this card's friend stage before OpenStage runs. The gift list is hidden when OpenStage
        // calls back.
        int stageId = cardinfo.data.FriendStage;
        //find friend stage idx
        QuestPresenter.LastStageTagId = stageId;
        
        //open map detail
        repository.OpenStage(cardinfo, launched, () =>
        {
            view.SetActive(false);
        });
    }
}
