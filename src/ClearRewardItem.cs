/*
 * Shows one reward entry (item texture with frame, name and amount) and reports its ItemID through
 * HintAct when tapped, so the owner can open an item hint.
 */
using UnityEngine;

public class ClearRewardItem : MonoBehaviour {

    public UITexture ItemSprite;
    public UISprite FrameSp;
    public UILabel NameLabel;
    public UILabel AmountLabel;

    public int ItemID;
    public System.Action<int> HintAct;

    void Start()
    {
        UIEventListener.Get(gameObject).onClick = DoHint;
    }

    void Update()
    {
     
    }

    void DoHint(GameObject g)
    {
        if (HintAct != null) HintAct(ItemID);
    }

    /// <summary>
    /// Does nothing if the entry or its ItemData lookup is null. The amount is written only after
    /// the other overload has set ID, texture and name.
    /// </summary>
    public void SetData(UpdatedItemData item)
    {
        if (item == null) return;
        ItemData itemData = DataStore.GetItemData(item.item);
        if (itemData == null) return;
        SetData(itemData);
        AmountLabel.text = item.amount.ToString();
    }

    public void SetData(ItemData item)
    {
        if (item == null) return;
        ItemID = item.ID;
        CardDataController.SetItemTextureWithFrame(item.ID, ItemSprite, FrameSp, null);
        NameLabel.text = item.Name;
    }

}
