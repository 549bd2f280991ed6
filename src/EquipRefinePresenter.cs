/*
 * Holds the refine state for one equipment serial: the selected material serial, where -1 means
 * none, and the list of candidate materials. preload waits for two background textures, then on
 * the next frame sets them, builds the candidate list and sends the item to the view. OnRefine
 * checks the material and the coin balance, asks for confirmation when the material has been
 * refined, and then SendRefineOK hands both serials to the caller's callback and plays the refine
 * animation. OnRefineSp opens the special refine panel, and RefineSpAct handles its confirmation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EquipRefinePresenter
{

    IEquipRefine view;
    int mSerial;
    /// <summary>
    /// Read by OnRefine and by ShowPageAni. GetListData, the material list callbacks and
    /// SendRefineOK overwrite it.
    /// </summary>
    int mMaterialSerial = -1;
    Action<int, int> mRefineAct;
    /// <summary>
    /// Filled only by GetListData, which clears it first.
    /// </summary>
    List<ItemInfo> mMaterialList = new List<ItemInfo>();
    

    public EquipRefinePresenter(IEquipRefine view,int serial, Action<int, int> refineAct)
    {
        this.view = view;
        this.mSerial = serial;
        this.mRefineAct = refineAct;
       
    }

    public  IEnumerator preload()
    {
        // Both loads pass the texture through unchanged. Only their completion matters here.
        CallbackGroup group = new CallbackGroup()
        .add<string, Texture2D>(AssetLoader.loadUiBackground, "UI_bg_items", t => t)
        .add<string, Texture2D>(AssetLoader.loadUiBackground, "catalog_BG", t => t);

        var wait = AssetLoader.waitGroupComplete(group);
        while (wait.MoveNext()) yield return wait.Current;
        // The view is filled on the next frame, after the loads complete.
        App.runAtNextFrame(() =>
            {
                view.ChangeBackground("UI_bg_items", "catalog_BG");
                GetListData();
                ItemInfo info = DataStore.player.GetItemInfo(mSerial);
                view.SetData(info);
            }
        );
    }

    /// <summary>
    /// 找出可素材
    /// </summary>
    private void GetListData()
    {
       
        mMaterialList.Clear();

        ItemInfo curInfo = DataStore.player.GetItemInfo(mSerial);

        if (curInfo == null)
        {
            return;
        }

        var materialData = DataStore.GetEqMaterialData(curInfo.equipmentData.Kind, (byte)curInfo.equipmentData.BaseRank);

        foreach (var infoData in DataStore.player.Items)
        {
            // Equipped items, meaning those with a Holder above 0, are never offered as material.
            if (infoData.Value.SubData != null && infoData.Value.SubData.Holder > 0)//被裝備
            {
                continue;
            }
            if (infoData.Value.ID == materialData)//跟指定id相同
            {
                mMaterialList.Add(infoData.Value);
            }
            else if (infoData.Value.ID == curInfo.ID && (infoData.Key != mSerial))//跟當前id含素材值
            {
                mMaterialList.Add(infoData.Value);
            }
        }

        //找出最低階
        mMaterialList.Sort(CardDataController.SortEquipmentWorst); 
        // After sorting, the first entry becomes the preselected material. An empty list resets
        // the selection to -1, so every rebuild replaces any earlier choice.
        if (mMaterialList.Count > 0)
        {
            mMaterialSerial = mMaterialList[0].Serial;
        }
        else
        {
            mMaterialSerial = -1;
        }
    }

    /// <summary>
    /// 選擇素材
    /// </summary>
    public void OnSelectMaterial()
    {
        // The refine view is hidden while the list is open. Choosing an item stores its serial,
        // and cancelling stores -1. Both paths show the view again and call SetData, which ends in
        // SetPageAni with the new serial.
        view.SetUIActive(false);
        MaterialList.CreateShowData( mMaterialList, (serial) =>
            {
                mMaterialSerial = serial;
                view.SetUIActive(true);
                ItemInfo info = DataStore.player.GetItemInfo(mSerial);
                view.SetData(info);
            }, () => 
            {
                mMaterialSerial = -1;
                view.SetUIActive(true);
                ItemInfo info = DataStore.player.GetItemInfo(mSerial);
                view.SetData(info);
            });
    }

    /// <summary>
    /// 精煉
    /// </summary>
    public void OnRefine()
    {
        //判斷材料是否為空
        if (mMaterialSerial == -1)
        {
            // The material is checked before the coins, so with neither available only the
            // missing-material message appears.
            App.playSound(AudioBox.instance.Error01Sound);
            CentralMsg.ShowMsg(GlobalString.Text_NoMaterial);
            return;
        }

        //判斷是否有錢進行精煉
        var curInfo = DataStore.player.GetItemInfo(mSerial);
        var costvalue = DataStore.GetEquipRefineCost(curInfo.equipmentData.BaseRank, curInfo.SubData.RankValue);
        // The cost uses the item's base rank and its current rank value.
        if (DataStore.player.GameCoin < costvalue )
        {
            App.playSound(AudioBox.instance.Error01Sound);
            string jumpTo = GlobalString.Button_JumpTo;
            SimpleMsgBox.ShowMsg(GlobalString.Text_NoMoney, GoToExchangeMoney, null, SimpleMsgBox.eMsgStyle.MS_OK_CANCEL, string.Empty, jumpTo);
            return;
        }

        var materialInfo = DataStore.player.GetItemInfo(mMaterialSerial);
        //素材強化大於一顆星才有警告提示
        if (materialInfo.SubData.RankValue > 0)
        {
            SimpleMsgBox.ShowMsg(GlobalString.Text_CheckEquipRefineMaterialMsg,SendRefineOK, null, SimpleMsgBox.eMsgStyle.MS_OK_CANCEL, string.Empty, string.Empty);
        }
        else
        {
            SendRefineOK();
        }   
    }

    /// <summary>
    /// 執行精練
    /// </summary>
    private void SendRefineOK()
    {
        // Fetched before the callback runs, and this same object is later passed to SetData when
        // the animation ends.
        var curInfo = DataStore.player.GetItemInfo(mSerial);
        if (mRefineAct != null)
        {
            // The caller receives the equipment serial and then the material serial.
            mRefineAct(mSerial, mMaterialSerial);
        }
        App.playSound(AudioBox.instance.Magic02Sound);
        EquipmentCommonAni.CreateShowData(curInfo.equipmentData.BaseRank, ResourceMgr.IconKind.IK_PROP, curInfo.itemData.Icon,
        GlobalString.EquipmentRefineSuccess, () =>
        {
            // The selection is cleared and the list rebuilt, which preselects a new first
            // candidate if one remains.
            mMaterialSerial = -1;
            GetListData();
            view.SetData(curInfo);

        }, EquipmentCommonAni.EffectKind.Refine);
    }

    /// <summary>
    /// 精煉神
    /// </summary>
    public void OnRefineSp()
    {
        App.playSound(AudioBox.instance.Btn03Sound);
        // The panel is told whether the player holds enough of the required item, and RefineSpAct
        // is its confirm callback.
        RefineSp.CreateShowData(mSerial, false, view.CheckRefineSpBtnEnable(mSerial), RefineSpAct);
    }

    private void GoToExchangeMoney()
    {
        MainUI.ChangePage(MainFuncKind.Activity, ActivitiesKind.GameCoinExchange);
    }

    /// <summary>
    /// 精煉勾選精煉神
    /// </summary>
    /// <param name="serial"></param>
    void RefineSpAct(int serial)
    {
        ItemInfo CurInfo = DataStore.player.GetItemInfo(serial);
        //可检查的都检查
        if (CurInfo == null || CurInfo.SubData.RankValue < CardDataController.RankValueLimit(CurInfo.equipmentData) || CurInfo.equipmentData.RankUpNextID == 0)
        {
            App.playSound(AudioBox.instance.Error01Sound);
            return;
        }

        // The coin check uses GetEquipRefineCost with a fixed rank value of 9, not the item's own
        // rank value.
        if (DataStore.player.GameCoin < DataStore.GetEquipRefineCost(CurInfo.equipmentData.BaseRank, 9))
        {
            App.playSound(AudioBox.instance.Error01Sound);
            string jumpTo = GlobalString.Button_JumpTo;
            SimpleMsgBox.ShowMsg(GlobalString.Text_NoMoney, GoToExchangeMoney, null, SimpleMsgBox.eMsgStyle.MS_OK_CANCEL, string.Empty, jumpTo);
            return;
        }
        if (!DataStore.CheckPropEnough(CurInfo.equipmentData.RankUpProp))
        {
            App.playSound(AudioBox.instance.Error01Sound);
            return;
        }
        App.playSound(AudioBox.instance.Magic01Sound);
        //更新資料
        IPropsRepository repository = new PropsRepository();
        repository.SetEquipmentRefineSp(serial,
            () =>
            {
                // A new ItemInfo with only ID set is used to read the next form's equipment data
                // and icon. If that data is null, the method logs the ID and plays no animation.
                ItemInfo nextLvInfo = new ItemInfo();
                nextLvInfo.ID = CurInfo.equipmentData.RankUpNextID;
                if (nextLvInfo.equipmentData == null)
                {
                    Util.Log("ID = " + nextLvInfo.ID + " equipmentData == null");
                    return;
                }

                // The end action is null, so the animation is not destroyed automatically. Its
                // hint button closes this screen and opens the item hint for the serial, and its
                // OK button just closes the screen.
                EquipmentCommonAni.CreateShowData(nextLvInfo.equipmentData.BaseRank, ResourceMgr.IconKind.IK_PROP, nextLvInfo.itemData.Icon,
                   GlobalString.EquipmentGodSuccess, null, EquipmentCommonAni.EffectKind.RefineSp, () =>
                   {
                       view.CloseUI();
                       ItemHintView.CreateShowData(serial);
                   }
               , () =>
               {
                   view.CloseUI();
               });
            }
            );
    }

    public void OnHint()
    {
        //叫出丹認視窗
        ItemHintView.CreateShowData(mSerial);
    }

    /// <summary>
    /// Forwards the current material serial to the view, where -1 stops the value cycling.
    /// </summary>
    public void ShowPageAni()
    {
        //开始精练动画
        view.SetPageAni(mMaterialSerial);
    }

}
