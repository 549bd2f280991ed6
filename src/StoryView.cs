/*
 * Shows the story panel. The static PlayStory preloads the backgrounds, effects and portrait
 * sprites a story needs, creates the panel under UI Root if none exists, and raises OnClickView
 * with the story ID so the presenter starts the story. Later taps raise OnClickView with 0 to
 * advance. The IStoryView methods then draw each line: they put the speaker in front, cross-fade
 * between two background objects and run story events on a chosen target. Close runs the end
 * callback and destroys the panel unless it was asked to stay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StoryView : MonoBehaviour, IStoryView
{
	public StoryCharacter CharacterLeft;
	public StoryCharacter CharacterRight;
	public GameObject BgMask;
	public UITexture IconSprite;
	public UILabel StoryLabel;
	public UILabel ContinueLabel;
    #region Resource
	/// <summary>
	/// 剧情界面上背景使用的素材,两个互相切换待机
	/// </summary>
	public GameObject[] Backgrounds;
    #endregion


	private static StoryView instance;

	private Action onStoryEnd;

	private CharacterSide characterSide;

	private bool isNotDestory;

	private int bgIndex;

	public event Action<int> OnClickView;

	#region Common

	private void Awake()
	{
		UIEventListener.Get(gameObject).onClick = onClickView;
		instance = this;
	}

	private void OnDestroy()
	{
		instance = null;
	}

	/// <summary>
	/// 剧情界面接口
	/// </summary>
	public static void PlayStory(int storyID, Action onStoryEnd = null, bool isNotDestorySet = false)
	{
		var datas = DataStore.getStoryData(storyID);
		// With no lines, the panel is never shown and onStoryEnd runs at once.
		if (datas == null || datas.Count == 0)
		{
			if (onStoryEnd != null)
				onStoryEnd();

			return;
		}
		LoadingTransition.ShowLoadingIcon(true, false);
		App.startCoroutine(loadStory(datas, () =>
		{
			if (instance == null)
			{
				var uiRoot = GameObject.Find("UI Root");
				if (uiRoot == null) {
					Util.LogError("{0} not found.", "UI Root");
					return;
				}

				var prefab = Resources.Load("UI/Story/StoryPanel") as GameObject;
				if (prefab == null) {
					Util.LogError("could not load StoryPanel prefab");
					return;
				}

				var obj = NGUITools.AddChild(uiRoot, prefab);
				if (obj == null) {
					Util.LogError("could not instantiate StoryPanel");
					return;
				}

				instance = obj.GetComponent<StoryView>();
			}
			instance.OnStoryEvent(storyID);
			instance.onStoryEnd = onStoryEnd;
			instance.isNotDestory = isNotDestorySet;

			LoadingTransition.ShowLoadingIcon(false, false);
		}));
	}

	private static IEnumerator loadStory(List<StoryData> datas, Action callback)
	{
		CallbackGroup group = new CallbackGroup();
		foreach (var data in datas)
		{
				// Only one background is queued per line, with battle taking precedence over stage
				// and stage over UI; SetBackground reads the cache in the same order.
				if (!String.IsNullOrEmpty(data.BgBattle))
				{
					group.add<string, Texture2D>(AssetLoader.loadStoryBackground, data.BgBattle, t =>
					{
						return t != null;
					});
				}
				else if (!String.IsNullOrEmpty(data.BgStage))
				{
					group.add<string, Texture2D>(AssetLoader.loadStageBackground, data.BgStage, t =>
					{
						return t != null;
					});
				}
				else if (!String.IsNullOrEmpty(data.BgUI))
				{
					group.add<string, Texture2D>(AssetLoader.loadUiBackground, data.BgUI, t =>
					{
						return t != null;
					});
				}
			

			if (!String.IsNullOrEmpty(data.Effect))
			{
				group.add<string, GameObject>(AssetLoader.loadEffect, data.Effect, obj =>
				{
					return obj != null;
				});
			}
			// Reading TextureName here resolves and caches it from DataStore before any line is
			// shown.
			if (!String.IsNullOrEmpty(data.TextureName))
			{
				group.add<string, string, Sprite>(AssetLoader.loadCutinSprite, data.TextureName, data.SpriteName, s =>
				{
					return s != null;
				});
			}

			if (data.Emotion > 0)
			{
				group.add<string, string, Sprite>(AssetLoader.loadCutinSprite,
					data.EmotionTextureName, data.EmotionSpriteName, s =>
				{
					return s != null;
				});
			}
		}
		
		// The group is waited on before the callback that builds the panel runs.
		yield return AssetLoader.waitGroupComplete(group);
		Util.trigger(callback);
	}

	private void OnStoryEvent(int id = 0)
	{
		if (OnClickView != null)
			OnClickView(id);
	}

	private void onClickView(GameObject g)
	{
		OnStoryEvent();
	}

	private void SendToBack(StoryCharacter sc)
	{
		// The speaking side gets order 8 and white, and the other side gets 7 and gray, so the
		// speaker is drawn on top and the listener is dimmed.
		sc.SortingOrder = 7;
		sc.SetColor(Color.gray);
	}

	private void BringToFront(StoryCharacter sc)
	{
		sc.SortingOrder = 8;
		sc.SetColor(Color.white);
	}

    #endregion Common
    #region IStoryView implement

	public void PlayStory(CharacterSide side, string storyText, bool playTween = true, Action callback = null)
	{
		//剧情串处理的问题
		storyText = storyText.Replace("\\MainName", DataStore.player.Name);

		SetStoryText(string.Empty, playTween); 
		IconSprite.gameObject.SetActive(false);
		Action storyAction = () =>
		{
			SetStoryText(storyText, playTween);
			if (callback != null)
				callback();
		};
		characterSide = side;

		switch (side)
		{
			case CharacterSide.Left:
				SendToBack(CharacterRight);
				BringToFront(CharacterLeft);
				// With a tween, the text and callback are handed to CharacterLeft.Play as
				// storyAction instead of running here.
				if (playTween)
				{
					CharacterLeft.Play(-1280f, -190f, storyAction);
				}
				else {
					storyAction();
				}
				break;

			case CharacterSide.Right:
				SendToBack(CharacterLeft);
				BringToFront(CharacterRight);
				if (playTween)
				{
					CharacterRight.Play(1280f, 190f, storyAction);
				}
				else {
					storyAction();
				}
				break;

			case CharacterSide.None:   //如果是旁白左右任意一遍都会触发这个，好怪
				// Narration neither moves nor reorders either character.
				storyAction();
				break;
		}
	}

	/// <summary>
	/// 隐藏展示的人物，并且简单的播放滑动说话人移出屏幕的动画
	/// </summary>
	public void HideCharacter()
	{
		CharacterLeft.Play(CharacterLeft.transform.localPosition.x, -1280f, null);
		CharacterRight.Play(CharacterRight.transform.localPosition.x, 1280f, null);
	}

	public void SetStoryText(string s, bool playTween = true)
	{
		StoryLabel.text = s;
	}

	public void SetCharacter(StoryData storyData)
	{
		// An unresolved name hides that side's character; any side other than Left uses the right
		// character.
		bool isNotEmpty = !String.IsNullOrEmpty(storyData.CharacterName);
		if (storyData.Side == CharacterSide.Left)
		{
			CharacterLeft.gameObject.SetActive(isNotEmpty);

			if (isNotEmpty)
				CharacterLeft.SetCharacter(storyData);
		}
		else
		{
			CharacterRight.gameObject.SetActive(isNotEmpty);

			if (isNotEmpty)
				CharacterRight.SetCharacter(storyData);
		}
	}

	public void Close()
	{
		if (onStoryEnd != null) {
			onStoryEnd();
		}
		// onStoryEnd runs before the destroy, even when the panel is kept.
		if (!isNotDestory)
		{
			Destroy(gameObject);
		}
	}

	private int GetBgIndex() {
		// Toggles between 0 and 1, so consecutive backgrounds alternate between the two objects.
		bgIndex = bgIndex == 0 ? 1 : 0;
		return bgIndex;
	}

	public void SetBackground(StoryData storyData)
	{
		Texture2D background;
		// Battle, stage and UI names are tried in that order; with none set, the method returns
		// and the current background stays.
		if (!String.IsNullOrEmpty(storyData.BgBattle))
		{
			background = AssetLoader.getCachedStoryBackground(storyData.BgBattle);
		}
		else if (!String.IsNullOrEmpty(storyData.BgStage))
		{
			background = AssetLoader.getCachedStageBackground(storyData.BgStage);
		}
		else if (!String.IsNullOrEmpty(storyData.BgUI))
		{
			background = AssetLoader.getCachedUiBackground(storyData.BgUI);
		}
		else
			return;

		// originalIndex is the object currently shown; it fades out over 0.5 s while the other
		// object fades in.
		int originalIndex = bgIndex;	
		int backgroundIndex = GetBgIndex();
		var texObject = Backgrounds[backgroundIndex].GetComponent<UITexture>();
		texObject.mainTexture = background;
		texObject.MakePixelPerfect();
		// Scales the native size up or down to cover a 720x1280 area. A 1024x1024 texture gives
		// 0.703 and 1.25, so max 1.25 makes it 1280x1280, cropping the width.
		float wScale = 720f / texObject.localSize.x;
		float hScale = 1280f / texObject.localSize.y;
		var max = Math.Max(wScale, hScale);
		texObject.height = (int)(texObject.height * max);
		texObject.width = (int)(texObject.width * max);
		TweenAlpha.Begin(Backgrounds[backgroundIndex], 0.5f, 1f);
		TweenAlpha.Begin(Backgrounds[originalIndex], 0.5f, 0f);
	}

	public void SetCountDownTime(int t)
	{
		// Shows, for example, "<PressToContinue>...3".
		ContinueLabel.text = string.Format("{0}...{1}", GlobalString.PressToContinue, t);
	}

	public void ShowCountDown(bool b)
	{
		ContinueLabel.gameObject.SetActive(b);
	}

	public void TriggerStoryEvent(IStoryEvent storyEvent, StoryData data)
	{
		if (data != null)
		{
			// The target is looked up before the null checks, so an Item target activates and
			// fills the icon even when storyEvent is null.
			var obj = GetEventTarget(data);
			if (obj != null && storyEvent != null)
			{
				// Item icons fade in from alpha 0 over 1 s while moving up from 200 units below
				// their position.
				if(data.EventTarget == StoryEventTarget.Item) {
					IconSprite.alpha = 0f;
					TweenAlpha.Begin(IconSprite.gameObject, 1 ,1 );
					Holoville.HOTween.TweenParms moveParms = new Holoville.HOTween.TweenParms().
						Prop("localPosition", new Vector3(IconSprite.transform.localPosition.x, IconSprite.transform.localPosition.y - 200, IconSprite.transform.localPosition.z));
					Holoville.HOTween.HOTween.From(IconSprite.transform, 1, moveParms);
				}
				storyEvent.Play(obj);
			}
		}
	}

	private GameObject GetEventTarget(StoryData data)
	{
		switch (data.EventTarget) {
			case StoryEventTarget.Character:
				// Uses the side from the last PlayStory call; Right and None both pick the right
				// character.
				if (characterSide == CharacterSide.Left) {
					return CharacterLeft.Character.gameObject;
				} else {
					return CharacterRight.Character.gameObject;
				}
			case StoryEventTarget.Background:
				// bgIndex points at the background most recently faded in.
				return Backgrounds[bgIndex];
			case StoryEventTarget.Item:
				return GetItemObject(data.ItemID);
			case StoryEventTarget.Effect:
				return GetEffectObject(data.Effect);
		}
		return null;
	}

	private GameObject GetItemObject(int itemID)
	{
		IconSprite.gameObject.SetActive(true);
		ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, itemID, IconSprite);

		return IconSprite.gameObject;
	}

	private GameObject GetEffectObject(string effectName)
	{
		var effect = AssetLoader.getCachedEffect(effectName);
		if (effect != null)
		{
			// A new instance is created for every triggered effect and parented to the panel.
			var g = Instantiate(effect) as GameObject;
			//Need touch local scale bug fix
			Vector3 scale = new Vector3(g.transform.localScale.x,g.transform.localScale.y,g.transform.localScale.z);
			// Setting transform.parent keeps world scale, which changes localScale; restoring the
			// captured value keeps the prefab's own local scale.
			g.transform.parent = gameObject.transform;
			g.transform.localScale = scale;
			g.transform.localPosition = Vector3.one;
			g.layer = effect.layer;
			g.GetComponent<SpriteRenderer>().sortingLayerName = "Effect";

			// Plays the Animator state whose name equals the effect name.
			g.GetComponent<Animator>().Play(effectName);
			return g;
		}

		return null;
	}

	#endregion IStoryView implement
}
