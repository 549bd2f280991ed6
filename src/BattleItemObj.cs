/*
 * Fills one battle item row from a UseItemData. It looks up the item's static data by ID to set
 * the icon, name, category and description, and shows the usable count against the item's
 * BFAmount. It binds the row's toggle so that changes are written back into the data passed in. A
 * row whose usable count is zero removes itself.
 */
using UnityEngine;
using BattlePlayCommonDefine;

public class BattleItemObj : MonoBehaviour {

    public ItemInfo Info;

    public UILabel Name;

    public UILabel Intro;

    public UILabel Category;

    public UITexture Icon;

    public UILabel IconNum;

    public GameObject CheckObj;

    public GameObject IconObj;

    public UIToggle Toggle;

    /// <summary>
    /// Set by SetItemData; the toggle handler below writes checkEquip on the data object passed to
    /// that call.
    /// </summary>
    public UseItemData myUseItemData;    

    public void SetItemData(UseItemData data)
    {
        myUseItemData = data;
        ItemData itemData = DataStore.GetItemData(myUseItemData.itemInfoTabData.ID);

        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, itemData.Icon, Icon);

        gameObject.name = itemData.ID.ToString();
        Name.text = itemData.Name;
        Category.text = CardDataController.GetPropsCategoryStr(itemData.Category);
        Intro.text = itemData.Explain;        
        // 보유량 데이터 표시(표시 데이터 = 몇개 가진 아이템 / 소모 수)
        ItemInfoTabData itemInfoData = DataStore.GetItemInfoTabData(myUseItemData.itemInfoTabData.ID);
        // Shows the usable count over BFAmount; for example, canUseNum 2 and BFAmount 5 give
        // "2/5".
        IconNum.text = string.Format("{0}/{1}", data.canUseNum, itemInfoData.BFAmount);
            
        Toggle.value = data.checkEquip;
        // The toggle is first set from data.checkEquip, and only then is the onChange handler
        // added that keeps data.checkEquip in step with later changes.
        EventDelegate.Add(Toggle.onChange, () =>
                                                  {
                                                      data.checkEquip = Toggle.value;
                                                  });

        // The click handler reads Toggle.value to pick the sound: the check sound when it reads
        // on, the erase sound otherwise.
        UIEventListener.Get(Toggle.gameObject).onClick = (isDown) =>
                                                                  {
                                                                      if (Toggle.value)
                                                                      {
                                                                          App.playSound(AudioBox.instance.Check01Sound);
                                                                      }
                                                                      else
                                                                      {
                                                                          App.playSound(AudioBox.instance.Erase01Sound); 
                                                                      }
                                                                  };

        // Items with nothing left to use are removed. Unity destroys the object at the end of the
        // frame, after all the setup above has already run.
        if (data.canUseNum == 0)
        {
            Destroy(gameObject);
        } 
    }

}
