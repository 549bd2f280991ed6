/*
 * Runs a chapter-by-chapter tutorial. The presenter keeps the current chapter and step. Each
 * RunCurrentStep call passes through Run to a per-chapter method, which mostly switches on the
 * step and asks the INewbieView to show text, point a finger at an object from the NewbieObject,
 * or close everything. The chapter is read lazily from DataStore.player.newbie, and many chapters
 * end with RenewChapterStep, which reloads it and resets the step to 0. Callbacks from the view,
 * from stories and from ServerProxy drive the flow by calling NextStep, JumpStepTo and
 * RunCurrentStep, so the step must be set before RunCurrentStep is called. CheckUIRunNewbie lets
 * individual screens ask whether the current chapter and step need their tutorial.
 */
using System;
using UnityEngine;

/// <summary>
/// Plain class, not a MonoBehaviour. It holds tutorial progress in two fields and sends all visible
/// output through the view passed to the constructor, or through static UI helpers such as MainUI,
/// HomeUIController and StoryView.
/// </summary>
public class NewbiePresenter
{
    /// <summary>
    /// Assigned once in the constructor and used by every step that shows dialogue or a pointer. A
    /// null view would fail at the first view.Run or view.SetQuestStageWheelObj call.
    /// </summary>
    INewbieView view;

    /// <summary>
    /// Current step inside the chapter. It starts at 0 and has no bounds check. Some chapters use
    /// -1 as an entry step (ShipSystem_Take, ShipSystem_Enhance, ShipJob, TownSystem_Tavern,
    /// TownSystem_Smith), and SetBattleInitStep can set it to 14.
    /// </summary>
    int _step;
    /// <summary>
    /// -1 marks the chapter as not loaded yet, so the Chapter getter reads DataStore.player.newbie
    /// on first access instead of in the constructor.
    /// </summary>
    int _chapter = -1;

    /// <summary>
    /// Only stores the view and does not touch DataStore, so the presenter can be built before
    /// player data exists. The chapter is fetched on first use of Chapter.
    /// </summary>
    public NewbiePresenter(INewbieView view)
    {
        this.view = view;

    }

    /// <summary>
    /// Moves to whatever chapter DataStore.player.newbie now holds, starting at step 0. It only
    /// re-reads that value and never adds one, so the stored value must already have changed for
    /// the tutorial to move on; otherwise the same chapter restarts at step 0. Callers that need a
    /// step other than 0 call JumpStepTo after this, as ShipSystem_Enhance does with -1.
    /// </summary>
    public void RenewChapterStep()
    {
        _chapter = DataStore.player.newbie;
        _step = 0;
    }

    /// <summary>
    /// Run and CheckUIRunNewbie read the chapter through this property, so both see the lazily
    /// loaded value.
    /// </summary>
    public int Chapter
    {
        get
        {
            // Lazy load. If DataStore.player.newbie itself is -1, the field stays -1 and the store
            // is read again on every get.
            if (_chapter == -1)
            {
                _chapter = DataStore.player.newbie;
            }
            return _chapter;
        }

        // Writes the field directly. Setting -1 makes the next get read DataStore again.
        // TownSystem_Tavern uses this setter to move to chapter 21 without going through the
        // stored value.
        set
        {
            _chapter = value;
        }
    }

    /// <summary>
    /// Unchecked wrapper over _step. Any int, including -1 and values past a chapter's last case,
    /// is accepted; a step with no matching case in the chapter method simply shows nothing.
    /// </summary>
    public int Step
    {
        get
        {
            return _step;
        }

        set
        {
            _step = value;
        }
    }

    /// <summary>
    /// True only when the stored _chapter field is 99. Run then returns before dispatching, so
    /// chapter 99 shows no tutorial step.
    /// </summary>
    bool CheckIsEnd(int chapter)
    {
        return _chapter == 99;
    }

    /// <summary>
    /// Advances by one through the Step property but does not show the new step. A RunCurrentStep
    /// call must follow, now or later from a view callback, before it appears.
    /// </summary>
    public void NextStep()
    {
        Step++;
    }

    /// <summary>
    /// 讓進度跳轉到某個步驟
    /// </summary>
    /// <param name="stepVal"></param>
    public void JumpStepTo(int stepVal)
    {
        // Sets the step absolutely and shows nothing by itself. Where the target should appear at
        // once, the callers follow with RunCurrentStep, for example DoTeamFormat step 4 jumping to
        // 6.
        Step = stepVal;
    }

    /// <summary>
    /// Lets a screen ask whether it should start tutorial guidance for the current chapter and
    /// step. Reading Chapter here can trigger the lazy load from DataStore. Every case that does
    /// not return true breaks to the final return false.
    /// </summary>
    public bool CheckUIRunNewbie(NewbieUIKind uikind)
    {
        switch (uikind)
        {
            case NewbieUIKind.MainUI:
            case NewbieUIKind.HomeUI:
                // Chapter 13 allows the main and home UI only at step 0; any other step in chapter
                // 13 returns false here.
                if (Chapter == 13) //在第13章的時候，出船裡時候不播放
                {
                    if (Step != 0)
                    {
                        return false;
                    }
                }

                // For example, chapter 5 gives true. Chapters 14, 20 and 21 fall through to break
                // and return false. Chapter 13 reaches this test only at step 0 and then returns
                // true.
                if (Chapter != 14 &&
                    Chapter != 20 &&
                    Chapter != 21) //這三章不配導向
                    return true;
                break;
            // Message boxes always report true, whatever the chapter or step.
            case NewbieUIKind.SimpleMsgBox:
                return true;
            case NewbieUIKind.TeamMenuUI:
                // For chapters 6, 7, 10, 11, 16, 17, 22 and 23 the team menu counts only at step
                // 2: chapter 6 step 2 gives true, chapter 6 step 3 gives false. Chapters 12, 18,
                // 19 and 13 count at any step.
                if (Step == 2)
                {
                    if (Chapter == 6 ||
                        Chapter == 7 ||
                        Chapter == 10 ||
                        Chapter == 11 ||
                        Chapter == 16 ||
                        Chapter == 17 ||
                        Chapter == 22 ||
                        Chapter == 23)
                        return true;
                }

                if (Chapter == 12 ||
                    Chapter == 18 ||
                    Chapter == 19)
                    return true;

                if (Chapter == 13)
                    return true;
                break;
            // Same chapter list as the team menu's step-2 list minus 22 and 23, plus 13, with no
            // step condition here.
            case NewbieUIKind.CardDetailUI:
                if (Chapter == 6 ||
                    Chapter == 7 ||
                    Chapter == 10 ||
                    Chapter == 11 ||
                    Chapter == 16 ||
                    Chapter == 17)
                    return true;

                if (Chapter == 13)
                    return true;
                break;
            case NewbieUIKind.CardList:
                if (Chapter == 6)
                    return true;
                break;
            case NewbieUIKind.CardLvUpUI:
                if (Chapter == 7)
                    return true;
                break;
            // Returns true for every chapter and step.
            case NewbieUIKind.DisassembleUI:
                return true;
            case NewbieUIKind.CardLvUpAniView:
                if (Chapter == 7)
                    return true;
                break;
            // The quest view, quest detail view, battle preparation and mercenary UI share the
            // chapters 9, 15 and 24, the chapters that run DoSelectStage, DoSelectStage2 and
            // FriendshipBattle.
            case NewbieUIKind.QuestView:
            case NewbieUIKind.QuestDetailView:
                if (Chapter == 9 ||
                    Chapter == 15 ||
                    Chapter == 24)
                    return true;
                break;
            case NewbieUIKind.BattlePrepair:
                if (Chapter == 9 ||
                    Chapter == 15 ||
                    Chapter == 24)
                    return true;
                break;
            case NewbieUIKind.EquipmentList:
                // Depends on both values. Chapter 10 step 4 or 6 gives true, chapter 10 step 5
                // gives false, and chapter 11 step 3 or 4 gives true.
                if ((Chapter == 10 && (Step == 4 || Step == 6)) ||
                    (Chapter == 11 && (Step == 3 || Step == 4)))
                    return true;
                break;
            case NewbieUIKind.EquipemntLvUp:
                if (Chapter == 11)
                    return true;
                break;
            case NewbieUIKind.StoreView:
                if (Chapter == 5)
                    return true;
                break;
            case NewbieUIKind.GachaResultMsg:
                if (Chapter == 5)
                    return true;
                break;
            case NewbieUIKind.MercenaryUI:
                if (Chapter == 9 ||
                    Chapter == 15 ||
                    Chapter == 24)
                    return true;
                break;
            // Only one exact position counts here: chapter 7 at step 6.
            case NewbieUIKind.CardCombineList:
                //不可消耗自己
                if (Chapter == 7 &&
                    Step == 6)
                    return true;
                break;
            case NewbieUIKind.BattleScene:
                if (Chapter == 3)
                    return true;
                break;
            // Matches the three ship chapters that Run sends to ShipSystem_Buy, ShipSystem_Take
            // and ShipSystem_Enhance.
            case NewbieUIKind.ShipSystemUI:
                if (Chapter == 12 ||
                    Chapter == 18 ||
                    Chapter == 19)
                    return true;
                break;
            case NewbieUIKind.CardRefine:
                if (Chapter == 16 ||
                    Chapter == 17)
                    return true;
                break;
            case NewbieUIKind.CardRefineAni:
                if (Chapter == 16)
                    return true;
                break;
            case NewbieUIKind.CardRefineSp:
            case NewbieUIKind.CardRefineSpAni:
                if (Chapter == 17)
                    return true;
                break;
            // Returns true for every chapter and step, like SimpleMsgBox and DisassembleUI.
            case NewbieUIKind.ExploreUI:
                return true;
            case NewbieUIKind.BagCommonUI:
            case NewbieUIKind.GiftListUI:
                if (Chapter == 22 || 
                    Chapter == 23)
                    return true;
                break;
            // Any other UI kind falls to the final return false.
            default:
                break;
        }

        return false;
    }

