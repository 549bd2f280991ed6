/*
 * One row of the material list. SetData looks up the item by serial in the player's inventory and
 * fills in its name, a frame by base rank, the level, the plus-rank text, the icon and the rank
 * stars. The select button passes the serial to the callback given in SetData, and the hint area
 * opens an item hint for the same serial.
 */
using UnityEngine;

public class MaterialListChild : MonoBehaviour
{
    public GameObject BtnObj;
    public GameObject HintObj;
    public UILabel Name;
    public UILabel Level;
    public UITexture IconSp;
    public UISprite FrameSp;
    public StarGroup RankGroup;
    public UILabel IconLv;
    public UILabel BtnLabel;

    void Start()
    {
        BtnLabel.text = GlobalString.Select;
        UIEventListener.Get(BtnObj).onClick = DoBtn;
        UIEventListener.Get(HintObj).onClick = DoHint;
    }

    System.Action<int> mBtnAct;
    /// <summary>
    /// Stays -1 until SetData runs, so a click before that passes -1.
    /// </summary>
    int mSerial = -1;

    public void SetData(int serial, System.Action<int> btnact)
    {
        mSerial = serial;
        ItemInfo info = DataStore.player.GetItemInfo(serial);
        mBtnAct = btnact;
        
        CardDataController.SetItemNameLabel(info, Name);
        CardDataController.SetFrame(eFrameSpKind.item, info.equipmentData.BaseRank, FrameSp);
        Level.text = info.SubData.Level.ToString();
        // A RankValue of 3, for example, shows "+3".
        IconLv.text = string.Format("+{0}", info.SubData.RankValue);
        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, info.itemData.Icon, IconSp);
        RankGroup.SetEquipRankSp(info.equipmentData);


    }

    void DoBtn(GameObject obj)
    {
        if (mBtnAct != null)
        {
            mBtnAct(mSerial);
        }
    }

    void DoHint(GameObject obj)
    {
        ItemHintView.CreateShowData(mSerial);
    }
}
