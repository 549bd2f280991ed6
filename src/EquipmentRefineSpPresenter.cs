/*
 * Follows the same flow as the card upgrade presenter, but for equipment. Init waits for the items
 * background, then sets the title and frame and calls SetIconBtnPic(true), where the card screen
 * passes false. On the next frame it loads the item by serial, and it has no newbie step.
 * OnRefineSpAct forwards the serial to the stored callback.
 */
using System;
using System.Collections;
using UnityEngine;
public class EquipmentRefineSpPresenter
{
    private IRefineSp view;
    private int mSerial;
    Action<int> mRefineSpAct;

    public EquipmentRefineSpPresenter(IRefineSp view, int serial, Action<int> refinespact)
    {
        this.view = view;
        this.mSerial = serial;
        this.mRefineSpAct = refinespact;
    }

    public IEnumerator Init()
    {
        bool backgroundLoaded = false;

        AssetLoader.loadUiBackground("UI_bg_items", delegate(Texture2D texture)
        {
            backgroundLoaded = true;
        });

        while (!backgroundLoaded)
        {
            yield return null;
        }

        yield return null;

        view.SetTitle(GlobalString.EquipmentGod);
        view.ChangeBackground("UI_bg_items");
        view.SetIconBg("item_upgrade_mainframe");
        view.SetIconBtnPic(true);
        view.SetRefineSpBtnLbl(GlobalString.EquipmentGod);

        App.runAtNextFrame(() =>
        {
            this.SetData();
        });       
    }

    private void SetData()
    {        
        // A serial with no matching item leaves the view's equipment data untouched.
        ItemInfo itemInfo = DataStore.player.GetItemInfo(mSerial);
        if (null != itemInfo)
        {
            view.SetEquipmentData(itemInfo);
        }
    }

    public void OnRefineSpAct()
    {
        if (null != mRefineSpAct)
            mRefineSpAct(mSerial);
    }
}
