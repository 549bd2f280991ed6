/*
 * Shows the rewards of an instant stage clear and lets the player sweep again. Create loads the
 * panel prefab under the UI root and calls SetData, which writes exp and coins and rebuilds two
 * grids of SweepRewardItem entries, one for items and one for levelled cards, each popping in with
 * staggered scale tweens. Sweep checks the daily count and SP, asks the server to clear the stage,
 * refreshes this panel from the reply and opens the level-up popup if the level rose.
 */
using UnityEngine;
using Holoville.HOTween;
using System.Collections.Generic;

public class SweepRewardItem : MonoBehaviour
{
    public UITexture Icon;
    public UISprite FrameSp;
    public UILabel Amount;
    public int ItemID;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetRewardData(ItemGroup itemGroup)
    {
        CardDataController.SetItemTextureWithFrame(itemGroup.ID, Icon, FrameSp);
        Amount.text = itemGroup.Num.ToString();
        // The item ID is stored so the view's click handler can open the hint for this entry.
        ItemID = itemGroup.ID;
    }

    public void SetCardData(LevelUpCardData data)
    {
        // Card entries reuse the item prefab without setting Amount; a serial the player does not
        // own leaves the icon and frame unchanged.
        CardInfo cardInfo = DataStore.player.GetCardInfo(data.CardSerial);
        if(null != cardInfo)
        {
            ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, cardInfo.ID, Icon);            
            CardDataController.SetFrame(eFrameSpKind.card, cardInfo.data.Rank, FrameSp);
        }
    }
}

public class SweepRewardView : MonoBehaviour
{
    public GameObject ItemPrefab;
    public UIGrid rewardGrid;
    public UIGrid cardGrid;
    public UILabel Exp;
    public UILabel Coin;
    public GameObject CloseBtn;
    public GameObject SweepBtn;

    private int stageID;
    private IView view;
    /// <summary>
    /// These lists hold the entries built by the last SetData, so the next call can destroy them
    /// before rebuilding.
    /// </summary>
    private List<GameObject> rewardObjs = new List<GameObject>();
    private List<GameObject> cardObjs = new List<GameObject>();

    public static void Create(int stageID, ExitStageAckData ackData)
    {
        GameObject uiroot = GameObject.Find("UI Root");
        if (null == uiroot)
        {
            Util.LogError("UI Root not found.");
            return;
        }

        GameObject prefab = Resources.Load("UI/Quest/SweepRewardPanel") as GameObject;
        if (null == prefab)
        {
            Util.LogError("could not load SweepRewardPanel prefab");
            return;
        }

        GameObject obj = NGUITools.AddChild(uiroot, prefab);
        if (null == obj)
        {
            Util.LogError("could not instantiate SweepRewardPanel view");
            return;
        }
        SweepRewardView v = obj.GetComponent<SweepRewardView>();
        v.SetData(stageID, ackData);
    }

    private void Awake()
    {
        UIEventListener.Get(SweepBtn).onClick += Sweep;
        UIEventListener.Get(CloseBtn).onClick += Close;
        view = new View(this.gameObject, string.Empty);
    }

    // Use this for initialization
    void Start()
    {
       
    }

    void Close(GameObject g)
    {
        view.Close();
    }

    public void SetData(int stageID, ExitStageAckData ackData)
    {
        this.stageID = stageID;
        Exp.text = ackData.realRewards.exp.ToString();
        Coin.text = ackData.realRewards.coins.ToString();
        SetRewards(ackData.items);
        SetCards(ackData.levelUpCards);
    }

    void SetRewards(List<ItemGroup> rewardItems)
    {
        for (int i = 0; i < rewardObjs.Count; ++i )
        {
            NGUITools.Destroy(rewardObjs[i]);
        }
        rewardObjs.Clear();

        for (int i = 0; i < rewardItems.Count; ++i)
        {
            GameObject reward = NGUITools.AddChild(rewardGrid.gameObject, ItemPrefab);
            UIEventListener.Get(reward).onClick += OnItemClick;
            reward.SetActive(false);//for tween
            SweepRewardItem item = reward.GetComponent<SweepRewardItem>();
            item.SetRewardData(rewardItems[i]);
            rewardObjs.Add(reward);
        }

        // Asks the grid to lay out the newly added children.
        rewardGrid.repositionNow = true;

        //HOTween play sequence begin
        for (int i = 0; i < rewardObjs.Count; ++i)
        {
            // Each entry starts hidden at double scale. Its tween shrinks it to 1 over 0.17 s and
            // activates it on start, with entry i delayed by i*0.17 s, so entry 3 appears at 0.51
            // s.
            rewardObjs[i].transform.localScale = Vector3.one*2;
            GameObject obj = rewardObjs[i];
            TweenParms tw = new TweenParms().
                Delay(i*0.17f).
                Ease(EaseType.Linear).
                Prop("localScale", Vector3.one).
                OnStart(()=> {
                    obj.SetActive(true);
                });

            HOTween.To(rewardObjs[i].transform, 0.17f, tw);
        }
        //HOTween play sequence end
    }

