using System;
using UnityEngine;

/// <summary>
/// An effect that removes itself when its animation ends: the clip's last animation event calls AnimFinish.
/// </summary>
public class AnimFinishDestory : MonoBehaviour
{
	public event Action OnEffectKilled;

	void AnimFinish() {
		Destroy(gameObject);
	}

	void OnDestroy() {
		if (OnEffectKilled != null) OnEffectKilled();
	}
}
