/*
 * ShowCutinEffect shows the picture and the setting's effects and starts a timed coroutine. That
 * coroutine raises the move-in event after 0.3 s, then tears everything down after 1.2 s in total
 * and raises the completion event. CulledCharacterStart and CulledCharacterEnd work as a pair:
 * Start records each target's original local z in culled, and End restores those values and
 * empties the record.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The cut-in of a special skill: the caster's picture with the skill's background, scene and text
/// effects. OnMoveInCompleted is raised when the picture has moved in, OnShowCutinEffectCompleted when
/// the cut-in is over. While it shows, the skill's targets stand in front of the black mask.
/// </summary>
public class CutinEffectBehavior : MonoBehaviour
{
	const float MoveInTime = 0.3f;
	const float ShowTime = 1.2f;

	public SpriteRenderer rolePicture;
	public CutinEffectSetting CurrentSetting;
	public event Action OnMoveInCompleted;
	public event Action OnShowCutinEffectCompleted;

	List<GameObject> effects = new List<GameObject>();
	Dictionary<Transform, float> culled = new Dictionary<Transform, float>();

	public void ShowCutinEffect(bool isPlayer, Sprite roleSprite, SkillTableData skill, bool isTestScene)
	{
		gameObject.SetActive(true);
		if (rolePicture)
		{
			rolePicture.sprite = roleSprite;
			Vector3 scale = rolePicture.transform.localScale;
			// Only the sign changes, positive for the player and negative for the enemy, so
			// repeated calls never flip the picture back.
			scale.x = isPlayer ? Mathf.Abs(scale.x) : -Mathf.Abs(scale.x);
			rolePicture.transform.localScale = scale;
		}
		if (CurrentSetting != null)
			foreach (string name in new string[] { CurrentSetting.BGEffect, CurrentSetting.SceneEffect, CurrentSetting.TextEffect })
				if (!string.IsNullOrEmpty(name))
					effects.Add(EffectManager.CreateEffect(name, gameObject));
		App.startCoroutine(play());
	}

	IEnumerator play()
	{
		yield return new WaitForSeconds(MoveInTime);
		Util.trigger(OnMoveInCompleted);
		// ShowTime counts from the start: 1.2 - 0.3 leaves another 0.9 s after move-in.
		yield return new WaitForSeconds(ShowTime - MoveInTime);
		foreach (GameObject effect in effects)
			if (effect)
				Destroy(effect);
		// Cleared so the next ShowCutinEffect starts with no leftover effects.
		effects.Clear();
		gameObject.SetActive(false);
		Util.trigger(OnShowCutinEffectCompleted);
	}

	public void CulledCharacterStart(bool isPlayer, bool isMercenary, uint rolePos, List<GameObject> targets, BattleController controller, bool isTestScene)
	{
		// Each target is set 0.2 below the mask's local z.
		float z = controller.blackMask.transform.localPosition.z - 0.2f;
		foreach (GameObject target in targets)
		{
			// A target already recorded is skipped, so its stored z stays the original value
			// rather than the shifted one.
			if (!target || culled.ContainsKey(target.transform))
				continue;
			Transform t = target.transform;
			culled.Add(t, t.localPosition.z);
			Vector3 position = t.localPosition;
			position.z = z;
			t.localPosition = position;
		}
	}

	public void CulledCharacterEnd(BattleUIController uiController)
	{
		foreach (KeyValuePair<Transform, float> kv in culled)
		{
			// Transforms destroyed since Start are skipped.
			if (!kv.Key)
				continue;
			Vector3 position = kv.Key.localPosition;
			position.z = kv.Value;
			kv.Key.localPosition = position;
		}
		// Emptied so a later Start records fresh originals.
		culled.Clear();
	}
}
