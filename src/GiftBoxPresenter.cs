/*
 * Drives the present box screen: display goes through IGiftBoxView, and data and server claims go
 * through IGiftBoxRepository. Init waits for the background to load, sets the title and
 * background, refreshes both tab reminder badges and builds the current tab on the next frame.
 * OnChangeTab rebuilds the list for another tab. The view calls SetLoginRewardChild or
 * SetLevelRewardChild once per row to fill the row's title, claim button and item icons and attach
 * a claim handler. A successful claim shows the reward popup, refreshes that row's button and
 * rechecks the matching reminder.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// プレゼントボックス（ログボ，Lvボのリスト表示など）のPresenter
/// </summary>
public class GiftBoxPresenter
{ 
    /// <param name="view">GiftBoxの制御を委譲したViewクラスオブジェクト</param>
    public GiftBoxPresenter(IGiftBoxView view)
        : this(view, new GiftBoxRepository())
    { }

    /// <param name="view">GiftBoxの制御を委譲したViewクラスオブジェクト</param>
    /// <param name="repository">GiftBoxのデータを取得する先</param>
    public GiftBoxPresenter(IGiftBoxView view, IGiftBoxRepository repository)
    {
        // The one-argument constructor passes a new GiftBoxRepository here.
        this.view = view;
        this.repository = repository;
    }
    
    /// <summary>
    /// GiftBoxに初めて入った時に呼ばれるメソッド
    /// </summary>
    public IEnumerator Init()
    {
        // Background読み込み
        bool backgroundLoaded = false;
        // The callback sets the flag whether or not a texture arrived, and the loop checks it once
        // per frame. ChangeBackground below reads the cached background, so it must come after
        // this wait.
        AssetLoader.loadUiBackground("UI_bg_player", delegate(Texture2D texture)
        {
            backgroundLoaded = true;
        });

        while (!backgroundLoaded)
        {
            yield return null;
        }
        
        yield return null;
        
        // 背景と大タイトルの変更
        view.SetTitle(GlobalString.Text_PresentBox);
        view.ChangeBackground("UI_bg_player");
        
        // Remindチェック
        CheckLoginRemind();
        CheckLvUpRemind();
        
        // リストの生成
        App.runAtNextFrame(ShowCurTab);
    }

    /// <summary>
    /// タブを切り替えてリストを表示する.
    /// </summary>
    /// <param name="tab">表示するタブ.</param>
    public void OnChangeTab(GiftBoxTabKind tab)
    {
        // The tab is stored so that Init's deferred ShowCurTab and later rebuilds show it. Until
        // it is first set, it holds the enum's default value.
        mCurTabKind = tab;
        ShowCurTab();
    }
    
    private void ShowCurTab()
    {
        // Each branch gives the view fresh data plus the per-row setup method; any other tab kind
        // builds nothing.
        switch (mCurTabKind)
        {
        case GiftBoxTabKind.LoginReward:
            view.CreateLoginRewardPage(repository.GetLoginRewardList(), SetLoginRewardChild);
            break;
        case GiftBoxTabKind.LevelReward:
            view.CreateLevelRewardPage(repository.GetLevelRewardList(), SetLevelRewardChild);
            break;
        }
    }
    
    private string GetLoginTitleStr(GiftRewardChild child, int day)
    {
        // day is the row's list index: 0 is today, 1 is tomorrow, and index 4 reads as day 5
        // through Text_NDayReward.
        switch (day)
        {
        case 0:
            return GlobalString.Text_TodayReward;
        case 1:
            return GlobalString.Text_TomorrowReward;
        default:
            return string.Format(GlobalString.Text_NDayReward, day + 1);
        }
    }
    
    /// <summary>
    /// Only row 0 can be claimed, and only while today's reward is unclaimed. Later days always
    /// show a disabled claim label.
    /// </summary>
    private void SetLoginRewardBtn(GiftRewardChild child, int idx)
    {
        // 今日のログボ
        if (idx == 0)
        {
            // 受け取り済み
            if (repository.CheckHadGotLoginReward())
            {
                child.BtnLbl.text = GlobalString.Text_GotRewardWithGreyColor;
                Util.enableButton(child.BtnComp.gameObject, false);
            }
            else
            {
                child.BtnLbl.text = GlobalString.Text_GetReward;
                Util.enableButton(child.BtnComp.gameObject, true);

            }
        }
        else 
        {
            child.BtnLbl.text = GlobalString.Text_GetReward;
            Util.enableButton(child.BtnComp.gameObject, false);
        }
    }
    
    private void SetLoginRewardChild(int idx, DailyLoginRewardTabData data, GiftRewardChild child)
    {
        // ID is the list index, which the claim handler passes back so SetLoginRewardBtn
        // re-evaluates the same row.
        child.ID = idx;
        child.Title.text = GetLoginTitleStr(child, idx);

        SetLoginRewardBtn(child, idx);
        
        // On a non-success result the repository does not call back, so the button and reminder
        // stay as they were.
        child.Act += delegate (int id, GiftRewardChild giftChild)
        {
            App.playSound(AudioBox.instance.Take01Sound);
            
            repository.SendServerGetLoginReward(data, delegate
            {
                // クリック直後クライアントで描画
                ShowRewardHint(data.Item);
                SetLoginRewardBtn(giftChild, id);

                // Remindチェック
                CheckLoginRemind();
            });
        };

        // Slots are walked by IconSp.Length, and IconObj, IconName, IconNum and IconFrame are
        // indexed alongside, so each needs at least as many entries. With four slots and two
        // items, slots 2 and 3 are hidden; an item id with no ItemData hides its slot too.
        for (int i = 0; i < child.IconSp.Length; i++)
        {
            // より詳しいアイテムデータの取得
            if (i < data.Item.Length)
            {
                ItemData itemData = DataStore.GetItemData(data.Item[i].ID);
                if (itemData == ItemData.Null)
                {
                    child.IconObj[i].gameObject.SetActive(false);
                    continue;
                }
                
                // HintAct is reassigned for each shown item, but it always reads data.Item at the
                // index the child reports, so the last assignment serves every slot.
                child.HintAct = delegate (int iconIdx)
                {
                    ItemHintView.CreateShowDataByID(data.Item[iconIdx].ID, 1, 0, null, false);
                };
                
                child.IconObj[i].gameObject.SetActive(true);
                child.IconName[i].text = itemData.Name;
                child.IconNum[i].text = data.Item[i].Num.ToString();

                CardDataController.SetItemTextureWithFrame(itemData, child.IconSp[i], child.IconFrame[i], null);
            }
            else
            {
                child.IconObj[i].gameObject.SetActive(false);
            }
        }
    }
    
    /// <summary>
    /// Three states: level not reached (disabled, claim text), already claimed (disabled, grey
    /// text), and otherwise enabled. For example, at player level 10 a level 15 row is disabled.
    /// </summary>
    private void SetLevelRewardBtnEnable(GiftRewardChild child, int level)
    {
        // Lv足りない
        if (DataStore.player.Level < level)
        {
            Util.enableButton(child.BtnComp.gameObject, false);
            child.BtnLbl.text = GlobalString.Text_GetReward;
        }
        // もらってる
        else if (repository.CheckHadGotLvReward(level))
        {
            Util.enableButton(child.BtnComp.gameObject, false);
            child.BtnLbl.text = GlobalString.Text_GotRewardWithGreyColor;
        }
        else
        {
            Util.enableButton(child.BtnComp.gameObject, true);
            child.BtnLbl.text = GlobalString.Text_GetReward;
        }
    }
    
    /// <summary>
    /// レベルボーナスのリスト子を設置
    /// </summary>
    
    private void SetLevelRewardChild(int idx, LevelRewardTabData data, GiftRewardChild child)
    {
        // ID is the reward level, not the row index, so the claim handler passes
        // SetLevelRewardBtnEnable the level it expects.
        child.ID = data.Level;
        
        child.Act += delegate (int id, GiftRewardChild giftChild)
        {
            App.playSound(AudioBox.instance.Take01Sound);
            repository.SendServerGetLevelReward(data, delegate
            {
                // クリック直後クライアントで描画
                ShowRewardHint(data.Item);
                SetLevelRewardBtnEnable(giftChild, id);

                // Remindチェック
                CheckLvUpRemind();
            });
        };

        for (int i = 0; i < child.IconSp.Length; i++)
        {
            child.Title.text = string.Format(GlobalString.Text_LvNReward, data.Level);
            SetLevelRewardBtnEnable(child, data.Level);
            // より詳しいアイテムデータの取得
            if (i < data.Item.Length)
            {
                ItemData itemData = DataStore.GetItemData(data.Item[i].ID);
                if (itemData == ItemData.Null)
                {
                    child.IconObj[i].gameObject.SetActive(false);
                    continue;
                }
                
                child.HintAct = delegate (int iconIdx)
                {
                    ItemHintView.CreateShowDataByID(data.Item[iconIdx].ID, 1, 0, null, false);
                };
                
                child.IconObj[i].gameObject.SetActive(true);
                child.IconName[i].text = itemData.Name;
                child.IconNum[i].text = data.Item[i].Num.ToString();

                CardDataController.SetItemTextureWithFrame(itemData, child.IconSp[i], child.IconFrame[i], null);
            }
            else
            {
                child.IconObj[i].gameObject.SetActive(false);
            }

        }
    }
    
    private void ShowRewardHint(ItemGroup[] rewardData)
    {
        // Copies the reward array into a list, the form that RewardHintUI.CreateShowData takes.
        List<ItemGroup> itemGroup = new List<ItemGroup>();

        for (int i = 0; i < rewardData.Length; i++)
        {
            itemGroup.Add(rewardData[i]);
        }
        
        RewardHintUI.CreateShowData(itemGroup);
    }
    
    /// <summary>
    /// ログボのremindチェック
    /// </summary>
    
    private void CheckLoginRemind()
    {
        // The badge is hidden first, then shown only while today's reward is unclaimed. Having no
        // daily reward data also shows it, because the repository reports that case as unclaimed.
        view.ShowRemindLogin(false);
        
        if (!repository.CheckHadGotLoginReward())
        {
            view.ShowRemindLogin(true);
        }
    }
    
    /// <summary>
    /// レベルボーナスのremindチェック
    /// </summary>
    
    private void CheckLvUpRemind()
    {
        // Shows the level badge when any reached level reward is unclaimed, stopping at the first
        // one found. This reads DataStore directly rather than going through the repository.
        view.ShowRemindLvLp(false);
        foreach(KeyValuePair<int, LevelRewardTabData> kvp in DataStore.levelRewardTab)
        {
            if (DataStore.player.Level >= kvp.Value.Level)
            {
                if (!DataStore.player.CheckHadGotLevelReward(kvp.Value.Level))
                {
                    view.ShowRemindLvLp(true);
                    break;
                }
            }

        }
    }
    
    /// <summary>
    /// プレゼントボックスが制御を委譲したViewクラスオブジェクト
    /// </summary>
    private IGiftBoxView view;
    
    /// <summary>
    /// プレゼントボックスのデータを委譲しているRepositoryクラスオブジェクト
    /// </summary>
    private IGiftBoxRepository repository;

    private GiftBoxTabKind mCurTabKind;
}
