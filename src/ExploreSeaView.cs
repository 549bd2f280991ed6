/*
 * Runs the sea explore screen: a button spends explore AP on a server explore request, plays an
 * animator event for the result, then shows an item, quest or result popup. A mask widget blocks
 * input from the button press until the chain ends. With the all-explore toggle on, popups close
 * on a timer and EndExploreResult starts the next explore while AP remains, so each result loops
 * back through StartExplore. Level-ups are found by comparing level and max SP recorded before the
 * request with the values after it. The AP and refill countdown labels follow DataStore.player.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

using UnityEngine;

public class ExploreSeaView : MonoBehaviour
{
	public UISprite AllExploreToggleObj;

	public UIWidget ExploreBtnObj;
	public 	UISprite ToggleObj;
	public UILabel ExploreApLabel;

	public 	UILabel ExploreTimeLabel;

	public UIWidget MaskObj;

    public Animator ExploreAnimator;

    const string Event_Normal = "Event_Normal";
    const string Event_Item = "Event_Item";
    const string Event_Island = "Event_Island";

	/// <summary>
	/// All-explore state; SetAllExploreToggle keeps it in step with the ToggleObj check mark.
	/// </summary>
	bool bAllExploreToggle = false;

	/// <summary>
	/// Level and max SP recorded by StartExplore before the request and read after it to detect a
	/// level-up.
	/// </summary>
	private uint OldLv;
	private uint OldAp;

	/// <summary>
	/// Last refill seconds shown; the countdown label is rewritten only when the value differs.
	/// </summary>
	private long lastApRefillSeconds = -1;

	IView view;

    NewbieObject _newbieObject;
	
	public static GameObject Create()
	{
		GameObject go = GameObject.Find("UI Root");

		if(go == null)
		{
			Util.LogError(go + " not found.");
			return null;
		}

		GameObject prefab = Resources.Load("UI/Explore/ExploreSeaPanel") as GameObject;

		if(prefab == null)
		{
			Util.LogError("could not load ExploreSeaPanel prefab");
			return null;
		}

		return NGUITools.AddChild(go, prefab);
	}

	void Awake()
	{
		// The mask starts hidden so the explore button can be pressed.
		NGUITools.SetActive(MaskObj.cachedGameObject, false);

        UIEventListener.Get(ExploreBtnObj.cachedGameObject).onClick += OnExploreBtn;
        UIEventListener.Get(AllExploreToggleObj.cachedGameObject).onClick += OnAllExploreToggle;
        SetAllExploreToggle(false);

        if (DataStore.OpenVIP)
        {
            if (DataStore.HasVIPFunction(DataStore.player.VIPLv, DataStore.VipFuncType.oneButtonExplore))
            {
                NGUITools.SetActive(AllExploreToggleObj.cachedGameObject, true);
            }
        }
        else
        {
            if (DataStore.HasVIPFunction(DataStore.GetNoVIPLv, DataStore.VipFuncType.oneButtonExplore))
            {
                NGUITools.SetActive(AllExploreToggleObj.cachedGameObject, false);
            }
        }
        
        // The View gets the preload coroutine, which waits for the background before newbie
        // guidance runs.
        view = new View(gameObject, GlobalString.Explore, preload: preload());
        
		_newbieObject = gameObject.GetComponent<NewbieObject>();
	}

    IEnumerator preload()
    {
        bool backgroundLoaded = false;

        AssetLoader.loadUiBackground("UI_bg_player", p =>
        {
            backgroundLoaded = true;
        });

        // 必要なリソースのロードを待機する
        while (!backgroundLoaded)
        {
            yield return null;
        }

		// Guidance is deferred one frame after the background has loaded.
		App.runAtNextFrame(SetNewbie);
	}

	void SetNewbie()
	{
		NewbieView.RunAndCheckNewbie(NewbieUIKind.ExploreUI, _newbieObject, false, false);
	}
	
	void LateUpdate()
	{
		// The AP count is rewritten every frame; only the countdown waits for a change.
		ExploreApLabel.text = string.Format(GlobalString.EexploreAp, DataStore.player.ExploreAP);
		long sec = DataStore.player.epRefillSeconds;
		if(lastApRefillSeconds != sec)
		{
			lastApRefillSeconds = sec;
			if (sec < 0)
			{
				ExploreTimeLabel.text = string.Format(GlobalString.EexploreApRecoverTime, 0, 0);
			}
			else
			{
				// Refill seconds are taken modulo one AP recovery period and split into minutes
				// and seconds; with 430 s left and a 300 s period, s is 130, passed as 2 and 10.
				long s = sec % DataStore.serverConfig.ExploreApRecoverTime;
				ExploreTimeLabel.text = string.Format(GlobalString.EexploreApRecoverTime, s / 60, s % 60);
			}
		}
	}

	void OnExploreBtn(GameObject btnObj)
	{
        Util.Log("OnExploreBtn");
        // The mask goes up before the AP check so taps cannot start a second request.
        NGUITools.SetActive(MaskObj.cachedGameObject, true);

        if (DataStore.player.ExploreAP > 0)
        {
			App.playSound(AudioBox.instance.Explore01Sound);

            StartExplore();			
		}
        else
        {
            // 行動力が足りないのでここで補充可能化をUIで尋ね、ダメならNGUIのマスクを外す
            // RecoverDialogView は補充完了で探索開始しない
            RecoverDialogView.CreateRecoerExplore();
            NGUITools.SetActive(MaskObj.cachedGameObject, false);
        }
	}

	void StartExplore()
	{
        Util.Log ("[Function] StartExplore");

		// レベルアップ確認するため、ここを記録する
		OldLv = DataStore.player.Level;
		// MaxSP is kept in OldAp and later passed to LevelUpUI as the old value.
		OldAp = DataStore.player.MaxSP;

        ServerProxy.explore(delegate(Result result, object data) {
			if(result == Result.OK)
            {
				Util.Log("Explore Result ok");
				Dictionary<string, object> d = data as Dictionary<string, object>;

				object t;

				int exp = 0;
				int gameCoin = 0;
				List<ExploreItem> item = null;
				int stage = -1;

				// These defaults stand for keys missing from the reply: no exp or coin, no item,
				// stage -1 and a Regular result.
				ExploreResultKind exploreKind = ExploreResultKind.Regular;

				if (d.TryGetValue("Exp", out t))
				{
					Util.Log("Has Exp");
					exp = Convert.ToInt32(t);
				}

				if (d.TryGetValue("GameCoin", out t))
				{
					Util.Log("Has GameCoin");
					gameCoin = Convert.ToInt32(t);
				}
	
				if (d.TryGetValue("Item", out t))
				{
					Util.Log("Has Item");
					List<object> ExploreItemList = t as List<object>;
					item = Util.toObjectArray<List<ExploreItem>>(ExploreItemList);
				}

				if (d.TryGetValue("Stage", out t))
				{
					stage = Convert.ToInt32(t);
				}

				if (d.TryGetValue("successLv", out t))
				{
					// successLv is parsed from its string form into ExploreResultKind, so it must
					// match a member name or number.
					exploreKind = (ExploreResultKind)Enum.Parse(typeof(ExploreResultKind), t.ToString());
				}
				
				ExploreExpCoin ec = new ExploreExpCoin()
				{
					 Exp = exp,
					Coin = gameCoin,
				};
                
				ExploreItem itemInfo = null;
				if(item != null)
				{
					// Only the first item of the list is shown.
					itemInfo = item[0];
				}

				ShowExploreResult(exploreKind, ec, itemInfo, stage);
	        }
			else
			{
				// On a failed request the mask is removed so input returns.
				NGUITools.SetActive(MaskObj.cachedGameObject, false);
			}
	    });
	}

	/// <summary>
	/// Set when the quest stage detail hides this screen; OnEnable then resumes the chain once.
	/// </summary>
	bool resumeExplore = false;

	void OnEnable()
	{
		if (resumeExplore)
		{
			resumeExplore = false;
			EndExploreResult();
		}
	}

	void EndExploreResult()
	{
		// The chain continues only while auto explore is on and AP is left; otherwise the mask
		// drops and input returns.
		if(bAllExploreToggle && DataStore.player.ExploreAP > 0)
		{
			App.playSound(AudioBox.instance.Explore01Sound);
			StartExplore();
		}
		else
		{
			NGUITools.SetActive(MaskObj.cachedGameObject, false);
		}
	}

	void ShowExploreResult(ExploreResultKind kind, ExploreExpCoin ec, ExploreItem itemInfo, int questID)
    {
		// Fade time for item and quest popups in auto mode; the result popup fades on its own.
		float AutoEndTime = 0.5f;

		// Runs after a popup closes: notifyChanged refreshes player data, and a higher level shows
		// LevelUpUI, whose OK resumes the chain with auto explore switched off so the loop stops
		// there.
		System.Action ExploreResultLvCheck = delegate {
			DataStore.player.notifyChanged();
			uint lv = DataStore.player.Level;
			uint maxsp = DataStore.player.MaxSP;
			if (lv > OldLv) {
				LevelUpUI lui = LevelUpUI.Create();
				if (lui) {
					lui.ShowLevelUp(OldLv, lv, OldAp, maxsp);
					lui.OnOk = EndExploreResult;

					if(bAllExploreToggle == true)
					{
						SetAllExploreToggle(false);
					}
				}
			}
			else
			{
				EndExploreResult();
			}
		};

        // An item takes priority over a quest, and a quest over the plain result; questID comes
        // from the reply's Stage key and is -1 when that key is absent.
        if (itemInfo != null)
        {
            EffectExploreFindSomething(Event_Item, delegate {
				App.playSound(AudioBox.instance.Award04Sound);
				ExploreItemView eiv = ExploreItemView.Create(ec, itemInfo.item, itemInfo.amount, delegate{
					ExploreResultLvCheck();
				},
														   bAllExploreToggle, delegate (bool isToggle) {
					//All ExploreがToggle中であると、Item Detailが開かれた状態が認識できない
					bAllExploreToggle = isToggle;
					SetAllExploreToggle(isToggle);
				});

				if (bAllExploreToggle == true)
				{
					eiv.SetAutoEnd(AutoEndTime);
				}
			});
        }
		else if(questID > 0)
		{
			EffectExploreFindSomething(Event_Island, delegate {
				App.playSound(AudioBox.instance.Award04Sound);
				ExploreQuestView eqv = ExploreQuestView.Create(ec, questID, delegate{
					ExploreResultLvCheck();
				}, delegate {
					App.playSound(AudioBox.instance.AdventureSound);
					QuestStageDetailView.Create(questID, QuestPageType.Explore);
					// The screen is hidden while the quest stage detail is open; the chain goes on
					// when it shows again (OnEnable).
					resumeExplore = true;
					gameObject.SetActive(false);
				});
				if(bAllExploreToggle == true)
				{
					eqv.SetAutoEnd(AutoEndTime);
				}
			});
			
		}
		else
        {
            EffectExploreFindSomething(Event_Normal, delegate {
            	App.playSound(AudioBox.instance.Award04Sound);
				ExploreResultView.Create(kind, ec, delegate{
					ExploreResultLvCheck();
				});
			});
        }
    }

    void EffectExploreFindSomething(string EventStr, System.Action callback)
    {
        StartCoroutine( ExploreAni(EventStr, callback));
    }

    IEnumerator ExploreAni(string EventStr, System.Action callback)
    {
        ExploreAnimator.SetTrigger(EventStr);
        // Waiting to the end of the frame lets the animator leave Idle on the trigger before
        // polling, so the loop does not see Idle at once.
        yield return new WaitForEndOfFrame();

        while(true)
        {
            var info = ExploreAnimator.GetCurrentAnimatorStateInfo(0);
            // The callback runs only once layer 0 is back in Idle and not in a transition.
            if(!ExploreAnimator.IsInTransition(0) && info.IsName("Idle"))
            {
                break;
            }
            yield return null;
        }

		if(callback != null)
		{
	        callback();
		}
    }

	void OnAllExploreToggle(GameObject obj)
	{
        SetAllExploreToggle(!bAllExploreToggle);

		if(bAllExploreToggle == true)
		{
			App.playSound(AudioBox.instance.Check01Sound);
		}
		else
		{
			App.playSound(AudioBox.instance.Erase01Sound);
		}
	}

	/// <summary>
	/// The check mark is shown only while auto explore is on.
	/// </summary>
	void SetAllExploreToggle(bool bSet)
    {
		bAllExploreToggle = bSet;

		if(bSet == true)
		{
			NGUITools.SetActive(ToggleObj.cachedGameObject, true);
		}
		else
		{
			NGUITools.SetActive(ToggleObj.cachedGameObject, false);
		}
	}
}
