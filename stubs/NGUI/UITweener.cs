// Stand-in for NGUI's tweens (UITweener, TweenAlpha, TweenScale, TweenPosition, TweenWidth): an enabled
// tween advances on the simulated unscaled clock (NGUI ignores timeScale) each Update; a Once tween then
// sets its end value, disables itself and runs onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour {
	public enum Style { Once, Loop, PingPong }

	public Style style;
	public float delay, duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	float mFactor, mWait;
	bool mStarted, mReverse;

	protected void Update() {
		float dt = Time.unscaledDeltaTime;
		if (!mStarted) {
			mStarted = true;
			mWait = delay;
		}
		if (mWait > 0f) {
			mWait -= dt;
			return;
		}
		mFactor += duration > 0f ? (mReverse ? -dt : dt) / duration : (mReverse ? -1f : 1f);
		if (style == Style.Loop && mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
		else if (style == Style.PingPong && (mFactor > 1f || mFactor < 0f)) {
			mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
			mReverse = !mReverse;
		}
		// NGUI ends a Once tween only when the factor goes past 1 (or below 0); here reaching 1
		// exactly is enough.
		if (style == Style.Once && (mReverse ? mFactor <= 0f : mFactor >= 1f)) {
			Sample(Mathf.Clamp01(mFactor));
			enabled = false;
			EventDelegate.Execute(onFinished);
		} else Sample(mFactor);
	}

	public void PlayForward() {
		mReverse = false;
		enabled = true;
	}

	public void ResetToBeginning() {
		mStarted = false;
		mFactor = mReverse ? 1f : 0f;
		Sample(mFactor);
	}

	/// <summary>
	/// NGUI runs the factor through a clamp, its easing method and its animationCurve before the
	/// tween applies it; this stub hands it on unchanged, so every tween here moves linearly.
	/// </summary>
	protected abstract void Sample(float factor);

	protected static T Begin<T>(GameObject go, float duration) where T : UITweener {
		T tween = go.GetComponent<T>();
		if (tween == null) tween = go.AddComponent<T>();
		tween.mStarted = tween.mReverse = false;
		tween.mFactor = 0f;
		tween.duration = duration;
		tween.style = Style.Once;
		tween.enabled = true;
		return tween;
	}
}

// Fades the UIWidget or UIPanel on the object (or the first one below it).
public class TweenAlpha : UITweener {
	public float from = 1f, to = 1f;

	UIRect Rect {
		get {
			UIRect rect = GetComponent<UIRect>();
			return rect != null ? rect : GetComponentInChildren<UIRect>();
		}
	}

	protected override void Sample(float factor) {
		UIRect rect = Rect;
		if (rect != null) rect.alpha = Mathf.Lerp(from, to, factor);
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha) {
		TweenAlpha tween = Begin<TweenAlpha>(go, duration);
		UIRect rect = tween.Rect;
		tween.from = rect != null ? rect.alpha : 1f;
		tween.to = alpha;
		if (duration <= 0f) {
			tween.Sample(1f);
			tween.enabled = false;
		}
		return tween;
	}
}

public class TweenScale : UITweener {
	public Vector3 from = Vector3.one, to = Vector3.one;

	protected override void Sample(float factor) {
		transform.localScale = from * (1f - factor) + to * factor;
	}

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale) {
		TweenScale tween = Begin<TweenScale>(go, duration);
		tween.from = go.transform.localScale;
		tween.to = scale;
		if (duration <= 0f) {
			tween.Sample(1f);
			tween.enabled = false;
		}
		return tween;
	}
}

public class TweenPosition : UITweener {
	public Vector3 from, to;

	protected override void Sample(float factor) {
		transform.localPosition = from * (1f - factor) + to * factor;
	}
}

public class TweenWidth : UITweener {
	public int from = 100, to = 100;

	protected override void Sample(float factor) {
		GetComponent<UIWidget>().width = Mathf.RoundToInt(from * (1f - factor) + to * factor);
	}
}
