// Stand-in for NGUI's UIScrollView, UIDragScrollView, UICenterOnChild, SpringPanel and UIDragDropItem:
// plain state, no physics. Moving a scroll view shifts its transform and its panel's clipOffset oppositely.
using UnityEngine;

public class UIScrollView : MonoBehaviour {
	public enum Movement { Horizontal, Vertical }
	public delegate void OnDragNotification();

	public Movement movement;
	public Vector3 currentMomentum;
	public bool isDragging;
	public OnDragNotification onDragStarted, onDragFinished;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }
	public bool canMoveHorizontally { get { return movement != Movement.Vertical; } }
	public bool canMoveVertically { get { return movement != Movement.Horizontal; } }

	public void MoveRelative(Vector3 relative) {
		transform.localPosition += relative;
		UIPanel p = panel;
		p.clipOffset = new Vector2(p.clipOffset.x - relative.x, p.clipOffset.y - relative.y);
	}

	// Back to where the clip offset is zero (the layout's start).
	public void ResetPosition() {
		Vector2 offset = panel.clipOffset;
		MoveRelative(new Vector3(offset.x, offset.y, 0f));
	}
}

public class UIDragScrollView : MonoBehaviour {
	public UIScrollView scrollView;

	void Start() {
		if (scrollView == null) scrollView = GetComponentInParent<UIScrollView>();
	}
}

// Centring moves the scroll view on the next frame (SpringPanel), then onFinished runs.
public class UICenterOnChild : MonoBehaviour {
	public delegate void OnCenterCallback(GameObject centeredObject);

	public SpringPanel.OnFinished onFinished;
	public OnCenterCallback onCenter;
	GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	void Start() {
		Recenter();
	}

	// Centres on the active child nearest to the middle of the panel's clip region.
	public void Recenter() {
		UIScrollView scroll = GetComponentInParent<UIScrollView>();
		if (scroll == null) return;
		Transform closest = null;
		float min = float.MaxValue;
		for (int i = 0; i < transform.childCount; ++i) {
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeInHierarchy) continue;
			Vector3 d = OffsetFromCenter(scroll, t);
			float dist = d.x * d.x + d.y * d.y;
			if (dist < min) {
				min = dist;
				closest = t;
			}
		}
		if (closest != null) CenterOn(closest);
	}

	public void CenterOn(Transform target) {
		UIScrollView scroll = GetComponentInParent<UIScrollView>();
		mCenteredObject = target != null ? target.gameObject : null;
		if (target != null && scroll != null) {
			Vector3 offset = OffsetFromCenter(scroll, target);
			if (!scroll.canMoveHorizontally) offset.x = 0f;
			if (!scroll.canMoveVertically) offset.y = 0f;
			offset.z = 0f;
			SpringPanel.Begin(scroll.gameObject, scroll.transform.localPosition - offset).onFinished = onFinished;
		}
		if (onCenter != null) onCenter(mCenteredObject);
	}

	static Vector3 OffsetFromCenter(UIScrollView scroll, Transform t) {
		UIPanel p = scroll.panel;
		Vector3 local = scroll.transform.InverseTransformPoint(t.position);
		return new Vector3(local.x - p.baseClipRegion.x - p.clipOffset.x, local.y - p.baseClipRegion.y - p.clipOffset.y, 0f);
	}
}

public class SpringPanel : MonoBehaviour {
	public delegate void OnFinished();

	public Vector3 target;
	public OnFinished onFinished;

	public static SpringPanel Begin(GameObject go, Vector3 pos) {
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}

	void Update() {
		enabled = false;
		GetComponent<UIScrollView>().MoveRelative(target - transform.localPosition);
		if (onFinished != null) onFinished();
	}
}

// A drag is OnDragStart, OnDrag(delta) and OnDragEnd sent to the object, as NGUI's camera sends them.
public class UIDragDropItem : MonoBehaviour {
	protected virtual void OnDragDropStart() {}

	protected virtual void OnDragDropRelease(GameObject surface) {}

	protected void OnDragStart() {
		OnDragDropStart();
	}

	protected void OnDrag(Vector2 delta) {
		transform.localPosition += new Vector3(delta.x, delta.y, 0f);
	}

	protected void OnDragEnd() {
		OnDragDropRelease(null);
	}
}
