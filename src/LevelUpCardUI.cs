/*
 * Builds and shows the list of cards that levelled up. CreateUI instantiates the list prefab under
 * a parent, or under "UI Root" by default. LoadAllLevelUpCardInfos adds one LevelUpCardItem per
 * entry in PlayDataMgr's levelUpCardList. The OK button hides the list and raises OnOKEvent.
 */
using UnityEngine;
using System.Collections.Generic;
using DelegateDefine;

public class LevelUpCardData
{
	public int	CardSerial;
	public int	oldLV;
	public int	newLV;
};

public class LevelUpCardUI : MonoBehaviour{
	public UIScrollView myScrollView;
	public UIGrid		myGrid;

	public GameObject	myOKBtn;

	public AudioClip	OkSoundClip;

	public event DelegateVoidReturnVoid OnOKEvent;

	void Start()
    {
		UIEventListener.Get(myOKBtn).onClick = OnOkBtnClicked;
    }

	/// <summary>
	/// Returns null when there is no parent, the prefab fails to load, or instantiation fails. Each
	/// case is logged.
	/// </summary>
	public static LevelUpCardUI CreateUI(GameObject inputParent = null)
	{
		GameObject	uiroot = inputParent;
		if(uiroot == null)
		uiroot = GameObject.Find("UI Root");
		if(uiroot == null){
			Util.Log("Can't find UIRoot");
			return null;
		}

        GameObject prefab = Resources.Load<GameObject>("UI/MapPlay/LevelUpCardListUI");
        if (prefab == null){
            Util.Log("Can't load LevelUpCardListUI");
            return null;
        }

        GameObject go = NGUITools.AddChild(uiroot, prefab);
        if (go == null){
            Util.Log("Can't Instantiate LevelUpCardListUI");
            return null;
        }
		// 掛出來也要調整座標
		go.transform.localPosition = prefab.transform.localPosition;
        LevelUpCardUI iface = go.GetComponent<LevelUpCardUI>();

        return iface;
	}

	public void LoadAllLevelUpCardInfos()
	{
		List<BattlePlayCommonDefine.LevelUpCardChgInfo> cardChgInfo = PlayDataMgr.Instance.levelUpCardList;

		GameObject prefab = Resources.Load<GameObject>("UI/MapPlay/LevelUpCardItem");
		
		// Each call appends rows for every entry in the list. An empty list adds nothing, and the
		// scroll view is still reset.
		foreach(BattlePlayCommonDefine.LevelUpCardChgInfo cci in cardChgInfo){
			GameObject go = NGUITools.AddChild(myGrid.gameObject,prefab);
			LevelUpCardItem item = go.GetComponent<LevelUpCardItem>();
			item.SetData(cci);
		}

		// The reset comes after all rows are added, so the view measures the full content.
		myScrollView.ResetPosition();
	}
	
	void OnOkBtnClicked( GameObject obj)
	{
		App.playSound(OkSoundClip);
		// The list is deactivated, not destroyed, before listeners run.
		this.gameObject.SetActive(false);
		if (OnOKEvent != null) {
						OnOKEvent ();
				}
	}
	
}
