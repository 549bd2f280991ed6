/*
 * Every frame, if trackPlayer is set and AttachPlayerTransform has supplied a transform, copies
 * that transform's local position onto this object's local position.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
	public bool			trackPlayer	= true;

	private Transform	player;

	private void Awake()
    {
    }

	#region Public Methods

	public void AttachPlayerTransform(Transform playerTransform)
    {
		player = playerTransform;
    }

	#endregion

	#region MonoBehaviour Methods

	private void Update()
    {
		TrackPlayer();
    }

    #endregion

	#region Private Methods

	private void TrackPlayer()
    {
		if (!trackPlayer || player == null)
            return;

		transform.localPosition = player.localPosition;
    }

	#endregion
}
