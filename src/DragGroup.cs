/*
 * Wraps a drag-and-drop item so its owner learns the item's index when a drag starts and its local
 * position when it is released. After release, the item snaps back to its recorded origin.
 */
using UnityEngine;

public class DragGroup : UIDragDropItem 
{
	private int Index = -1;

	private System.Action<Vector3, int> ReleaseAct;
	private System.Action<int> DragStartAct;

	private Vector3 mOriginPos = Vector3.zero;
	private bool mIsInit = false;

	/// <summary>
	/// Captures localPosition on the first read only, so this must be read before any drag. The
	/// release handler restores the item to this stored value.
	/// </summary>
	public Vector3 OriginPos
	{
		get
		{
			if (!mIsInit)
			{
				mOriginPos = this.gameObject.transform.localPosition;
				mIsInit = true;
			}
			return mOriginPos;
		}
	}

	public void Init(int idx, System.Action<Vector3, int> releaseact = null, System.Action<int> dragStartAct = null)
	{
		Index = idx;
		ReleaseAct = releaseact;
		DragStartAct = dragStartAct;
	}

	protected override void OnDragDropStart()
	{
		base.OnDragDropStart();

		if (DragStartAct != null)
			DragStartAct(Index);
	}

	protected override void OnDragDropRelease(GameObject surface)
	{
		base.OnDragDropRelease(surface);

		if (ReleaseAct != null)
			ReleaseAct(this.gameObject.transform.localPosition, Index);
		this.gameObject.transform.localPosition = mOriginPos;
	}
}
