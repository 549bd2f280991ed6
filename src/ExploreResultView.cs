/*
 * Shows a single-instance summary of a plain explore result: exp, coin and a title chosen by
 * result kind. The Instance property builds the panel from a prefab under UI Root when none
 * exists, and Create fills it through that property. Each panel fades itself out from Awake and
 * then closes as if OK were pressed, running onOk and destroying itself.
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public class ExploreResultView : MonoBehaviour
{
	static ExploreResultView instance;

	public UILabel ExpLabel;
	public UILabel CoinLabel;
	public UILabel TitleLabel;
	public GameObject OkBtn;
    
	ExploreResultKind exploreResultKind;

	System.Action onOk;

	/// <summary>
	/// Returns null after logging when UI Root or the prefab is missing.
	/// </summary>
	static ExploreResultView Instance
	{
		get
		{
			if(instance == null)
			{
				GameObject go = GameObject.Find("UI Root");

				if(go == null)
				{
					Util.LogError(go + " not found.");
					return null;
				}

				GameObject prefab = Resources.Load("UI/Explore/ExploreResultPanel") as GameObject;

				if(prefab == null)
				{
					Util.LogError("could not load ExploreResultPanel prefab");
					return null;
				}

				GameObject parent = NGUITools.AddChild(go, prefab);

				instance = parent.GetComponent<ExploreResultView>();
			}
			return instance;
		}
	}

	public static ExploreResultView Create(ExploreResultKind kind, ExploreExpCoin ec, System.Action onOk = null)
	{
		Instance.ExpLabel.text = ec.Exp.ToString();
        Instance.CoinLabel.text = ec.Coin.ToString();
		Instance.SetExploreResultKind(kind);
		Instance.onOk = onOk;
		
		return Instance;
	}

    void SetExploreResultKind(ExploreResultKind kind)
    {
        // Kinds outside the four listed leave the title empty.
        string text = string.Empty;
        switch(kind)
        {
            case ExploreResultKind.Regular:
                text = GlobalString.ExploreRegular;
            break;
            case ExploreResultKind.Big:
                text = GlobalString.ExploreBig;
            break;
            case ExploreResultKind.Super:
                text = GlobalString.ExploreSuper;
            break;
            case ExploreResultKind.SuperBig:
                text = GlobalString.ExploreSuperBig;
            break;
        }

        TitleLabel.text = text;
    }

	void Awake()
	{
		instance = this;
		UIEventListener.Get(OkBtn).onClick = OnClickOkBtn;

		TweenDelegate.TweenCallback ck2 = delegate {
			OnClickOkBtn(gameObject);
		};

		// Starts as soon as the panel wakes: 1 s delay, 0.5 s fade to alpha 0, then the OK path,
		// so the result closes about 1.5 s after it appears without a tap.
		HOTween.To(GetComponent<UIPanel>(), 0.5f, new TweenParms().Prop("alpha", 0.0f).Delay(1.0f).OnComplete(ck2));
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
		instance = null;

		if(onOk != null)
		{
			onOk();
		}

		Destroy(gameObject);
	}
}
