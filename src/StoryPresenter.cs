/*
 * Drives story playback. A start request or a click from the view arrives through OnClickView; a
 * nonzero ID loads that story's lines, and each call pops the next line and hands its background,
 * character, text and event to the view. characterLeftID and characterRightID remember the last
 * speaker on each side, so a slide-in plays only when that side's speaker changes. When no lines
 * remain, the view is closed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StoryPresenter : MonoBehaviour
{
	/// <summary>
	/// set StoryView as selected object
	/// </summary>
	public MonoBehaviour GameObjectView;

	private IStoryView view;

	private IStoryRepository repository;

	private IList<StoryData> datas;

	private int time;

	/// <summary>
	/// 没有人在说话，左侧战斗也不带为0
	/// </summary>
	private int characterLeftID = -1;

	/// <summary>
	/// 没有人在说话，右侧战斗也不带为0
	/// </summary>
	private int characterRightID = -1;

	private void Awake()
	{
		repository = new StoryRepository();

		if (GameObjectView is IStoryView)
		{
			view = GameObjectView as IStoryView;
			view.OnClickView += PlayStory;
		}
	}

	private void PlayStory(int storyID = 0)
	{
		StopCountDown();
		Action<bool, StoryData> showStoryAction = (playTween, storyData) =>
		{
			view.SetBackground(storyData);
			view.SetCharacter(storyData);
			view.PlayStory(storyData.Side, storyData.StoryText, playTween, () =>
			{
				view.TriggerStoryEvent(GetStoryEvent(storyData.EventKind), storyData);
			});
		};

		// Clicks pass 0, so they advance through the already loaded list instead of reloading it.
		if (storyID != 0)
		{
			datas = repository.GetStoryData(storyID);
		}

		if (datas != null && datas.Count > 0)
		{
			var storyData = datas[0];
			datas.RemoveAt(0);
			if (storyData.CharacterID == 0)  //如果要显示的人物不存在，则人物全部离场。播放旁白
			{
				// Resetting both sides to 0 means the next speaker on either side always slides in
				// again.
				characterLeftID = 0;
				characterRightID = 0;
				view.HideCharacter();
				view.SetBackground(storyData);
				view.PlayStory(storyData.Side, storyData.StoryText, false,
					() => view.TriggerStoryEvent(GetStoryEvent(storyData.EventKind), storyData));
			}
			else if (storyData.Side == CharacterSide.Left)  //待显示的人物为左侧
			{
				// The comparison runs before the field is updated: left ID 5 followed by left ID 5
				// gives playTween false, so the same speaker doesn't slide in again.
				showStoryAction(storyData.CharacterID != characterLeftID, storyData);
				characterLeftID = storyData.CharacterID;
			}
			else  //待显示的人物为右侧
			{
				showStoryAction(storyData.CharacterID != characterRightID, storyData);
				characterRightID = storyData.CharacterID;
			}
		}
		else
		{
			view.Close();
		}
	}

	private void OnDestory()
	{
		view.OnClickView -= PlayStory;
	}

	#region Count Down

	private void ResetTime()
	{
		time = 3;
	}

	private void StartCountDown()
	{
		ResetTime();
		view.ShowCountDown(true);
		// The coroutine is started by name so StopCountDown can stop it by the same name.
		StartCoroutine("CountDown");
	}

	private void StopCountDown()
	{
		view.ShowCountDown(false);
		StopCoroutine("CountDown");
	}

	private IEnumerator CountDown()
	{
		// time starts at 3, so the label shows 3, 2 and 1 a second apart, and then the next line
		// plays.
		while (time > 0)
		{
			view.SetCountDownTime(time);
			yield return new WaitForSeconds(1f);
			if (--time <= 0)
			{
				PlayStory();
			}
		}
	}

	#endregion Count Down

	/// <summary>
	/// 根据剧情事件的kind内容，生成某个可执行事件
	/// </summary>
	/// <param name="kind"></param>
	/// <returns></returns>
	private IStoryEvent GetStoryEvent(StoryEventKind kind)
	{
		// Kinds other than Display and Shake give null, and StoryView then plays nothing.
		switch (kind)
		{
			case StoryEventKind.Display:
				return new DisplayStoryEvent();
			case StoryEventKind.Shake:
				return new ShakeStoryEvent();
		}
		return null;
	}
}

#region Events

public class DisplayStoryEvent : IStoryEvent
{
	public void Play(GameObject g)
	{}
}

public class ShakeStoryEvent : IStoryEvent
{
	public void Play(GameObject g)
	{
		if (g == null) {
			return;
		}
		// The tween targets a localPosition 30 units right of the current x; a null target does
		// nothing.
		Holoville.HOTween.TweenParms parms = new Holoville.HOTween.TweenParms().
			Prop("localPosition", new Vector3(g.transform.localPosition.x + 30, g.transform.localPosition.y, g.transform.localPosition.z));
		
		Holoville.HOTween.HOTween.Shake(g.transform, 2, parms, 0.1f,0.12f);
	}
}

#endregion Events
