// Stand-in for NGUI's UIPanel, UIRoot and UICamera: the panel keeps its alpha, depth and clipping
// (baseClipRegion x, y = centre, z, w = size; clipOffset moves with the scroll view); nothing is drawn.
using System;
using UnityEngine;

public class UIPanel : UIRect {
	[SerializeField] float mAlpha = 1f;
	[SerializeField] Vector2 mClipOffset;
	public int depth, sortingOrder;
	public Vector4 baseClipRegion;
	internal Action<UIPanel> onClipMove;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public float height { get { return baseClipRegion.w; } }

	public Vector2 clipOffset {
		get { return mClipOffset; }
		set {
			if (mClipOffset.x == value.x && mClipOffset.y == value.y) return;
			mClipOffset = value;
			if (onClipMove != null) onClipMove(this);
		}
	}

	// Without a clip size the panel shows all; otherwise the widget must overlap the clip rectangle.
	public bool IsVisible(UIWidget w) {
		if (!w.isVisible) return false;
		if (baseClipRegion.z <= 0f || baseClipRegion.w <= 0f) return true;
		Vector3 p = transform.InverseTransformPoint(w.transform.position);
		return Mathf.Abs(p.x - baseClipRegion.x - mClipOffset.x) * 2f <= baseClipRegion.z + w.width
			&& Mathf.Abs(p.y - baseClipRegion.y - mClipOffset.y) * 2f <= baseClipRegion.w + w.height;
	}

	public void RebuildAllDrawCalls() {}
}

public class UIRoot : MonoBehaviour {}

public class UICamera : MonoBehaviour {}
