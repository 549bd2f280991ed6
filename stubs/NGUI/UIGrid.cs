// Stand-in for NGUI's UIGrid and UIWrapContent: they lay out their children by setting localPosition.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIGrid : MonoBehaviour {
	public enum Arrangement { Horizontal, Vertical }
	public enum Sorting { None, Alphabetic }
	public delegate void OnReposition();

	public Arrangement arrangement;
	public Sorting sorting;
	public UIWidget.Pivot pivot;
	public int maxPerLine;
	public float cellWidth = 200f, cellHeight = 200f;
	public bool hideInactive, repositionNow;
	public OnReposition onReposition;

	void Start() {
		Reposition();
	}

	void LateUpdate() {
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	public List<Transform> GetChildList() {
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i) {
			Transform t = transform.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		}
		return sorting == Sorting.Alphabetic ? list.OrderBy(t => t.name, StringComparer.Ordinal).ToList() : list;
	}

	public Transform GetChild(int index) {
		List<Transform> list = GetChildList();
		return index < list.Count ? list[index] : null;
	}

	// Cells run along the arrangement from the top left, maxPerLine to a line (0: one line).
	public void Reposition() {
		// The pivot field is not used here, so cells always start at the top left, unlike NGUI,
		// whose grid offsets the whole layout according to its pivot.
		bool h = arrangement == Arrangement.Horizontal;
		int x = 0, y = 0;
		foreach (Transform t in GetChildList()) {
			t.localPosition = h ? new Vector3(cellWidth * x, -cellHeight * y, t.localPosition.z) : new Vector3(cellWidth * y, -cellHeight * x, t.localPosition.z);
			if (++x >= maxPerLine && maxPerLine > 0) {
				x = 0;
				++y;
			}
		}
		if (onReposition != null) onReposition();
	}
}

// Children sit itemSize apart along the scroll view's movement; when the panel's clipping moves, those
// that fall more than half the pool away wrap to the other end and onInitializeItem refills them.
public class UIWrapContent : MonoBehaviour {
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	public int itemSize = 100, minIndex, maxIndex;
	public OnInitializeItem onInitializeItem;
	List<Transform> mChildren = new List<Transform>();
	bool mHorizontal, mFirstTime = true;

	void Start() {
		SortBasedOnScrollMovement();
		WrapContent();
		UIPanel panel = GetComponentInParent<UIPanel>();
		if (panel != null) panel.onClipMove = p => { if (enabled) WrapContent(); };
		mFirstTime = false;
	}

	public void SortBasedOnScrollMovement() {
		Collect();
		ResetChildPositions(mHorizontal ? mChildren.OrderBy(t => t.localPosition.x) : mChildren.OrderByDescending(t => t.localPosition.y));
	}

	public void SortAlphabetically() {
		Collect();
		ResetChildPositions(mChildren.OrderBy(t => t.name, StringComparer.Ordinal));
	}

	void Collect() {
		UIScrollView scroll = GetComponentInParent<UIScrollView>();
		mHorizontal = scroll == null || scroll.movement != UIScrollView.Movement.Vertical;
		mChildren.Clear();
		for (int i = 0; i < transform.childCount; ++i) mChildren.Add(transform.GetChild(i));
	}

	void ResetChildPositions(IEnumerable<Transform> order) {
		mChildren = order.ToList();
		for (int i = 0; i < mChildren.Count; ++i) {
			mChildren[i].localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
			UpdateItem(mChildren[i], i);
		}
	}

	public void WrapContent() {
		UIPanel panel = GetComponentInParent<UIPanel>();
		if (panel == null) return;
		Vector3 clip = new Vector3(panel.baseClipRegion.x + panel.clipOffset.x, panel.baseClipRegion.y + panel.clipOffset.y, 0f);
		Vector3 center = transform.InverseTransformPoint(panel.transform.position + clip);
		float extents = itemSize * mChildren.Count * 0.5f;
		for (int i = 0; i < mChildren.Count; ++i) {
			Transform t = mChildren[i];
			float distance = mHorizontal ? t.localPosition.x - center.x : t.localPosition.y - center.y;
			if (distance < -extents || distance > extents) {
				Vector3 pos = t.localPosition;
				float shift = distance < 0f ? extents * 2f : -extents * 2f;
				if (mHorizontal) pos.x += shift;
				else pos.y += shift;
				int realIndex = Mathf.RoundToInt((mHorizontal ? pos.x : pos.y) / itemSize);
				if (minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex)) {
					t.localPosition = pos;
					UpdateItem(t, i);
				}
			} else if (mFirstTime) UpdateItem(t, i);
		}
	}

	void UpdateItem(Transform item, int index) {
		if (onInitializeItem != null)
			onInitializeItem(item.gameObject, index, Mathf.RoundToInt((mHorizontal ? item.localPosition.x : item.localPosition.y) / itemSize));
	}
}
