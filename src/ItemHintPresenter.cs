/*
 * Presents the detail screen for one ItemInfo. After the item background loads, it chooses the
 * equipment or plain-item layout, reads the description and friendship text, builds the list of
 * places the item can be obtained, and shows the current tab. Source entries depend on the item's
 * Resource value. Stage sources are checked one at a time against the player's level and the open
 * state of their activity, explore, special or story page, with story progress judged by the
 * repository. Enterable entries get an action that opens the target and closes this view; the
 * others show a red name and a disabled button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class ItemHintPresenter
{
    private string IntroStr = string.Empty;
    private string FriendStr = string.Empty;

    private ItemHintView view;
    private IItemHintRepository repository;

    /// <summary>
    /// Starts at the enum's default value, so ShowTabData first shows whichever tab that value
    /// names until ChangeTab is called.
    /// </summary>
    private ItemHintTabKind mTabKind;
    
    private ItemInfo info;

    public ItemHintPresenter(ItemHintView view, ItemInfo info)
        : this(view, info, new ItemHintRepository()) { }

    public ItemHintPresenter(ItemHintView view, ItemInfo info, IItemHintRepository repository)
    {
        this.view = view;
        this.repository = repository;
        this.info = info;
    }

    public IEnumerator Init()
    {
        // The loading icon stays visible until the background is loaded, then is hidden on the
        // next frame together with the rest of the setup.
        LoadingTransition.ShowLoadingIcon(true, false);

        bool backgroundLoaded = false;
        AssetLoader.loadUiBackground("UI_bg_items", delegate(Texture2D texture)
        {
            backgroundLoaded = true;
        });

        while (!backgroundLoaded)
            yield return null;

        App.runAtNextFrame(delegate
        {
            LoadingTransition.ShowLoadingIcon(false, false);

            view.ChangeBackground("UI_bg_items");

            // The equipment layout is used only for category 1 items that have equipment data
            // whose Kind is not 4. Every other item gets the prop title and the equipment group
            // hidden.
            if (info.itemData.Category == 1 && info.equipmentData != null && info.equipmentData.Kind != 4)
            {
                view.SetTitle(GlobalString.EquipmentDetail);
                view.SetEquipmentData(info);
            }
            else
            {
                view.SetTitle(GlobalString.Text_PropDetail);
                view.SetEquipmentGroupActive(false);
            }

            // SetDataStr must run before ShowTabData: the text tabs read IntroStr and FriendStr,
            // and the source rows are built inside SetDataStr.
            SetDataStr();
            view.SetBaseData(info);
            ShowTabData();
        });
    }


    /// <summary>
    /// Only stores the tab and redraws it; the strings and source rows built during Init are
    /// reused.
    /// </summary>
    public void ChangeTab(ItemHintTabKind tabKind)
    {
        mTabKind = tabKind;

        ShowTabData();
    }

    private void SetDataStr()
    {
        // When item data or equipment data is missing, the matching string keeps its empty
        // default.
        if(info.itemData != ItemData.Null)
        {
            IntroStr = info.itemData.Explain;
        }
        
        if (info.equipmentData != null)
        {
            FriendStr = info.equipmentData.FriendText;
        }

        SetSourceData();
    }

    private void SetSourceData()
    {
        // Without item data, no source rows are created at all.
        if(info.itemData == ItemData.Null)
        {
            return;
        }

        view.ResetResourceGroupScrollView();

        BetterList<sItemHintData> listData = new BetterList<sItemHintData>();

        // Each Resource case yields one row, except Stage, which yields one row per usable stage
        // number. A value matching no case leaves the list empty, and the empty list is still
        // passed to the view.
        switch (info.itemData.Resource)
        {
            case (int)ItemResourceType.None:
                listData.Add(SetNoFragmentInfo());
                break;
            case (int)ItemResourceType.Stage:
                // A null stage array is treated as having no source.
                if (info.itemData.FragmentStageNo == null)
                {
                    listData.Add(SetNoFragmentInfo());
                    break;
                }
                else
                {
                    listData = SetStageInfo();
                    break;
                }
            case (int)ItemResourceType.Activity:
                listData.Add(SetActivityInfo());
                break;
            case (int)ItemResourceType.EquipmentStore:
                listData.Add(SetEquipmentStoreInfo());
                break;
            case (int)ItemResourceType.FreeText:
                listData.Add(SetFreeTextInfo());
                break;
        }

        view.CreateSourceChild(listData);
    }

    /// <summary>
    /// Informational row only: the button is hidden and no action is set.
    /// </summary>
    private sItemHintData SetNoFragmentInfo()
    {
        sItemHintData temData = new sItemHintData();
        temData.BtnActive = false;
        temData.NameStr = GlobalString.NoFragmentSource;
        return temData;
    }

    private sItemHintData SetActivityInfo()
    {
        sItemHintData tempData = new sItemHintData();
        tempData.NameStr = GlobalString.FragmentSourceActivity;
        // The hint view is closed before the main page switches to Activity.
        tempData.Act = delegate
        {
            view.DestroyUI();

            MainUI.ChangePage(MainFuncKind.Activity);
        };
        return tempData;
    }

    private BetterList<sItemHintData> SetStageInfo()
    {
        BetterList<sItemHintData> singleStageData = new BetterList<sItemHintData>();

        for (int i = 0; i < info.itemData.FragmentStageNo.Length; ++i)
        {
            // Stage numbers of zero or below are skipped, as are stages or tags missing from
            // DataStore, so the result can have fewer rows than the array, or none.
            if (info.itemData.FragmentStageNo[i] <= 0)
                continue;

            QuestStageData stage = DataStore.GetQuestStageData(info.itemData.FragmentStageNo[i]);
            if (stage == null)
                continue;

            QuestStageTag tag = DataStore.GetQuestStageTag(stage.TagID);
            if (tag == null)
                continue;

            sItemHintData temData = new sItemHintData();

            // The row text is the tag name and the stage name joined by a space.
            string name = string.Format("{0} {1}", tag.Name, stage.Name);

            switch (tag.Kind)
            {
                case QuestPageType.Activity:
                    ActivityStageTagData actTag = DataStore.GetActivityStageTagData(stage.TagID);
                    DateTime temp = Util.longToDateTime(DataStore.serverTime);

                    // Activity stages need the player level, an activity tag entry for the stage's
                    // tag ID, and DataStore reporting that activity as open.
                    if (repository.CheckPlayerLvCanEnterStage(tag.StageLevel) && actTag != null && DataStore.IsActivityStageOpen(actTag))
                    {
                        SetStageEnableChild(temData, name, delegate
                        {
                            ShowStageDetailUI(stage.ID, tag.Kind);
                        });
                    }
                    else
                    {
                        SetStageDisableChild(temData, name);
                    }

                    break;

                case QuestPageType.Explore:
                    long endTime = 0;
                    // A stage missing from the player's explore table leaves endTime at 0, and
                    // that value is still passed to CheckExploreStageOpen.
                    DataStore.player.Explore.Stage.TryGetValue(stage.ID, out endTime);

                    if (repository.CheckPlayerLvCanEnterStage(tag.StageLevel) && DataStore.player.CheckExploreStageOpen(endTime))
                    {
                        SetStageEnableChild(temData, name, delegate
                        {
                            ShowStageDetailUI(stage.ID, tag.Kind);
                        });
                    }
                    else
                    {
                        SetStageDisableChild(temData, name);
                    }
                    break;

                case QuestPageType.Special:
                    // The special entry is matched by the stage's tag ID. The stage is enterable
                    // when its SortIndex is at most one past the entry's curr; for example, curr 3
                    // allows SortIndex up to 4.
                    PlayerSpecialStageData specialData = DataStore.player.SpecialStage.Find(delegate(PlayerSpecialStageData t) 
                        {
                            return t.stage == stage.TagID;
                        });
                    if (repository.CheckPlayerLvCanEnterStage(tag.StageLevel) && specialData != null && stage.SortIndex <= specialData.curr + 1)
                    {
                        SetStageEnableChild(temData, name, delegate
                        {
                            ShowStageDetailUI(stage.ID, tag.Kind);
                        });
                    }
                    else
                    {
                        SetStageDisableChild(temData, name);
                    }
                    break;
                case QuestPageType.Story:

                    // Story stages rely on the repository, which compares the tag and sort index
                    // with the player's last cleared stage.
                    if(repository.CheckPlayerLvCanEnterStage(tag.StageLevel) && repository.CheckCanEnterStage(stage.TagID, stage.SortIndex))
                    {
                        SetStageEnableChild(temData, name, delegate
                        {
                            ShowStageDetailUI(stage.ID, tag.Kind);
                        });
                    }
                    else
                    {
                        SetStageDisableChild(temData, name);
                    }
                    break;
            }

            // A tag kind with no matching case leaves temData at its defaults: button shown and
            // enabled, empty name, no action.
            singleStageData.Add(temData);
        }

        return singleStageData;
    }

    /// <summary>
    /// The detail view opens with the page type of the stage's tag.
    /// </summary>
    private void ShowStageDetailUI(int stageID, QuestPageType kind)
    {
        QuestStageDetailView.Create(stageID, kind);
        view.DestroyUI();
    }

    private void SetStageEnableChild(sItemHintData data, string name, System.Action act)
    {
        data.BtnActive = true;
        data.NameStr = name;
        data.BtnEnable = true;
        data.Act = act;
    }

    /// <summary>
    /// Disabled rows keep a visible button, but the name is wrapped in NGUI red color markup and
    /// Act is left unset.
    /// </summary>
    private void SetStageDisableChild(sItemHintData data, string name)
    {
        data.BtnActive = true;
        data.NameStr = string.Format("[ff0000]{0}[-]", name);
        data.BtnEnable = false;
    }

    private sItemHintData SetEquipmentStoreInfo()
    {
        sItemHintData storeData = new sItemHintData();
        storeData.NameStr = GlobalString.FragmentSourceEquipmentStore;
        storeData.Act = delegate
        {
            view.DestroyUI();
            // The equipment store is created only when no instance is already open.
            if(EquipVendorView.mInstance == null)
                EquipVendorView.Create();
        };
        return storeData;
    }

    private sItemHintData SetFreeTextInfo()
    {
        sItemHintData temData = new sItemHintData();
        // Free-text rows show the item's own ResourceText, with no button.
        temData.NameStr = info.itemData.ResourceText;
        temData.BtnActive = false;
        return temData;
    }

    private void ShowTabData()
    {
        // SetTabLbl takes one flag per tab, in the order intro, friendship, fragment stage. The
        // text tabs reset the scroll view and swap the label text; the fragment tab only shows the
        // group built in SetSourceData, without rebuilding its rows.
        switch (mTabKind)
        {
            case ItemHintTabKind.Intro:
                view.SetSourceGroupActive(false);
                view.ResetTextGroupScrollView();
                view.SetTabLbl(true, false, false);
                view.SetTextGroupLbl(IntroStr);
                break;
            case ItemHintTabKind.Friendship:
                view.SetSourceGroupActive(false);
                view.ResetTextGroupScrollView();
                view.SetTabLbl(false, true, false);
                view.SetTextGroupLbl(FriendStr);
                break;
            case ItemHintTabKind.FragmentStage:
                view.SetSourceGroupActive(true);
                view.SetTabLbl(false, false, true);
                break;
        }
    }
}