    void SetCards(List<LevelUpCardData> levelUpCards)
    {
        for (int i = 0; i < cardObjs.Count; ++i)
        {
            NGUITools.Destroy(cardObjs[i]);
        }
        cardObjs.Clear();

        for (int i = 0; i < levelUpCards.Count; ++i)
        {
            // Card entries get no click handler, so clicking them opens no hint.
            GameObject card = NGUITools.AddChild(cardGrid.gameObject, ItemPrefab);
            card.SetActive(false);//for tween
            SweepRewardItem item = card.GetComponent<SweepRewardItem>();
            item.SetCardData(levelUpCards[i]);
            cardObjs.Add(card);
        }

        cardGrid.repositionNow = true;

        //HOTween play sequence begin
        for (int i = 0; i < cardObjs.Count; ++i)
        {
            cardObjs[i].transform.localScale = Vector3.one*2;
            GameObject obj = cardObjs[i];
            TweenParms tw = new TweenParms().
                Delay(i*0.17f).
                Ease(EaseType.Linear).
                Prop("localScale", Vector3.one).
                OnStart(()=> {
                    obj.SetActive(true);
                });
            HOTween.To(cardObjs[i].transform, 0.17f, tw);
        }
        //HOTween play sequence end
    }

    void Sweep(GameObject g)
    {
        App.playSound(AudioBox.instance.Btn04Sound);

        if(false == CanSweep())
        {
            return;
        }

        // Level and SP are read before the request so the reply can be compared against them for
        // the level-up popup.
        uint OldLv = DataStore.player.Level;
        uint OldAp = DataStore.player.SP;

        ServerProxy.clearQuestInstantly(stageID, delegate(Result result, object data)
        {
            if (result == Result.SUCCEEDED)
            {                
                object obj;
                Dictionary<string, object> recvMsg = data as Dictionary<string, object>;
                // Without exitStageAckData the panel is not refreshed, but the recommended sale
                // request below still runs.
                if (recvMsg.TryGetValue("exitStageAckData", out obj))
                {
                    // refresh view

                    SetData(stageID, Util.convertObject<ExitStageAckData>(obj));

                    uint NewLv = DataStore.player.Level;
                    uint NewMaxSP = DataStore.player.MaxSP;

                    if (NewLv > OldLv)
                    {
                        LevelUpUI levelUpUi = LevelUpUI.Create();
                        if (levelUpUi)
                        {
                            levelUpUi.ShowLevelUp(OldLv, NewLv, OldAp, NewMaxSP);
                            // The popup is placed 10 depth above this panel so it draws on top.
                            levelUpUi.GetComponent<UIPanel>().depth = this.gameObject.GetComponent<UIPanel>().depth + 10;
                        }
                        DataStore.player.notifyChanged();
                    }
                  
                }

                PlayDataMgr.Instance.rquireRecommendSale(() => {
                    MainUI.instance.ShowActivitiesRecommendSale();
                });                
            }
            else if (result != Result.ERR_HANDLED)
            {
                SimpleMsgBox.ShowMsg(result);
            }
        });
    }

    /// <summary>
    /// Blocks the sweep when the stage has a daily limit and no challenges are left, or when it
    /// costs SP and the player has too little, and opens the matching recovery dialog. A limit or
    /// cost of 0 skips that check.
    /// </summary>
    bool CanSweep()
    {
        QuestStageData sd = DataStore.GetQuestStageData(stageID);
        if (sd.DailyCount > 0 && DataStore.player.GetStageChallengeCount(stageID) <= 0)
        {
            RecoverDialogView.CreateRecoverQuestCnt(stageID);
            return false;
        }
        if (sd.Cost > 0 && DataStore.player.SP < sd.Cost)
        {
            RecoverDialogView.CreateRecoerSp();
            return false;
        }
        return true;
    }

    void OnItemClick(GameObject g)
    {
        SweepRewardItem item = g.GetComponent<SweepRewardItem>();
        if(null != item)
        {
            ItemHintView.CreateShowDataByID(item.ItemID);
        }
    }
}
