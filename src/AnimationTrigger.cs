using System;
using UnityEngine;

/// <summary>
/// Passes the animation events of its Animator on: PlaySound(id) raises ActPlaySound.
/// </summary>
public class AnimationTrigger : MonoBehaviour
{
	public event Action<int> ActPlaySound;

	void PlaySound(int id) {
		if (ActPlaySound != null) ActPlaySound(id);
	}
}
