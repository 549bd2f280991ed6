/*
 * Shows a single-instance popup for an item found while exploring, with its exp, coin, name, count
 * and framed texture. Create builds the panel from a prefab under UI Root once and then reuses it,
 * refilling labels and callbacks on each call. Tapping the item opens an item hint and reports
 * through itemHintOpenAct, so the caller can pause and restore auto explore. Pressing OK, or the
 * timed fade from SetAutoEnd, plays a sound, runs onOk and destroys the popup.
 */
using Holoville.HOTween; 
using Holoville.HOTween.Core;
using UnityEngine;

public class ExploreItemView : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared on OK or destroy; Create reuses the popup while it is set.
	/// </summary>
	static ExploreItemView instance;

    NewbieObject _newbieObject;

	public GameObject OkBtn;
    public UITexture ItemSprite;
    public UISprite FrameSp;
    public UILabel ItemName;
	public UILabel NumLabel;
	public UILabel ExpLabel;
	public UILabel CoinLabel;

	System.Action onOk;
    System.Action<bool> itemHintOpenAct = null;
    bool mAutoExplore = false;
    int itemID;

	public static ExploreItemView Create(ExploreExpCoin ec, int itemID, int num,
                                         System.Action onOk = null, bool autoExplore = false,
                                         System.Action<bool> itemHintOpenAct = null)
	{
		if(instance == null)
		{
			GameObject go = GameObject.Find("UI Root");

			if(go == null)
			{
				Util.LogError(go + " not found.");
				return null;
			}

			GameObject prefab = Resources.Load("UI/Explore/ExploreItemPanel") as GameObject;

			if(prefab == null)
			{
				Util.LogError("could not load ExplorePanel prefab");
				return null;
			}

			GameObject parent = NGUITools.AddChild(go, prefab);

			instance = parent.GetComponent<ExploreItemView>();
		}

		instance.ExpLabel.text = ec.Exp.ToString();
		instance.CoinLabel.text = ec.Coin.ToString();
        instance.SetItem(itemID, num);
        instance.onOk = onOk;
        instance.mAutoExplore = autoExplore;
        instance.itemHintOpenAct = itemHintOpenAct;

		return instance;
	}

	public ExploreItemView SetAutoEnd(float setTime)
	{
		TweenScale backGround = GetComponentInChildren<TweenScale>();
		// The fade waits for the background scale tween to end, then holds 1 s, fades the panel
		// alpha to 0 over setTime and closes as if OK were pressed; with setTime 0.5 the popup
		// stays about 1.5 s after the tween.
		EventDelegate.Add(backGround.onFinished, delegate {
			TweenDelegate.TweenCallback act = delegate {
				OnClickOkBtn(gameObject);
			};
			HOTween.To(GetComponent<UIPanel>(), setTime, new TweenParms().Prop("alpha", 0.0f).Delay(1.0f).OnComplete(act));
		});
		return instance;
	}

    void SetItem(int itemID, int num)
    {
        this.itemID = itemID;
        NumLabel.text = num.ToString();

        ItemName.text = DataStore.GetItemData(itemID).Name;

        CardDataController.SetItemTextureWithFrame(itemID, ItemSprite, FrameSp);
        UIEventListener.Get(FrameSp.gameObject).onClick += OnItemClick;
    }

    void OnItemClick(GameObject g)
    {
        // Reports false first so the caller stops auto explore while the hint is open; ClickEnd
        // then reports the autoExplore value given to Create.
        if (itemHintOpenAct != null) itemHintOpenAct(false);
        System.Action ClickEnd = delegate
        {
            if (itemHintOpenAct != null) itemHintOpenAct(mAutoExplore);
        };
        ItemHintView.CreateShowDataByID(itemID, 1, 0, ClickEnd);
    }

	void Awake()
	{
		instance = this;
		UIEventListener.Get(OkBtn).onClick += OnClickOkBtn;
		_newbieObject = gameObject.GetComponent<NewbieObject>();
	}

    void Start()
    {
		// Only when step 20 is in the player's ignore list are the newbie chapter set and the
		// guidance run, once the background scale tween finishes.
		if(DataStore.player.ignoreNewbieSteps != null && DataStore.player.ignoreNewbieSteps.Contains(20))
		{
			TweenScale backGround = GetComponentInChildren<TweenScale>();
			EventDelegate.Add(backGround.onFinished, delegate {
				NewbieView.SetNewbieChapter(20);
				NewbieView.RunAndCheckNewbie(NewbieUIKind.ExploreUI, _newbieObject, false, true);
			});
		}
    }

	void OnDestroy()
	{
		if(instance == this)
		{
			instance = null;
		}
	}

	void OnClickOkBtn(GameObject g)
	{
		App.playSound(AudioBox.instance.Sure01Sound);

		// Cleared before onOk and Destroy so a Create call in the same frame builds a new popup
		// instead of reusing this one.
		if(instance == this)
		{
			instance = null;
		}

		if(onOk != null)
		{
			onOk();
		}

		Destroy(gameObject);
	}
}
