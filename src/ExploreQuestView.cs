/*
 * Shows a single-instance popup for a quest stage found while exploring, with its exp, coin and
 * stage name. Create builds the panel under UI Root once and refills it on later calls while it
 * lives. The OK and Stage buttons each play a sound, clear the shared instance, run their own
 * callback and destroy the popup; SetAutoEnd can close it as OK after a fade.
 */
using UnityEngine;

public class ExploreQuestView : MonoBehaviour
{
	public GameObject OkBtn;
	public GameObject StageBtn;
	public UILabel QuestName;
    public UILabel ExpLabel;
    public UILabel CoinLabel;
    
	System.Action onOk;
	System.Action onStage;

	static ExploreQuestView instance;

    int questID;

	public static ExploreQuestView Create(ExploreExpCoin ec, int questID, System.Action OnOk = null, System.Action OnStage = null)
	{
		if(instance == null)
		{
			GameObject go = GameObject.Find("UI Root");

			if(go == null)
			{
				Util.LogError(go + " not found.");
				return null;
			}
			
			GameObject prefab = Resources.Load("UI/Explore/ExploreQuestPanel") as GameObject;

			if(prefab == null)
			{
                Util.LogError("could not load ExploreQuestPanel prefab");
				return null;
			}
			
			GameObject parent = NGUITools.AddChild(go, prefab);
			
			instance = parent.GetComponent<ExploreQuestView>();
		}
        
		instance.ExpLabel.text = ec.Exp.ToString();
		instance.CoinLabel.text = ec.Coin.ToString();
        instance.SetQuest(questID);
		instance.onOk = OnOk;
		instance.onStage = OnStage;

		return instance;
	}

	public ExploreQuestView SetAutoEnd(float setTime)
    {
		TweenScale backGround = GetComponentInChildren<TweenScale>();
		EventDelegate.Add(backGround.onFinished, delegate {
			Holoville.HOTween.Core.TweenDelegate.TweenCallback act = delegate {
				OnClickOkBtn(gameObject);
			};
			// Waits for the background scale tween, then 0.5 s, then fades alpha to 0 over setTime
			// before closing as OK.
			Holoville.HOTween.HOTween.To(GetComponent<UIPanel>(), setTime, new Holoville.HOTween.TweenParms().Prop("alpha", 0.0f).Delay(0.5f).OnComplete(act));
		});
        return instance;
    }
    
	void SetQuest(int questID)
    {
        this.questID = questID;
		QuestStageData questStageData = DataStore.GetQuestStageData(questID);
		// A missing quest stage shows an empty name instead of failing.
		if(questStageData != null)
		{
			QuestName.text = questStageData.Name;
		}
		else
		{
			QuestName.text = string.Empty;
		}
	}
	
	void Awake()
	{
		// Plain assignment replaces any earlier click handler on these buttons.
		UIEventListener.Get(OkBtn).onClick = OnClickOkBtn;
		UIEventListener.Get(StageBtn).onClick = OnClickStageBtn;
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
		
		// Cleared before the callback so a popup made from inside onOk is a new one rather than
		// this one, which is about to be destroyed.
		instance = null;

		if(onOk != null)
		{
			onOk();
		}

		Destroy(gameObject);
	}

	void OnClickStageBtn(GameObject g)
	{
		App.playSound(AudioBox.instance.Sure01Sound);
		
		instance = null;

		if(onStage != null)
		{
			onStage();
		}

		Destroy(gameObject);
	}
}
