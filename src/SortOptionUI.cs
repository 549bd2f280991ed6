/*
 * Pop-up that lets the player pick a sort rule and reports it as an int through onSortTypeChanged
 * before destroying itself. CreateShowData instantiates it under a given parent and returns the
 * component, or null if loading or instantiation fails. The caller subscribes to the event on that
 * instance. A click on the area outside the buttons closes it without raising the event.
 */
using UnityEngine;

public class SortOptionUI : MonoBehaviour
{
    /// <summary>
    /// Listeners receive these values as ints and cast them back, so reordering the members changes
    /// what stored ints mean. SDT_MAX has no button; its value, 6, equals the number of rules
    /// before it.
    /// </summary>
    public enum eSortDataType
    {
        SDT_LAST_ONLINE_TIME,
        SDT_LEVEL,
        SDT_HP,
        SDT_STR,
        SDT_INT,
        SDT_AGI,

        SDT_MAX
    };
	
	public event DelegateDefine.DelegateIntReturnVoid onSortTypeChanged;
	
    public GameObject lastOnlineBtn;
    public GameObject lvBtn;
    public GameObject hpBtn;
    public GameObject strBtn;
    public GameObject intBtn;
    public GameObject agiBtn;
    public GameObject OutsindBoxCollider;

    /// <summary>
    /// Each rule button is bound to its own handler, and the outside collider is bound to cancel.
    /// </summary>
    void Start()
    {
        UIEventListener.Get(this.lastOnlineBtn).onClick = this.OnLastOnlineBtnClicked;
        UIEventListener.Get(this.lvBtn).onClick = this.OnLvBtnClicked;
        UIEventListener.Get(this.hpBtn).onClick = this.OnHPBtnClicked;
        UIEventListener.Get(this.strBtn).onClick = this.OnStrBtnClicked;
        UIEventListener.Get(this.intBtn).onClick = this.OnIntBtnClicked;
        UIEventListener.Get(this.agiBtn).onClick = this.OnAgiBtnClicked;

        UIEventListener.Get(this.OutsindBoxCollider).onClick = this.OnCancel;
    }
	
	public static SortOptionUI CreateShowData(GameObject parent)
	{
        GameObject uiPrefab = Resources.Load("UI/FriendUI/SortOptionUI") as GameObject;
		
		// 如果場景上沒有SortOptionUI
		if (uiPrefab == null) 
		{
            Util.LogError("could not load SortOptionUI prefab");
            return null;
		}
		
        GameObject sortOptionObj = NGUITools.AddChild(parent, uiPrefab);
        if (sortOptionObj == null)
        {
            Util.LogError("could not instantiate SortOptionUI");
            return null;
        }
		
		return sortOptionObj.GetComponent<SortOptionUI>();
	}

    /// <summary>
    /// Every choice handler runs in the same order: sound, then the event with the rule's int, then
    /// Destroy. Listeners therefore run while the popup still exists, and the popup is gone after
    /// one choice.
    /// </summary>
    void OnLastOnlineBtnClicked(GameObject obj)
    {
        App.playSound (AudioBox.instance.Btn03Sound);
		if( null != this.onSortTypeChanged ){
			this.onSortTypeChanged( (int) eSortDataType.SDT_LAST_ONLINE_TIME);
		}
        Destroy(this.gameObject);
    }

    void OnLvBtnClicked(GameObject obj)
    {
        App.playSound (AudioBox.instance.Btn03Sound);
		if( null != this.onSortTypeChanged ){
			this.onSortTypeChanged( (int) eSortDataType.SDT_LEVEL);
		}
        Destroy(this.gameObject);
    }

    void OnHPBtnClicked(GameObject obj)
    {
        App.playSound (AudioBox.instance.Btn03Sound);
		if( null != this.onSortTypeChanged ){
			this.onSortTypeChanged( (int) eSortDataType.SDT_HP);
		}
        Destroy(this.gameObject);
    }

    void OnStrBtnClicked(GameObject obj)
    {
        App.playSound (AudioBox.instance.Btn03Sound);
		if( null != this.onSortTypeChanged ){
			this.onSortTypeChanged( (int) eSortDataType.SDT_STR);
		}
        Destroy(this.gameObject);
    }

    void OnIntBtnClicked(GameObject obj)
    {
        App.playSound (AudioBox.instance.Btn03Sound);
		if( null != this.onSortTypeChanged ){
			this.onSortTypeChanged( (int) eSortDataType.SDT_INT);
		}
        Destroy(this.gameObject);
    }

    void OnAgiBtnClicked(GameObject obj)
    {
        App.playSound (AudioBox.instance.Btn03Sound);

		if( null != this.onSortTypeChanged ){
			this.onSortTypeChanged( (int) eSortDataType.SDT_AGI);
		}
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Closing from outside raises no event, so the listener keeps its current rule.
    /// </summary>
    void OnCancel(GameObject obj)
    {
        App.playSound (AudioBox.instance.Btn03Sound);
        Destroy(this.gameObject);
    }
}
