using System;
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// A reward (money, exp or a card) jumping from a defeated enemy to its counter; it calls
/// OnJumpRewardMoveCompleted when it arrives and is gone then.
/// </summary>
public class JumpRewardController : MonoBehaviour
{
	const string IconPath = "Texture/Battle/JumpReward/";
	const float MoveTime = 0.5f;
	static readonly string[] icons = { "Money", "Exp", "Card" };

	public UITexture icon;
	public Action OnJumpRewardMoveCompleted;

	/// <summary>
	/// The icons of the three rewards, indexed by eJumpRewardType.
	/// </summary>
	public static void loadRewardIcons(CallbackGroup group)
	{
		foreach (string name in icons)
			group.add<string, string, Texture2D>(AssetLoader.loadTexture, IconPath + name, name, texture => texture);
	}

	public void ShowMoney(Vector3 sourcePos, Vector3 targetPos, float delayTime)
	{
		Show(BattlePlayCommonDefine.eJumpRewardType.JRT_MONEY, sourcePos, targetPos, delayTime);
	}

	public void ShowExp(Vector3 sourcePos, Vector3 targetPos, float delayTime)
	{
		Show(BattlePlayCommonDefine.eJumpRewardType.JRT_EXP, sourcePos, targetPos, delayTime);
	}

	public void ShowCard(Vector3 sourcePos, Vector3 targetPos, float delayTime)
	{
		Show(BattlePlayCommonDefine.eJumpRewardType.JRT_CARD, sourcePos, targetPos, delayTime);
	}

	void Show(BattlePlayCommonDefine.eJumpRewardType type, Vector3 sourcePos, Vector3 targetPos, float delayTime)
	{
		string name = icons[(int)type];
		if (icon)
			icon.mainTexture = AssetLoader.getCachedTexture(IconPath + name, name);
		transform.localPosition = sourcePos;
		HOTween.To(transform, MoveTime, new TweenParms().Prop("localPosition", targetPos).Delay(delayTime).OnComplete(() => {
			Util.trigger(OnJumpRewardMoveCompleted);
			Destroy(gameObject);
		}));
	}
}
