/*
 * Shows one battle item as a button with its icon and remaining-use count. SetUseItemData binds
 * the item data and subscribes to its count changes. When the count reaches zero the object
 * destroys itself, and OnDestroy unsubscribes and raises OnItemObjDestroy. Clicks raise
 * OnItemSelected with the bound data.
 */
using UnityEngine;

public class UseItemObjController : MonoBehaviour {
	/// <summary>
	/// 物品圖片
	/// </summary>
	public UITexture mySprite;
	/// <summary>
	/// 物品剩餘數字
	/// </summary>
	public UILabel myNumLabel;
	/// <summary>
	/// 爆炸光圈
	/// </summary>
	public GameObject frameTween;
	public UISprite frame;

	private BattlePlayCommonDefine.UseItemData myUseItemData;

	//儲存當前物品資料
	public BattlePlayCommonDefine.UseItemData GetMyUseItemData() {
		return myUseItemData;
	}

	void Start () {
		UIEventListener.Get(this.gameObject).onClick = OnItemBtnClicked;
	}
	
	void Update () {
	}

	void OnDestroy() {
		if(myUseItemData != null) {
			myUseItemData.OnCanUseNumChanged -= SetNumber;
		}

		if(OnItemObjDestroy != null) {
			OnItemObjDestroy(this.gameObject);
		}
	}

	public void SetUseItemData(BattlePlayCommonDefine.UseItemData data) {
		// Must be called before the button is used; until then, clicks pass null data and count
		// changes are not received.
		gameObject.name = data.itemInfoTabData.ID.ToString();
		myUseItemData = data;
		myUseItemData.OnCanUseNumChanged += SetNumber;
		//讀取道具圖片
		ItemData itemData = DataStore.GetItemData(myUseItemData.itemInfoTabData.ID);
		ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, itemData.Icon, mySprite);

		SetNumber(data.canUseNum);
	}

	//顯示當前物品使用數量資訊
	private void SetNumber(int num) {
		if(myUseItemData == null) {
			return;
		}
		var itemInfoData = DataStore.GetItemInfoTabData(myUseItemData.itemInfoTabData.ID);
		// Shows the remaining count over the table's BFAmount, for example 2/5.
		myNumLabel.text = string.Format("{0}/{1}",num,itemInfoData.BFAmount);
		//如果數量歸零，刪除該物品物件
		if(num == 0) {
			// Unity destroys the object at the end of the frame, and OnDestroy then unsubscribes
			// and notifies listeners.
			Destroy(this.gameObject);
		}
	}

	private void OnItemBtnClicked(GameObject obj) {
		if(OnItemSelected != null) {
			OnItemSelected(myUseItemData,obj);
		}
	}

	public event DelegateDefine.DelegatGameObjReturnVoid OnItemObjDestroy;
	public event DelegateDefine.DelegateUseItemAndGameObjectReturnVoid OnItemSelected;

	/// <summary>
	/// 閃爍效果
	/// </summary>
	public void SetFlashActive(bool isFlash) {
		frameTween.SetActive(isFlash);
		if(!isFlash) {
			// Sets full opacity when flashing stops, so the frame is not left at whatever alpha it
			// had.
			frame.alpha = 1f;
		}
	}

}
