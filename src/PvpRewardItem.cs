/*
 * Reward entry: it sets the name and ItemID from the item's data when that data is found, and
 * always sets the icon and amount label from the update data.
 */
using UnityEngine;

public class PvpRewardItem : MonoBehaviour {

	public UITexture Icon;
	public UILabel ItemName;
	public UILabel AmountLabel;

	public int ItemID;

	void Start () {
	}
	
	void Update () {
	}

	public void SetData(UpdatedItemData data) {
		ItemData itemData = DataStore.GetItemData(data.item);
		if (itemData != null) {
			ItemName.text = itemData.Name;
			ItemID = itemData.ID;
		}
		ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, data.item, Icon);
		AmountLabel.text = data.amount.ToString();
	}
}