    /// <summary>
    /// Chooses where the chapter 3 battle tutorial starts. The first time it starts at step 1 and
    /// sets HadNewbieFirstBattle. Later calls start at step 14, so steps 1 to 13, the skill and
    /// button walkthrough, are skipped and the battle continues from the part after the partner
    /// animation replay.
    /// </summary>
    public void SetBattleInitStep()
    {
        if (DataStore.player.HadNewbieFirstBattle)
        {
            _step = 14;
        }
        else
        {
            _step = 1;
            // The flag is set here, at setup time, so a second call starts at 14 even if the first
            // battle did not finish.
            DataStore.player.HadNewbieFirstBattle = true;
        }
    }

    /// <summary>
    /// Public entry point used by views and by the callbacks in this class. obj carries the scene
    /// objects that pointer steps read with GetObj; it may be null only for steps that never call
    /// GetObj.
    /// </summary>
    public void RunCurrentStep(NewbieObject obj = null)
    {
        Run(Chapter, Step, obj);
    }

    /// <summary>
    /// Dispatches by chapter. The end check receives the chapter argument, but the log and the
    /// switch use the Chapter and Step properties. Chapters with no case, such as 8, and also 0 and
    /// 1, fall to default and show nothing.
    /// </summary>
    void Run(int chapter, int step, NewbieObject obj)
    {
        // Logs every dispatch, including those stopped by the chapter-99 end check below.
        Util.Log("[NewbieTeachingManager:Run] {0} - {1}", Chapter, Step);

        if (CheckIsEnd(chapter))
            return;

        // Cases are listed out of numeric order (12, 18, 19 come before 13), which has no effect
        // in a switch; each chapter number appears once.
        switch (Chapter)
        {
            case 2:
                CreateRole();
                break;
            case 3:
                Battle();
                break;
            case 4:
                TakeName(obj);
                break;
            case 5:
                DoGacha(obj);
                break;
            case 6:
                DoTeamFormat(obj);
                break;
            case 7:
                DoCardLvUp(obj);
                break;
            case 9:
                DoSelectStage(obj);
                break;
            case 10:
                PutOnEquipment(obj);
                break;
            case 11:
                EquipmentLvUp(obj);
                break;
            case 12:
                ShipSystem_Buy(obj);
                break;
            case 18:
                ShipSystem_Take(obj);
                break;
            case 19:
                ShipSystem_Enhance(obj);
                break;
            case 13:
                ShipJob(obj);
                break;
            case 14:
                TownSystem_Explore(obj);
                break;
            case 20:
                TownSystem_Tavern(obj);
                break;
            case 21:
                TownSystem_Smith(obj);
                break;
            case 15:
                DoSelectStage2(obj);
                break;
            case 16:
                DoCardRefine(obj);
                break;
            case 17:
                DoCardRefineSp(obj);
                break;
            case 22:
                FirstFriendshipGift(obj);
                break;
            case 23:
                SecondFriendshipGift(obj);
                break;
            case 24:
                FriendshipBattle(obj);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Step 2 of the flow. It hides the main UI and opens role creation. When that finishes, the
    /// chapter and step are written directly to the fields (3 and 0) rather than read from
    /// DataStore, and the next step runs through NewbieView.RunCurrentStep rather than this
    /// presenter's own method.
    /// </summary>
    void CreateRole()
    {
        MainUI.instance.gameObject.SetActive(false);

        CreateRoleView.Create(() =>
        {
            _chapter = 3;
            _step = 0;

            NewbieView.RunCurrentStep();
        });
    }

    /// <summary>
    /// Chapter 3 battle tutorial, one case per step from 0 to 31. Dialogue-only steps pass a
    /// callback that calls RunCurrentStep again; pointer steps pass a BattleStepStyle target and no
    /// callback, so moving forward from them is left to whoever calls NextStep or JumpStepTo.
    /// Because those callbacks do not change Step themselves, they only move on if Step has been
    /// advanced by the time they fire.
    /// </summary>
    void Battle()
    {
        switch (Step)
        {
            //劇情
            case 0:
                HomeUIController.SetUIActive(false);
                MainUI.instance.gameObject.SetActive(false);

                // The story callback starts the battle scene but leaves Step at 0.
                // SetBattleInitStep is the member that moves it to 1 or 14 for the battle itself.
                StoryView.PlayStory(100005, () =>
                {
                    InitFirstBattle();
                }, false);
                break;
            //你有注意到旁邊5個圖示嗎？那些是技能按鈕。
            case 1:
                view.Run(GlobalString.Text_Step_3_2, true, () =>
                {
                    RunCurrentStep();
                }, NewbieTeachingHead.Head02, NewbieTeachingDialogue.Top);
                break;
            //你可以按一下在右側的這個按鈕
            case 2:
                view.Run(GlobalString.Text_Step_3_3, BattleStepStyle.FunctionBtn1, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head02);
                break;
            //隨後你如果按下第1號技能，你會攻擊距離最近的怪物
            case 3:
                view.Run(GlobalString.Text_Step_3_4, BattleStepStyle.FirstSubIcon, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head02);
                break;
            //而你自己的小角色會攻擊最近的怪物
            case 4:
                view.Run(GlobalString.Text_Step_3_5, true, () =>
                {
                    RunCurrentStep();
                }, NewbieTeachingHead.Head02, NewbieTeachingDialogue.Top);
                break;
            //如果按下這個，你的小角色會攻擊自己鎖定的目標
            case 5:
                view.Run(GlobalString.Text_Step_3_6, BattleStepStyle.SceneRole, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head02);
                break;
            //這也代表你能隨時都按這個按鈕來操控－也就是鎖定目標的意思
            case 6:
                view.Run(GlobalString.Text_Step_3_7, true, () =>
                {
                    RunCurrentStep();
                }, NewbieTeachingHead.Head02, NewbieTeachingDialogue.Top);
                break;
            //這個按鈕是用來防禦的
            case 7:
                view.Run(GlobalString.Text_Step_3_8, BattleStepStyle.FunctionBtn2, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head02);
                break;
            //如果按了1號跟3號技能鈕，那你的小角色就會用技能來攻擊
            case 8:
                view.Run(GlobalString.Text_Step_3_9, BattleStepStyle.FirstSkill, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head02);
                break;
            //技能要有魔力才能發動，而魔力需要由攻擊及防禦來累積
            case 9:
                view.Run(GlobalString.Text_Step_3_10, BattleStepStyle.SecondSubIcon, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head02);
                break;
            //試試看吧
            case 10:
                view.Run(GlobalString.Text_Step_3_11, true, () =>
                {
                    RunCurrentStep();
                }, NewbieTeachingHead.Head02, NewbieTeachingDialogue.Top);
                break;
            //當你點下這個按鈕時，你近距離附近的道具都會被拾取
            case 11:
                view.Run(GlobalString.Text_Step_3_12, BattleStepStyle.FunctionBtn5, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head02);
                break;

            case 12:
                view.Run(GlobalString.Text_Step_3_13, true, () =>
                {
                    RunCurrentStep();
                }, NewbieTeachingHead.Head02, NewbieTeachingDialogue.Top);
                break;
            // Replays the partner result animation and advances to 14 without showing anything.
            // Step 14 appears on the next RunCurrentStep, which is also where SetBattleInitStep
            // starts on later battles.
            case 13:
                BattleController.ReplayResultPartnerAni();
                NextStep();
                break;
            //最後你能在戰鬥結束時，看到你小角色的好感度有沒有增加，這是會影響你們之間交情的重要主意，如果好感度越高，你們合作起來會更有默契呢
            case 14:
                view.Run(GlobalString.Text_Step_3_15, true, () =>
                {
                    RunCurrentStep();
                }, NewbieTeachingHead.Head02, NewbieTeachingDialogue.Top);
                break;
            //這是觸發傭兵的道具，別忘了這好用的東西
            case 15:
                view.Run(GlobalString.Text_Step_3_16, BattleStepStyle.FunctionBtn4, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head02);
                break;

            case 16:
                view.Run(GlobalString.Text_Step_3_17, BattleStepStyle.HPItem, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head02);
                break;

            case 17:
                view.Run(GlobalString.Text_Step_3_18, BattleStepStyle.FirstSubIcon, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head02);
                break;

            case 18:
                view.Run(GlobalString.Text_Step_3_19, true, () =>
                {
                    RunCurrentStep();
                }, NewbieTeachingHead.Head02, NewbieTeachingDialogue.Top);
                break;

            case 19:
                //如果感覺很難打，白石柴姬也有為你準備哦
                view.Run(GlobalString.Text_Step_3_20, true, () =>
                {
                    RunCurrentStep();
                }, NewbieTeachingHead.Head02, NewbieTeachingDialogue.Top);
                break;

            case 20:
                view.Run(GlobalString.Text_Step_3_21, BattleStepStyle.FunctionBtn3, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head02);
                break;
            //很好用的
            case 21:
                view.Run(GlobalString.Text_Step_3_22, true, () =>
                {
                    RunCurrentStep();
                }, NewbieTeachingHead.Head02, NewbieTeachingDialogue.Top);
                break;
            //一般來說，只有把角色編進完整道具隊伍時，傭兵才會登場
            case 22:
                view.Run(GlobalString.Text_Step_3_23, true, () =>
                {
                    RunCurrentStep();
                }, NewbieTeachingHead.Head02, NewbieTeachingDialogue.Top);
                break;

            case 23:
                view.Run(GlobalString.Text_Step_3_24, BattleStepStyle.FunctionBtn2, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head02);
                break;

            case 24:
                view.Run(GlobalString.Text_Step_3_25, BattleStepStyle.ForthSkill, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head02);
                break;

            //用法一模一樣
            case 25:
                // Shows the same text and MercenaryOk target as step 30.
                view.Run(GlobalString.Text_Step_3_29, BattleStepStyle.MercenaryOk, NewbieTeachingDialogue.Center, NewbieTeachingHead.Head02);
                break;

            // Closes every tutorial element, then advances to 27 without showing it. The next
            // RunCurrentStep call brings up step 27.
            case 26:
                view.Run(string.Empty, null, NewbieTeachingStyle.AllClose, false, null, null, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                NextStep();
                break;
            //接著就換這個傭兵登場
            case 27:
                view.Run(GlobalString.Text_Step_3_26, true, () =>
                {
                    RunCurrentStep();
                }, NewbieTeachingHead.Head02, NewbieTeachingDialogue.Top);
                break;

            case 28:
                view.Run(GlobalString.Text_Step_3_27, BattleStepStyle.MercenaryRole, NewbieTeachingDialogue.Center, NewbieTeachingHead.Head02);
                break;

            case 29:
                view.Run(GlobalString.Text_Step_3_28, BattleStepStyle.MercenarySkill, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head02);
                break; ;

            case 30:
                view.Run(GlobalString.Text_Step_3_29, BattleStepStyle.MercenaryOk, NewbieTeachingDialogue.Center, NewbieTeachingHead.Head02);
                break;

            // Last battle step. It closes everything and neither advances the step nor reloads the
            // chapter.
            case 31:
                view.Run(string.Empty, null, NewbieTeachingStyle.AllClose, false, null, null, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
        }
    }

    /// <summary>
    /// 戰鬥傳出個場景
    /// </summary>
    public void InitFirstBattle()
    {
        // enterStage below takes its stage ID from MapPlayCommonDefine.StaticDatas.questStageData,
        // which is read after this call.
        MapPlayDataManager.StartMapPlay(9101001);

        // Built in memory with constant field values. The leader card ID comes from the constant
        // table lookup, with a fixed level of 90 and Serial -1.
        MercenaryData tempData = new MercenaryData()
        {
            accountID = "11111",
            kind = MercenaryData.eMercenaryKind.MK_ADVENTURER,
            lastOnlineTime = new DateTime(2014, 3, 8, 20, 3, 20),
            leaderInfo = new CardInfo()
            {
                ID = DataStore.GetConstantTabData(32),
                Lv = 90,
                RankValue = 0,
                Serial = -1,
            },
            playerName = "H-Man",
        };
        // Registered before entering the stage, so the mercenary role data exists before the map
        // loads.
        PlayDataMgr.Instance.CreateMercenaryRoleData(tempData);

        ServerProxy.enterStage(MapPlayCommonDefine.StaticDatas.questStageData.ID, "0", (result, enterStageData) =>
        {
            if(result == Result.OK)
            {
                // On success the static mercenary list is cleared before the enter-stage data is
                // stored and the map is entered. Only the mercenary registered through PlayDataMgr
                // above is set up for this battle.
                MapPlayCommonDefine.StaticDatas.mercenaryDatas.Clear();
                PlayDataMgr.Instance.SetEnterStageData(enterStageData);
                MapPlayController.enterMap(null);
            }
        });
    }

    /// <summary>
    /// 改名
    /// </summary>
    /// <param name="obj"></param>
    void TakeName(NewbieObject obj)
    {
        switch (Step)
        {
            //劇情
            case 0:
                HomeUIController.SetUIActive(false);
                MainUI.ShowSmallBtn(false);

                StoryView.PlayStory(100003, () =>
                {
                    HomeUIController.SetUIActive(true);
                    MainUI.ShowSmallBtn(true);

                    // NextStep must come before RunCurrentStep; in the other order the story of
                    // step 0 would play again.
                    NextStep();

                    RunCurrentStep();
                }, false);
                break;
            //改名
            case 1:
                MainUI.ChangePage(MainFuncKind.Home);
                view.Run(GlobalString.Text_Step_4_2, null, NewbieTeachingStyle.TakeName, false, null, null, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
        }
    }

    /// <summary>
    /// 抽卡
    /// </summary>
    void DoGacha(NewbieObject obj)
    {
        switch (Step)
        {
            //進入扭蛋
            case 0:
                view.Run(GlobalString.Text_Step_5_1, true, () =>
                {
                    MainUI.SetNewbie();
                }, NewbieTeachingHead.Head01, NewbieTeachingDialogue.Top);
                break;

            case 1:
                view.Run(GlobalString.Text_Step_5_2, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, () =>
                {
                    // Locks the main function buttons while the player is guided. They stay locked
                    // until step 5's callback calls SetFuncBtnClick(true).
                    MainUI.SetFuncBtnClick(false);
                }, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;

            case 2:
                view.Run(GlobalString.Text_Step_5_3, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, () =>
                {
                    // Re-runs the current step with the same obj, so the objects for the following
                    // steps come from this call's NewbieObject.
                    RunCurrentStep(obj);
                }, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;

            case 3:
                view.Run(GlobalString.Text_Step_5_4, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger);
                break;

            case 4:
                view.Run(GlobalString.Text_Step_5_7, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, () =>
                {
                    // Switches to the home page before running the step, so the step 5 dialogue
                    // appears over the home page.
                    MainUI.ChangePage(MainFuncKind.Home);
                    RunCurrentStep(obj);
                }, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;

            case 5:
                view.Run(GlobalString.Text_Step_5_8, true, () =>
                {
                    MainUI.SetFuncBtnClick(true);
                    // The chapter is reloaded before MainUI.ChangePage and MainUI.SetNewbie run,
                    // so anything they read through Chapter already sees the next chapter at step
                    // 0.
                    RenewChapterStep();
                    MainUI.ChangePage(MainFuncKind.Home);
                    MainUI.SetNewbie();
                }, NewbieTeachingHead.Head01, NewbieTeachingDialogue.Top);
                break;
        }
    }

    /// <summary>
    /// 組隊
    /// </summary>
    /// <param name="obj"></param>
    void DoTeamFormat(NewbieObject obj)
    {
        switch (Step)
        {
            //介紹組隊是什麼
            case 0:
                view.Run(GlobalString.Text_Step_6_1, true, () =>
                {
                    MainUI.ChangePage(MainFuncKind.Home);
                    MainUI.SetNewbie();
                }, NewbieTeachingHead.Head01, NewbieTeachingDialogue.Top);
                break;
            //點選宇宙船進入組隊編輯
            case 1:
                view.Run(GlobalString.Text_Step_6_2, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, () =>
                {
                    SetAllCloseAct();
                    // Buttons are locked after the overlay closes and stay locked until step 6's
                    // callback.
                    MainUI.SetFuncBtnClick(false);
                }, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            //透過這個按鈕可以查看現在隊伍的狀況，隊伍中需至少有1個角色才能出航
            case 2:
                view.Run(GlobalString.Text_Step_6_3, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, SetAllCloseAct, NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            //想要編入隊伍時，從這裡開始
            case 3:
                view.Run(GlobalString.Text_Step_6_4, obj.GetObj(3).transform, NewbieTeachingStyle.DialogueFinger, false, null, SetAllCloseAct, NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            //引導完7號位後，就自動跳到第6步
            case 4:
                // Skip rule: when the team exists and slot index 3 holds a non-zero value, the
                // walkthrough for that slot is skipped. For example, with Team[3] equal to 5, the
                // step jumps to 6 and runs it. Team needs at least four entries for this index.
                // The return stops the step 4 pointer from also being shown.
                if (DataStore.player.Team != null && DataStore.player.Team[3] != 0)
                {
                    JumpStepTo(6);
                    RunCurrentStep(obj);
                    return;
                }

                view.Run(GlobalString.Text_Step_6_5, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, SetAllCloseAct, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            //替換掉已在隊伍中的角色
            case 5:
                view.Run(GlobalString.Text_Step_6_6, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, SetAllCloseAct, NewbieTeachingDialogue.Bottom, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            //從角色列表的後方挑選角色，替換到隊伍中
            case 6:
                view.Run(GlobalString.Text_Step_6_7, true, () =>
                {
                    MainUI.SetFuncBtnClick(true);
                    // After the reload, RunCurrentStep runs step 0 of whatever chapter DataStore
                    // now holds, with the same obj, and does not wait for another screen to start
                    // it.
                    RenewChapterStep();
                    RunCurrentStep(obj);
                }, NewbieTeachingHead.Head01, NewbieTeachingDialogue.Top);
                break;
        }
    }

    /// <summary>
    /// 角色升級
    /// </summary>
    /// <param name="obj"></param>
    void DoCardLvUp(NewbieObject obj)
    {
        switch (Step)
        {
            //介紹強化的位置
            case 0:
                view.Run(GlobalString.Text_Step_7_1, true, () =>
                {
                    if (CardDetail.IsUIExit())
                    {
                        MainUI.SetFuncBtnClick(false);
                        // JumpStepTo runs before RunCurrentStep, so step 3 runs rather than step 0
                        // again. CardDetail.ResetUpperPosition is called between them.
                        JumpStepTo(3);
                        CardDetail.ResetUpperPosition();
                        RunCurrentStep(obj);
                    }
                    else
                    {
                        SetAllCloseAct();
                        MainUI.ChangePage(MainFuncKind.Home);
                        MainUI.SetNewbie();
                    }
                }, NewbieTeachingHead.Head01, NewbieTeachingDialogue.Top);
                break;
            //進入培育班
            case 1:
                view.Run(GlobalString.Text_Step_7_2, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, () =>
                {
                    SetAllCloseAct();
                    MainUI.SetFuncBtnClick(false);
                }, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            //選擇角色
            case 2:
                view.Run(GlobalString.Text_Step_7_3, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, SetAllCloseAct, NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            //進入等級強化功能
            case 3:
                // Step 3 shows nothing: it advances and runs step 4 at once with the same obj.
                NextStep();
                RunCurrentStep(obj);
                break;
            //選擇消耗角色
            case 4:
                view.Run(GlobalString.Text_Step_7_5, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, SetAllCloseAct, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            //確定消耗
            case 5:
                view.Run(GlobalString.Text_Step_7_6, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, SetAllCloseAct, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            //確認進入動畫
            case 6:
                // The second callback closes the overlay and re-runs the current step. This is the
                // only pointer step in this chapter that continues by itself.
                view.Run(GlobalString.Text_Step_7_7, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, () =>
                {
                    SetAllCloseAct();
                    RunCurrentStep(obj);
                }, NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            //進入連鎖強化
            case 7:
                view.Run(GlobalString.Text_Step_7_8, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, SetAllCloseAct, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            //選擇可以連鎖的角色
            case 8:
                view.Run(GlobalString.Text_Step_7_9, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, SetAllCloseAct, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            //說明連鎖強化...
            case 9:
                // Step 9 uses the plain Dialogue style with a callback in the first slot. That
                // callback unlocks a button in CardLvUpAniView and reloads the chapter, but it
                // does not call SetFuncBtnClick(true) the way most other chapter endings do.
                view.Run(GlobalString.Text_Step_7_10, null, NewbieTeachingStyle.Dialogue, true, () =>
                {
                    CardLvUpAniView.SetUnlockBtn();
                    RenewChapterStep();
                }, null, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
        }
    }

    /// <summary>
    /// Hides every tutorial element by passing an empty text with the AllClose style. It is passed
    /// as a method group in many view.Run calls and also called directly at the start of several
    /// callbacks.
    /// </summary>
    void SetAllCloseAct()
    {
        view.Run(string.Empty, null, NewbieTeachingStyle.AllClose, false, null, null, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
    }

    /// <summary>
    /// 選關
    /// </summary>
    void DoSelectStage(NewbieObject obj)
    {
        switch (Step)
        {
            //劇情
            case 0:
                MainUI.ChangePage(MainFuncKind.Home);

                HomeUIController.SetUIActive(false);
                MainUI.ShowSmallBtn(false);
                StoryView.PlayStory(100004, () =>
                {
                    HomeUIController.SetUIActive(true);
                    MainUI.ShowSmallBtn(true);
                    NextStep();

                    // Locks the function buttons before the home controller takes over. They are
                    // unlocked again in step 8's callback.
                    MainUI.SetFuncBtnClick(false);
                    HomeUIController.RunNewbie();
                }, false);
                break;
            //點選宙域航線圖
            case 1:
                view.Run(GlobalString.Text_Step_8_2, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, SetAllCloseAct, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            //進入前方去後方
            case 2:
                // The stage wheel object is turned on for steps 2 and 3 and off again at step 4,
                // before the stage is picked.
                view.SetQuestStageWheelObj(true);
                view.Run(GlobalString.Text_Step_8_3, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, SetAllCloseAct, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.TopLeft);
                break;
            //進入拖後方去前方
            case 3:
                view.SetQuestStageWheelObj(true);
                view.Run(GlobalString.Text_Step_8_4, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, SetAllCloseAct, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.TopLeft);
                break;
            //選擇關卡
            case 4:
                view.SetQuestStageWheelObj(false);
                view.Run(GlobalString.Text_Step_8_5, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, SetAllCloseAct, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            //選擇難度
            case 5:
                view.Run(GlobalString.Text_Step_8_6, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, SetAllCloseAct, NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            //調整道具與傭兵的負重比例
            case 6:
                view.Run(GlobalString.Text_Step_8_7, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, SetAllCloseAct, NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            //進入準備
            case 7:
                view.Run(GlobalString.Text_Step_8_8, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, SetAllCloseAct, NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            //確認消耗道具與傭兵
            case 8:
                view.Run(GlobalString.Text_Step_8_9, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, () =>
                {
                    MainUI.SetFuncBtnClick(true);
                    RenewChapterStep();
                }, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
        }
    }

    /// <summary>
    /// 裝備道具
    /// </summary>
    void PutOnEquipment(NewbieObject obj)
    {
        switch (Step)
        {
            //講解強化角色的用途
            case 0:
                view.Run(GlobalString.Text_Step_10_1, true, () =>
                {
                    SetAllCloseAct();
                    MainUI.SetNewbie();
                }, NewbieTeachingHead.Head01, NewbieTeachingDialogue.Top);
                break;

            //進入培育班
            case 1:
                view.Run(GlobalString.Text_Step_10_2, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, () =>
                {
                    SetAllCloseAct();
                    MainUI.SetFuncBtnClick(false);
                }, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;

            //指點道具
            case 2:
                view.Run(GlobalString.Text_Step_10_3, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, SetAllCloseAct, NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;

            //指點道具決定置入
            case 3:
                view.Run(GlobalString.Text_Step_10_4, obj.GetObj(4).transform, NewbieTeachingStyle.DialogueFinger, false, null, SetAllCloseAct, NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;

            //指點裝置進行解除
            case 4:
                view.Run(GlobalString.Text_Step_10_5, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, SetAllCloseAct, NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;

            //恭喜挖到寶了...XD
            case 5:
                // DialogueWithoutMask with a callback in the first slot. The step ends the chapter
                // from there, so the next chapter starts without any further input.
                view.Run(GlobalString.Text_Step_10_6, null, NewbieTeachingStyle.DialogueWithoutMask, true, () =>
                {
                    SetAllCloseAct();
                    MainUI.SetFuncBtnClick(true);
                    RenewChapterStep();
                    RunCurrentStep(obj);
                }, null, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
        }
    }

    /// <summary>
    /// 裝備道具的強化
    /// </summary>
    void EquipmentLvUp(NewbieObject obj)
    {
        switch (Step)
        {
            //恭喜挖到寶了...XD
            case 0:
                view.Run(GlobalString.Text_Step_11_1, true, () =>
                {
                    SetAllCloseAct();
                    // Unlike DoCardLvUp, the overlay is closed before the branch, so both outcomes
                    // start with everything hidden.
                    if (CardDetail.IsUIExit())
                    {
                        JumpStepTo(3);
                        MainUI.SetFuncBtnClick(false);
                        RunCurrentStep(obj);
                    }
                    else
                    {
                        MainUI.ChangePage(MainFuncKind.Home);
                        MainUI.SetNewbie();
                    }
                }, NewbieTeachingHead.Head01, NewbieTeachingDialogue.Top);
                break;

            //進入培育班
            case 1:
                view.Run(GlobalString.Text_Step_11_2, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, () =>
                {
                    SetAllCloseAct();
                    MainUI.SetFuncBtnClick(false);
                }, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;

            //指點道具
            case 2:
                view.Run(GlobalString.Text_Step_11_3, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, SetAllCloseAct, NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;

            //指點道具決定置入
            case 3:
                view.Run(GlobalString.Text_Step_11_4, obj.GetObj(4).transform, NewbieTeachingStyle.DialogueFinger, false, null, SetAllCloseAct, NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;

            //指點裝置進行解除
            case 4:
                view.Run(GlobalString.Text_Step_11_5, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, SetAllCloseAct, NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;

            //指點強化
            case 5:
                view.Run(GlobalString.Text_Step_11_6, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, SetAllCloseAct, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;

            //說明強化功能
            case 6:
                view.Run(GlobalString.Text_Step_11_7, null, NewbieTeachingStyle.DialogueWithoutMask, true, () =>
                {
                    SetAllCloseAct();
                    MainUI.ChangePage(MainFuncKind.Home);
                    // The obj passed here is null. That is only harmless because step 6 and step 7
                    // show dialogue without a GetObj target.
                    RunCurrentStep(null);
                }, null, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;

            //講解強化限制
            case 7:
                view.Run(GlobalString.Text_Step_11_8, null, NewbieTeachingStyle.DialogueWithoutMask, true, () =>
                {
                    MainUI.SetFuncBtnClick(true);
                    RenewChapterStep();
                }, null, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
                
        }
    }

    /// <summary>
    /// 進階選關
    /// </summary>
    void DoSelectStage2(NewbieObject obj)
    {
        switch (Step)
        {
            //按下出航
            case 0:
                HomeUIController.SetUIActive(true);
                MainUI.ShowSmallBtn(true);
                MainUI.SetFuncBtnClick(false);

                // Advances before the home controller takes over, so whatever it triggers runs
                // step 1 and not step 0.
                NextStep();

                HomeUIController.RunNewbie();

                break;

            //點選宙域航線圖
            case 1:
                view.Run(GlobalString.Text_Step_15_2, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, SetAllCloseAct, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            //進入前方去後方
            case 2:
                view.SetQuestStageWheelObj(true);
                view.Run(GlobalString.Text_Step_15_3, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, SetAllCloseAct, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.TopLeft);
                break;
            //進入拖後方去前方
            case 3:
                view.SetQuestStageWheelObj(true);
                view.Run(GlobalString.Text_Step_15_4, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, SetAllCloseAct, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.TopLeft);
                break;
            //選擇關卡
            case 4:
                view.SetQuestStageWheelObj(false);
                view.Run(GlobalString.Text_Step_15_5, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, SetAllCloseAct, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            //選擇難度
            case 5:
                view.Run(GlobalString.Text_Step_15_6, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, SetAllCloseAct, NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            //調整道具與傭兵的負重比例
            case 6:
                view.Run(GlobalString.Text_Step_15_7, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, SetAllCloseAct, NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            //進入準備
            case 7:
                view.Run(GlobalString.Text_Step_15_8, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, SetAllCloseAct, NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            //確認消耗道具與傭兵
            case 8:
                // The final callback closes the overlay and reloads the chapter. It has no
                // SetFuncBtnClick(true) call.
                view.Run(GlobalString.Text_Step_15_9, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, () =>
                {
                    SetAllCloseAct();
                    RenewChapterStep();
                }, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
        }
    }

    /// <summary>
    /// 卡片改標
    /// </summary>
    void DoCardRefine(NewbieObject obj)
    {
        switch (Step)
        {
            //介紹強化的位置
            case 0:
                view.Run(GlobalString.Text_Step_16_1, true, () =>
                {
                    SetAllCloseAct();
                    if (CardDetail.IsUIExit())
                    {
                        MainUI.SetFuncBtnClick(false);
                        JumpStepTo(3);
                        CardDetail.ResetUpperPosition();
                        RunCurrentStep(obj);
                    }
                    else
                    {
                        MainUI.ChangePage(MainFuncKind.Home);
                        MainUI.SetNewbie();
                    }

                }, NewbieTeachingHead.Head01, NewbieTeachingDialogue.Top);
                break;
            //進入培育班
            case 1:
                view.Run(GlobalString.Text_Step_16_2, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, () =>
                {
                    SetAllCloseAct();
                    MainUI.SetFuncBtnClick(false);
                }, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            //選擇角色
            case 2:
                view.Run(GlobalString.Text_Step_16_3, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, SetAllCloseAct, NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            //卡片改標進行初回
            case 3:
                view.Run(GlobalString.Text_Step_16_4, true, () =>
                {
                    SetAllCloseAct();
                    RunCurrentStep(obj);
                }, NewbieTeachingHead.Head01, NewbieTeachingDialogue.Top);
                break;
            //詢問卡片內容 播放動畫
            case 4:
                // Points at obj entry 6, so a NewbieObject passed for this step needs an object at
                // that index.
                view.Run(GlobalString.Text_Step_16_5, obj.GetObj(6).transform, NewbieTeachingStyle.DialogueFinger, false, null, SetAllCloseAct, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            //播放動畫
            case 5:
                view.Run(GlobalString.Text_Step_16_6, null, NewbieTeachingStyle.DialogueWithoutMask, true, () =>
                {
                    SetAllCloseAct();
                    RunCurrentStep(obj);
                }, null, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            //不用消耗了
            case 6:
                view.Run(GlobalString.Text_Step_16_7, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, SetAllCloseAct, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            //改標上限該卡為8
            case 7:
                view.Run(GlobalString.Text_Step_16_8, true, () =>
                {
                    SetAllCloseAct();
                    RunCurrentStep(obj);
                }, NewbieTeachingHead.Head01, NewbieTeachingDialogue.Top);
                break;
            //進入突破機制
            case 8:
                // Buttons are unlocked here, one step before the chapter ends at step 9.
                view.Run(GlobalString.Text_Step_16_9, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, () =>
                {
                    SetAllCloseAct();
                    MainUI.SetFuncBtnClick(true);
                    RunCurrentStep(obj);
                }, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            case 9:
                view.Run(GlobalString.Text_Step_16_10, true, () =>
                {
                    RenewChapterStep();
                }, NewbieTeachingHead.Head01, NewbieTeachingDialogue.Top);
                break;
        }
    }

    /// <summary>
    /// 突破花標
    /// </summary>
    void DoCardRefineSp(NewbieObject obj)
    {
        switch (Step)
        {
            //介紹強化的位置
            case 0:
                view.Run(GlobalString.Text_Step_17_1, true, () =>
                {
                    SetAllCloseAct();
                    if (CardDetail.IsUIExit())
                    {
                        MainUI.SetFuncBtnClick(false);
                        JumpStepTo(3);
                        CardDetail.ResetUpperPosition();
                        RunCurrentStep(obj);
                    }
                    else
                    {
                        MainUI.ChangePage(MainFuncKind.Home);
                        MainUI.SetNewbie();
                    }

                }, NewbieTeachingHead.Head01, NewbieTeachingDialogue.Top);
                break;
            //進入培育班
            case 1:
                view.Run(GlobalString.Text_Step_17_2, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, () =>
                {
                    SetAllCloseAct();
                    MainUI.SetFuncBtnClick(false);
                }, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            //選擇角色
            case 2:
                view.Run(GlobalString.Text_Step_17_3, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, SetAllCloseAct, NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            //突破花標
            case 3:
                // Uses the plain Dialogue style with a callback in the first slot, where the
                // matching step in DoCardRefine uses the short dialogue overload.
                view.Run(GlobalString.Text_Step_17_4, null, NewbieTeachingStyle.Dialogue, true, () =>
                {
                    SetAllCloseAct();
                    RunCurrentStep(obj);
                }, null, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            //詢問卡片內容 播放動畫
            case 4:
                view.Run(GlobalString.Text_Step_17_5, obj.GetObj(6).transform, NewbieTeachingStyle.DialogueFinger, false, null, SetAllCloseAct, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            //播放動畫
            case 5:
                view.Run(GlobalString.Text_Step_17_6, null, NewbieTeachingStyle.DialogueWithoutMask, true, () =>
                {
                    SetAllCloseAct();
                    RunCurrentStep(obj);
                }, null, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            //不用消耗了
            case 6:
                view.Run(GlobalString.Text_Step_17_7, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, SetAllCloseAct, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            //花標該卡
            case 7:
                view.Run(GlobalString.Text_Step_17_8, null, NewbieTeachingStyle.DialogueWithoutMask, true, () =>
                {
                    SetAllCloseAct();
                    RunCurrentStep(obj);
                }, null, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            //花標上限可花到12
            case 8:
                view.Run(GlobalString.Text_Step_17_9, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, SetAllCloseAct, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;

            //進入花標
            case 9:
                view.Run(GlobalString.Text_Step_17_10, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, () =>
                {
                    SetAllCloseAct();
                    MainUI.SetFuncBtnClick(true);
                    RunCurrentStep(obj);
                }, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            case 10:
                view.Run(GlobalString.Text_Step_17_11, true, () =>
                {
                    RenewChapterStep();
                }, NewbieTeachingHead.Head01, NewbieTeachingDialogue.Top);
                break;
        }
    }
    /// <summary>
    /// 教學購買
    /// </summary>
    /// <param name="obj"></param>
    void ShipSystem_Buy(NewbieObject obj)
    {
        switch (Step)
        {
            case 0:
                view.Run(GlobalString.Text_Step_12_1, true, () =>
                {
                    MainUI.ChangePage(MainFuncKind.Home);
                    MainUI.SetNewbie();
                }, NewbieTeachingHead.Head01, NewbieTeachingDialogue.Top);
                break;
            case 1:
                view.Run(GlobalString.Text_Step_12_2, true, () =>
                {
                    MainUI.ChangePage(MainFuncKind.Home);
                    MainUI.SetNewbie();
                }, NewbieTeachingHead.Head01, NewbieTeachingDialogue.Top);
                break;
            case 2:
                view.Run(GlobalString.Text_Step_12_3, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, () =>
                {
                    MainUI.SetFuncBtnClick(false);
                }, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            case 3:
                // Both callbacks are null, so after this pointer nothing here moves the step
                // forward.
                view.Run(GlobalString.Text_Step_12_4, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, null, NewbieTeachingDialogue.Bottom, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            case 4:
                view.Run(GlobalString.Text_Step_12_5, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, () =>
                {
                }, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
        }
    }

    /// <summary>
    /// 教學接收複製體
    /// </summary>
    /// <param name="obj"></param>
    void ShipSystem_Take(NewbieObject obj)
    {
        switch (Step)
        {
            case -1:
                JumpStepTo(3);
                RunCurrentStep(obj);
                break;
            case 0:
                view.Run(GlobalString.Text_Step_12_2, true, () =>
                {
                    MainUI.ChangePage(MainFuncKind.Home);
                    MainUI.SetNewbie();
                }, NewbieTeachingHead.Head01, NewbieTeachingDialogue.Top);
                break;
            case 1:
                view.Run(GlobalString.Text_Step_12_3, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, () =>
                {
                    MainUI.SetFuncBtnClick(false);
                }, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            case 2:
                view.Run(GlobalString.Text_Step_12_4, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, null, NewbieTeachingDialogue.Bottom, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            case 3:
                view.Run(GlobalString.Text_Step_12_6, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, () =>
                {
                }, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
        }
    }

    /// <summary>
    /// Chapter 19, the same entry pattern as ShipSystem_Take: step -1 jumps to 3. Step 3 points at
    /// obj entry 2 and re-runs, and step 4 ends the chapter.
    /// </summary>
    void ShipSystem_Enhance(NewbieObject obj)
    {
        switch(Step)
        {
            case -1:
                JumpStepTo(3);
                RunCurrentStep(obj);
                break;
            case 0:
                view.Run(GlobalString.Text_Step_12_2, true, () =>
                {
                    MainUI.ChangePage(MainFuncKind.Home);
                    MainUI.SetNewbie();
                }, NewbieTeachingHead.Head01, NewbieTeachingDialogue.Top);
                break;
            case 1:
                view.Run(GlobalString.Text_Step_12_3, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, () =>
                {
                    MainUI.SetFuncBtnClick(false);
                }, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            case 2:
                view.Run(GlobalString.Text_Step_12_4, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, null, NewbieTeachingDialogue.Bottom, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            case 3:
                view.Run(GlobalString.Text_Step_12_8, obj.GetObj(2).transform, NewbieTeachingStyle.DialogueFinger, false, null, () =>
                    {
                        RunCurrentStep(obj);
                    }, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            case 4:
                // Ends the chapter: it reloads the chapter, which sets the step to 0, then
                // overrides the step to -1 and runs it with no obj. The next chapter therefore
                // starts at its -1 case. Chapters 18, 19, 13, 20 and 21 have one; any other
                // chapter shows nothing at -1.
                view.Run(GlobalString.Text_Step_12_9, true, () =>
                    {
                        RenewChapterStep();
                        // Must come after RenewChapterStep. In the reverse order the reload would
                        // reset the step to 0.
                        JumpStepTo(-1);
                        RunCurrentStep();
                    }, NewbieTeachingHead.Head01, NewbieTeachingDialogue.Top);
                break;
        }
    }

    /// <summary>
    /// 搭船教學
    /// </summary>
    void ShipJob(NewbieObject obj)
    {
        switch (Step)
        {
            case -1:
                HomeUIController.SetUIActive(false);
                MainUI.instance.gameObject.SetActive(false);
                StoryView.PlayStory(101010, () =>
                {
                    HomeUIController.SetUIActive(true);
                    MainUI.instance.gameObject.SetActive(true);

                    // Only sets the step. Step 2 runs when something calls RunCurrentStep after
                    // the Team page opens.
                    JumpStepTo(2);
                    MainUI.ChangePage(MainFuncKind.Team);
                }, false);
                
                break;
            case 0:
                HomeUIController.SetUIActive(false);
                MainUI.instance.gameObject.SetActive(false);
                StoryView.PlayStory(101010, () =>
                {
                    HomeUIController.SetUIActive(true);
                    MainUI.instance.gameObject.SetActive(true);

                    view.Run(GlobalString.Text_Step_13_1, true, () =>
                    {
                        MainUI.ChangePage(MainFuncKind.Home);
                        MainUI.SetNewbie();
                    }, NewbieTeachingHead.Head01, NewbieTeachingDialogue.Top);
                }, false);
                
                break;
            case 1:
                view.Run(GlobalString.Text_Step_12_3, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, () =>
                {
                    MainUI.SetFuncBtnClick(false);
                    // The jump to 3 happens inside the callback without RunCurrentStep, so step 3
                    // shows on the next RunCurrentStep call.
                    JumpStepTo(3);
                }, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            case 2:
                view.Run(GlobalString.Text_Step_13_1, true, () =>
                {
                    RunCurrentStep(obj);
                }, NewbieTeachingHead.Head01, NewbieTeachingDialogue.Top);
                break;
            case 3:
                view.Run(GlobalString.Text_Step_13_2, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, null, NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            case 4:
                view.Run(GlobalString.Text_Step_13_3, obj.GetObj(5).transform, NewbieTeachingStyle.DialogueFinger, false, null, () =>
                {
                    RunCurrentStep(obj);
                }, NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            case 5:
                view.Run(GlobalString.Text_Step_13_4, true, () =>
                {
                    RunCurrentStep(obj);
                }, NewbieTeachingHead.Head01, NewbieTeachingDialogue.Top);
                break;
            case 6:
				view.Run(GlobalString.Text_Step_13_5, true, () =>
				{
					RunCurrentStep(obj);
				}, NewbieTeachingHead.Head01, NewbieTeachingDialogue.Top);
                break;
            case 7:
                // Reports chapter 13 as finished, and everything after that happens in the server
                // callback.
                ServerProxy.newbieFinishChapter(13, (Result result) =>
                {
                    // Placed outside the result check, so the function buttons are unlocked even
                    // when the server call fails; only the chapter reload and the message box
                    // depend on an OK result.
                    MainUI.SetFuncBtnClick(true);

                    if (result == Result.OK)
                    {
                        RenewChapterStep();

                        // Asks whether to go to town. The two callbacks switch MainUI to the Town
                        // or Home page.
                        SimpleMsgBox.ShowMsg(GlobalString.Msg_GoToTown, NewbieGoToTown, NewbieNoGoToTown, SimpleMsgBox.eMsgStyle.MS_OK_CANCEL, string.Empty, GlobalString.Button_GoNow, false);
                    }
                });
                break;
        }
    }

    /// <summary>
    /// OK handler of the chapter 13 message box.
    /// </summary>
    void NewbieGoToTown()
    {
        MainUI.ChangePage(MainFuncKind.Town);
    }

    /// <summary>
    /// Cancel handler of the chapter 13 message box.
    /// </summary>
    void NewbieNoGoToTown()
    {
        MainUI.ChangePage(MainFuncKind.Home);
    }

    /// <summary>
    /// 酒館探索
    /// </summary>
    void TownSystem_Explore(NewbieObject obj)
    {
        switch(Step)
        {
            case 0:
                view.Run(GlobalString.Text_Step_14_1, true, () =>
                {
                    RunCurrentStep(obj);
                }, NewbieTeachingHead.Head01, NewbieTeachingDialogue.Top);
                break;
            case 1:
                view.Run(GlobalString.Text_Step_14_2, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, null, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            case 2:
                view.Run(GlobalString.Text_Step_14_3, obj.GetObj(0).transform, NewbieTeachingStyle.ExploreButtonMask, false, null, () =>
                {
                    RunCurrentStep(obj);
                }, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            case 3:
                view.Run(string.Empty, null, NewbieTeachingStyle.AllClose, false, null, null, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
        }
    }
    /// <summary>
    /// 酒館轉職
    /// </summary>
    void TownSystem_Tavern(NewbieObject obj)
    {
        switch (Step)
        {
            case -1:
                view.Run(GlobalString.Text_Step_14_5, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, () =>
                {
                    MainUI.ChangePage(MainFuncKind.Town);
                    JumpStepTo(1);
                }, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            case 0:
                view.Run(GlobalString.Text_Step_14_5, true, () =>
                {
                    RunCurrentStep(obj);
                }, NewbieTeachingHead.Head01, NewbieTeachingDialogue.Top);
                break;
            case 1:
                view.Run(GlobalString.Text_Step_14_6, true, () =>
                {
                    RunCurrentStep(obj);
                }, NewbieTeachingHead.Head01, NewbieTeachingDialogue.Top);
                break;
            case 2:
                view.Run(GlobalString.Text_Step_14_7, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, () =>
                {
                    RunCurrentStep(obj);
                }, NewbieTeachingDialogue.Bottom, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            case 3:
                view.Run(GlobalString.Text_Step_14_8, true, () =>
                {
                    // The class is switched before the next step runs, so that step's dialogue
                    // appears with the new class already selected.
                    TavernView.SwitchClass(CharacterClassKind.Fighter);
                    RunCurrentStep(obj);
                }, NewbieTeachingHead.Head01, NewbieTeachingDialogue.Celing);
                break;
            case 4:
                view.Run(GlobalString.Text_Step_14_9, true, () =>
                {
                    TavernView.SwitchClass(CharacterClassKind.Thief);
                    RunCurrentStep(obj);
                }, NewbieTeachingHead.Head01, NewbieTeachingDialogue.Celing);
                break;
            case 5:
                view.Run(GlobalString.Text_Step_14_10, true, () =>
                {
                    // On an OK result, the chapter is set directly to 21 through the Chapter
                    // setter rather than reloaded from DataStore, then step -1 of TownSystem_Smith
                    // runs with the same obj. For any other result nothing changes, and the
                    // tutorial stays at chapter 20 step 5.
                    ServerProxy.newbieFinishChapter(20, (Result result) =>
                    {
                        if (result == Result.OK)
                        {
                            Chapter = 21;
                            JumpStepTo(-1);
                            RunCurrentStep(obj);
                        }
                    });
                }, NewbieTeachingHead.Head01, NewbieTeachingDialogue.Celing);
                break;
        }
    }

    /// <summary>
    /// Chapter 21, the smith. Step -1 switches to the Town page and sets step 0 without running it.
    /// Steps 0 to 3 are dialogues, with step 2 pointing at obj entry 2. Step 4 finishes the chapter
    /// on the server.
    /// </summary>
    void TownSystem_Smith(NewbieObject obj)
    {
        switch (Step)
        {
            case -1:
                MainUI.ChangePage(MainFuncKind.Town);
                JumpStepTo(0);
                break;
            case 0:
                view.Run(GlobalString.Text_Step_14_11, true, () =>
                {
                    RunCurrentStep(obj);
                }, NewbieTeachingHead.Head01, NewbieTeachingDialogue.Top);
                break;
            case 1:
                view.Run(GlobalString.Text_Step_14_12, true, () =>
                {
                    RunCurrentStep(obj);
                }, NewbieTeachingHead.Head01, NewbieTeachingDialogue.Top);
                break;
            case 2:
                view.Run(GlobalString.Text_Step_14_13, obj.GetObj(2).transform, NewbieTeachingStyle.DialogueFinger, false, null, () =>
                {
                    // Runs with a null obj, which works because steps 3 and 4 never call GetObj.
                    RunCurrentStep(null);
                }, NewbieTeachingDialogue.Bottom, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            case 3:
                view.Run(GlobalString.Text_Step_14_14, true, () =>
                {
                    RunCurrentStep(null);
                }, NewbieTeachingHead.Head01, NewbieTeachingDialogue.Top);
                break;
            case 4:
                view.Run(GlobalString.Text_Step_14_15, true, () =>
                {
                    // Only on an OK result is the chapter reloaded and the home page shown.
                    // Otherwise the tutorial stays at chapter 21 step 4.
                    ServerProxy.newbieFinishChapter(21, (Result result) =>
                    {
                        if (result == Result.OK)
                        {
                            RenewChapterStep();
                            MainUI.ChangePage(MainFuncKind.Home);
                        }
                    });
                }, NewbieTeachingHead.Head01, NewbieTeachingDialogue.Top);
                break;
        }
    }

    /// <summary>
    /// 第一次好感度送禮說明
    /// </summary>
    void FirstFriendshipGift(NewbieObject obj)
    {
        switch (Step)
        {
            case 0:
                view.Run(GlobalString.Text_Step_22_1, true, () =>
                {
                    SetAllCloseAct();
                    MainUI.SetNewbie();
                }, NewbieTeachingHead.Head01, NewbieTeachingDialogue.Top);
                break;

            //進入培育班
            case 1:
                view.Run(GlobalString.Text_Step_22_2, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, () =>
                {
                    SetAllCloseAct();
                    MainUI.SetFuncBtnClick(false);
                }, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            //說明
            case 2:
                view.Run(GlobalString.Text_Step_22_3, obj.GetObj(2).transform, NewbieTeachingStyle.DialogueFinger, false, null, SetAllCloseAct, NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            //給予
            case 3:
                view.Run(GlobalString.Text_Step_22_4, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, SetAllCloseAct, NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            //前往角色詳情
            case 4:
                view.Run(GlobalString.Text_Step_22_5, null, NewbieTeachingStyle.DialogueWithoutMask, true, () =>
                {
                    SetAllCloseAct();
                    RunCurrentStep(obj);
                }, null, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            //播放好感度動畫
            case 5:
                // Both callbacks are null, so this step waits for something outside this method to
                // advance it.
                view.Run(GlobalString.Text_Step_22_6, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, null, NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            //返回宇宙船
            case 6:
                view.Run(GlobalString.Text_Step_22_7, null, NewbieTeachingStyle.DialogueWithoutMask, true, () =>
                {
                    SetAllCloseAct();
                    MainUI.ChangePage(MainFuncKind.Home);
                    RunCurrentStep(null);
                }, null, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;

            case 7:
                view.Run(GlobalString.Text_Step_22_8, null, NewbieTeachingStyle.DialogueWithoutMask, true, () =>
                {
                    MainUI.SetFuncBtnClick(true);
                    RenewChapterStep();
                }, null, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
        }
    }

    /// <summary>
    /// 第二次好感度送禮說明
    /// </summary>
    void SecondFriendshipGift(NewbieObject obj)
    {
        switch (Step)
        {
            case 0:
                view.Run(GlobalString.Text_Step_23_1, true, () =>
                {
                    SetAllCloseAct();
                    MainUI.SetNewbie();
                }, NewbieTeachingHead.Head01, NewbieTeachingDialogue.Top);
                break;

            //進入培育班
            case 1:
                view.Run(GlobalString.Text_Step_23_2, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, () =>
                {
                    SetAllCloseAct();
                    MainUI.SetFuncBtnClick(false);
                }, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;

            //說明
            case 2:
                view.Run(GlobalString.Text_Step_23_3, obj.GetObj(2).transform, NewbieTeachingStyle.DialogueFinger, false, null, SetAllCloseAct, NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            //給予
            case 3:
                view.Run(GlobalString.Text_Step_23_4, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, SetAllCloseAct, NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            //前往角色詳情
            case 4:
                view.Run(GlobalString.Text_Step_23_5, null, NewbieTeachingStyle.DialogueWithoutMask, true, () =>
                {
                    SetAllCloseAct();
                    RunCurrentStep(obj);
                }, null, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            //播放好感度動畫
            case 5:
                view.Run(GlobalString.Text_Step_23_6, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, null, NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;

            case 6:
                view.Run(GlobalString.Text_Step_23_7, null, NewbieTeachingStyle.DialogueWithoutFinger, false, null, null, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
        }
    }

    /// <summary>
    /// Chapter 24, the friendship battle. Step 0 jumps to step 5, stage selection, when
    /// GiftList.Instance exists. Otherwise it restores the home UI, locks the buttons and hands off
    /// to HomeUIController.RunNewbie. Steps 1 to 8 point at the map and stage controls, and step 8
    /// reloads the chapter.
    /// </summary>
    void FriendshipBattle(NewbieObject obj)
    {
        switch (Step)
        {
            case 0:
                view.Run(GlobalString.Text_Step_24_1, true, () =>
                {
                    SetAllCloseAct();
                    if (GiftList.Instance != null)
                    {
                        JumpStepTo(5);
                        RunCurrentStep(obj);

                        // The return keeps the home-UI hand-off below from also running after the
                        // jump to step 5.
                        return;
                    }

                    //如果不存在Instance...
                    HomeUIController.SetUIActive(true);
                    MainUI.ShowSmallBtn(true);
                    MainUI.SetFuncBtnClick(false);
                    HomeUIController.RunNewbie();
                }, NewbieTeachingHead.Head01, NewbieTeachingDialogue.Top);
                break;
            //點選宙域航線圖
            case 1:
                view.Run(GlobalString.Text_Step_24_2, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, SetAllCloseAct, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            //進入前方去後方
            case 2:
                view.Run(GlobalString.Text_Step_24_3, obj.GetObj(3).transform, NewbieTeachingStyle.DialogueFinger, false, null, SetAllCloseAct, NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            //進入前方去後方
            case 3:
                // The wheel object is on for steps 3 and 4 and turned off at step 5, the step that
                // the GiftList shortcut jumps to.
                view.SetQuestStageWheelObj(true);
                view.Run(GlobalString.Text_Step_24_4, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, SetAllCloseAct, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.TopLeft);
                break;
            //進入拖後方去前方
            case 4:
                view.SetQuestStageWheelObj(true);
                view.Run(GlobalString.Text_Step_24_5, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, SetAllCloseAct, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.TopLeft);
                break;
            //選擇關卡
            case 5:
                view.SetQuestStageWheelObj(false);
                view.Run(GlobalString.Text_Step_24_6, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, SetAllCloseAct, NewbieTeachingDialogue.Top, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            //選擇難度
            case 6:
                view.Run(GlobalString.Text_Step_24_7, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, null, NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            //調整道具與傭兵的負重比例
            case 7:
                view.Run(GlobalString.Text_Step_24_8, obj.GetObj(0).transform, NewbieTeachingStyle.DialogueFinger, false, null, SetAllCloseAct, NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
            //進入準備
            case 8:
                // Ends the chapter by reloading it from its second callback. There is no
                // SetFuncBtnClick(true) here, so the buttons locked in step 0 stay locked as far
                // as this method goes.
                view.Run(GlobalString.Text_Step_24_9, obj.GetObj(1).transform, NewbieTeachingStyle.DialogueFinger, false, null, ()=>
                {
                    RenewChapterStep();
                }, NewbieTeachingDialogue.Center, NewbieTeachingHead.Head01, NewbieFingerStyle.Top);
                break;
        }
    }

    /// <summary>
    /// 補送新手用名稱
    /// </summary>
    /// <param name="playerName"></param>
    public void SendNameToServer(string playerName)
    {
        if (string.IsNullOrEmpty(GlobalString.Text_TakeNameEmpty))
            return;

        ServerProxy.chooseName(playerName, (Result result) =>
        {
            // Only an OK result refreshes the player data, returns home, reloads the chapter and
            // runs its step 0 with no obj. For any other result the chapter and step stay as they
            // were.
            if (result == Result.OK)
            {
                DataStore.player.notifyChanged();
                MainUI.ChangePage(MainFuncKind.Home);
                RenewChapterStep();
                RunCurrentStep();
            }
        }); 
    }
}
