using System;
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// The camera that watches the roles: it moves and zooms (orthographic size) to a role or a position
/// and back to where it started, and shakes.
/// </summary>
public class RoleCameraController : MonoBehaviour
{
	const float ZoomTime = 0.3f;

	public float m_originalSize;
	public event Action OnMoveToPositionCompleted;

	Camera roleCamera;
	Vector3 originalPosition;
	Tweener moveTween;
	Tweener zoomTween;

	void Awake()
	{
		roleCamera = GetComponent<Camera>();
		m_originalSize = roleCamera.orthographicSize;
		originalPosition = transform.localPosition;
	}

	public void Init()
	{
		Kill();
		transform.localPosition = originalPosition;
		roleCamera.orthographicSize = m_originalSize;
	}

	public void MoveToPosition(Vector3 position, EaseType ease, float time)
	{
		Move(position, roleCamera.orthographicSize, ease, time);
	}

	public void MoveToPositionAndZoomIn(Vector3 position, float size)
	{
		Move(position, size, EaseType.EaseOutCubic, ZoomTime);
	}

	public void MoveToTargetAndZoomIn(Transform target, float size)
	{
		Move(target.localPosition, size, EaseType.EaseOutCubic, ZoomTime);
	}

	public void ResetRoleCamera(float time, EaseType ease)
	{
		Move(originalPosition, m_originalSize, ease, time);
	}

	/// <summary>
	/// Jumps by (x, y) and goes back to the current position within time.
	/// </summary>
	public void ShakeCamera(float x, float y, float time)
	{
		HOTween.Shake(transform, time, new TweenParms().Prop("localPosition", transform.localPosition + new Vector3(x, y, 0f)), 1f, time);
	}

	/// <summary>
	/// The camera keeps its own depth; OnMoveToPositionCompleted is raised when the move ends.
	/// </summary>
	void Move(Vector3 position, float size, EaseType ease, float time)
	{
		Kill();
		position.z = originalPosition.z;
		moveTween = HOTween.To(transform, time, new TweenParms().Prop("localPosition", position).Ease(ease).OnComplete(() => {
			if (OnMoveToPositionCompleted != null)
				OnMoveToPositionCompleted();
		}));
		zoomTween = HOTween.To(roleCamera, time, new TweenParms().Prop("orthographicSize", size).Ease(ease));
	}

	void Kill()
	{
		if (moveTween != null)
			moveTween.Kill();
		if (zoomTween != null)
			zoomTween.Kill();
	}
}
