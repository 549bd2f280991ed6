using UnityEngine;

/// <summary>
/// Passes a drag on this object to one of two scroll views: mostly sideways to the horizontal one,
/// otherwise to the vertical one.
/// </summary>
public class DragTwoWayScrollView : MonoBehaviour
{
	public UIScrollView horizontalScrollView;
	public UIScrollView verticalScrollView;

	void OnDrag(Vector2 delta) {
		if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
			horizontalScrollView.MoveRelative(new Vector3(delta.x, 0f, 0f));
		else
			verticalScrollView.MoveRelative(new Vector3(0f, delta.y, 0f));
	}
}
