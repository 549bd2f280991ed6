/*
 * Plays the special refine result animation. CreateShowData instantiates the prefab under UI Root
 * and stores the before and after cards, the end callback and the newbie flag. Unity calls Start
 * later, which wires the buttons and the animation sound ids and creates a View around preload.
 * preload loads three textures, disables the function buttons, fills the material icons and the
 * name, locks the buttons in newbie mode, and plays on the next frame. The end callback receives
 * DoBack, which closes the view and re-enables the function buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CardRefineSpAniView : MonoBehaviour
{
	public Animator			animator;
	public UITexture		BgTexture;
	public UITexture[]		Material;
	public UITexture		CardBefIcon;
	public UITexture		CardAfIcon;
	public UITexture		CardAfAlphaIcon;
	public GameObject		Btn1Obj;
	public GameObject		Btn2Obj;
	public UIButton			Btn1Comp;
	public UIButton			Btn2Comp;
	public UILabel			CardName;
	public GameObject		DetailHintObj;
	//效果
	public CardRefineSpAniCtrl EffectCtrl;

	/// <summary>
	/// Receives the after card and DoBack; the presenter plays a story and then calls DoBack.
	/// </summary>
	Action<CardInfo, System.Action> mEndAniAct;
	CardInfo BefInfo;
	CardInfo AfInfo;

	IView view;

	bool mIsInNewbie = false;
	NewbieObject _newbieObject;

	//回上一頁
	private void DoBack()
	{
		// Unsubscribes before closing so the handler does not stay attached to the View.
		view.OnBack -= DoBack;
		MainUI.SetFuncBtnClick(true);
		view.Close();
	}

	//非同步讀取BG Icon
	private IEnumerator preload()
	{
		var group = new CallbackGroup()
			.add(AssetLoader.loadUiBackground, "UI_bg_player", (texture) => { BgTexture.mainTexture = texture; return texture; })
			.add(AssetLoader.loadCardTexture, BefInfo.data.RoleTextureName, (texture) => { if(CardBefIcon) { CardBefIcon.mainTexture = texture; } return texture; })
			.add(AssetLoader.loadCardTexture, AfInfo.data.RoleTextureName, (texture) => 
			{
				if(CardAfIcon)
				{
					CardAfIcon.mainTexture = texture;
				}

				if(CardAfAlphaIcon)
				{
					CardAfAlphaIcon.mainTexture = texture;
				}
				return texture;
			})
		;

		var wait = AssetLoader.waitGroupComplete(group);
		while (wait.MoveNext())
			yield return wait.Current;

		// Runs only after all three textures have loaded, so the icons and effect data are ready
		// when playback starts.
		MainUI.SetFuncBtnClick(false);
		ShowEffectInit();
		SetLockBtn();
		App.runAtNextFrame(() => 
		{
			Play();
		});
	}

	private void Start ()
	{
		_newbieObject = gameObject.GetComponent<NewbieObject>();

		UIEventListener.Get(DetailHintObj).onClick = DoHint;
		UIEventListener.Get(Btn1Obj).onClick = SkipEffect;
		UIEventListener.Get(Btn2Obj).onClick = ExitAni;
		// The animator stays inactive until Play switches it on.
		animator.gameObject.SetActive(false);
		// Sound ids 0, 1 and 2 each map to one clip; any other id plays nothing.
		animator.GetComponent<AnimationTrigger>().ActPlaySound += id =>
		{
			switch(id)
			{
				case 0:
					App.playSound(AudioBox.instance.Event04Sound);
					break;
				case 1:
					App.playSound(AudioBox.instance.Btn04Sound);
					break;
				case 2:
					App.playSound(AudioBox.instance.Success01Sound);
					break;
			}
			
		};

		// The View receives the preload coroutine, so loading starts from here.
		view = new View(this.gameObject, string.Empty, null, preload());
		view.OnBack += DoBack;
	}

	//播放動畫
	private void Play()
	{
		App.playSound(AudioBox.instance.Upgrade03Sound);
		animator.gameObject.SetActive(true);
		animator.Update(0);
        animator.Play("CardRefineSp_1");
	}

	//顯示頁面
	public static void CreateShowData(CardInfo[] info, Action<CardInfo, System.Action> endaniact, bool isInNewbie)
	{
		// info needs at least two entries: [0] is the card before the refine and [1] the card
		// after it. If any step fails, the method logs and returns without setting fields.
		var UIRootObj = GameObject.Find("UI Root");
		var resource = Resources.Load("UI/Card/CardRefineSpAniView") as GameObject;
		if (resource == null)
		{
			Util.LogError("could not load card detail hint prefab");
			return;
		}
		var go = NGUITools.AddChild(UIRootObj, resource);
		if (go == null)
		{
			Util.LogError("could not instantiate card detail hint");
			return;
		}
	
		var c = go.GetComponent<CardRefineSpAniView>();
		if (c == null)
		{
			Util.LogError("could not get card detail hint from object");
			return;
		}

		c.mEndAniAct = endaniact;
		c.BefInfo = info[0];
		c.AfInfo = info[1];
		c.mIsInNewbie = isInNewbie;
	}

	private void SetLockBtn()
	{
		// Outside newbie mode, both buttons keep their normal state.
		if(mIsInNewbie == false) { return; }

		Util.enableButton(Btn2Comp.gameObject, false);
		Util.enableButton(Btn1Comp.gameObject, false);

		// Both buttons are disabled. This one-shot trigger clears itself, re-enables only the exit
		// button, and starts the guide a frame later, so the skip button stays disabled.
		EffectCtrl.TriggerAct1 = () =>
		{
			EffectCtrl.TriggerAct1 = null;
			Util.enableButton(Btn2Comp.gameObject, true);
			App.runAtNextFrame(() => {
				NewbieView.RunAndCheckNewbie(NewbieUIKind.CardRefineSpAni, _newbieObject, false, false);
			});
		};
	}

	private void SetUnlockBtn()
	{
		Util.enableButton(Btn2Comp.gameObject, true);
	}

	//圖設定
	private void ShowEffectInit()
	{
		// There is one material slot per prop entry. For example, 3 props and 5 slots show slots 0
		// to 2 and hide 3 and 4. A prop with no item data gets an empty icon.
		var data = DataStore.GetCardReinfeProp(BefInfo.data.RankUpItem);

		//包起來再顯示
		BetterList<ItemData> PropList = new BetterList<ItemData>();
		if(data != null)
		{
			for(int i = 0; i < data.Prop.Length; i++)
			{
				var info = DataStore.GetItemData(data.Prop[i].ID);
				PropList.Add(info);
			}
		}

		//依素材數設定
		for(int i = 0; i < Material.Length; i++)
		{
			if(i < PropList.size)
			{
				Material[i].gameObject.SetActive(true);
				if(PropList[i] == null)
				{
					ResourceMgr.SetEmptyIcon(Material[i]);
				}
				else
				{
					ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, PropList[i].Icon, Material[i]);
				}
			}
			else
			{
				Material[i].gameObject.SetActive(false);
			}
		}

		CardDataController.SetCardNameLabel(AfInfo, CardName);

	}

	//點擊快轉
	private void SkipEffect(GameObject obj)
	{
		App.playSound(AudioBox.instance.Btn04Sound);
		animator.Update(0);
		// Jumps the animator straight to the end state.
		animator.Play("CardRefineSp_End");
	}

	//查看介面
	private void DoHint(GameObject obj)
	{
		App.playSound(AudioBox.instance.Btn03Sound);
		MainUI.SetFuncBtnClick(true);

		// The hint receives ShowEffectResult as its action, and the function buttons are
		// re-enabled first.
		Action act = ShowEffectResult;
		CardDetailHint.CreateShowData(AfInfo.Serial, false, 0, act);
	}

	//結束顯示結果
	private void ExitAni(GameObject obj)
	{
		App.playSound(AudioBox.instance.Sure01Sound);

		// In newbie mode, exit goes to the home page, and the end callback and DoBack do not run.
		if(mIsInNewbie)
		{
			MainUI.ChangePage(MainFuncKind.Home);
		}
		else
		{
			ShowEffectResult();
		}
	}

	//結果事件
	private void ShowEffectResult()
	{
		MainUI.SetFuncBtnClick(true);

		if(mEndAniAct != null)
		{
			mEndAniAct(AfInfo, DoBack);
		}
	}

}
