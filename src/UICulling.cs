using System;
using UnityEngine;

/// <summary>
/// Calls onCull whenever the widget's visibility changes between Updates, and on every enable after
/// Start.
/// </summary>
public class UICullingEventEmiiter : MonoBehaviour {
	
	public Action<UIWidget> onCull;
	public UIWidget widget;
	
	private bool lastVisibility = false;
	private bool started = false;
	private int lastFrame = -1;
	
	
	void OnEnable() {
		if (started && widget) {
			lastVisibility = widget.isVisible;
			if (onCull != null) {
				onCull(widget);
			}
		}
	}
	
	void Start() {
		// Start marks the component as started and then runs the enable report, since the OnEnable
		// that comes before Start is skipped.
		started = true;
		OnEnable();
	}
	
	void Update() {
		if (Time.frameCount == lastFrame) {
			return;
		}
		if (widget.isVisible == lastVisibility) {
			return;
		}
		lastVisibility = widget.isVisible;
		if (onCull != null) {
			onCull(widget);
		}
	}
}

public class UICullingEventEmiiterReceiver:MonoBehaviour
{
    public UISprite Sprite;
}
