// Stand-in for HOTween (Holoville.HOTween): the static entry points and the hidden manager object that
// advances the running tweens on the simulated clock (Time.deltaTime) in Update or LateUpdate.
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween.Core;

namespace Holoville.HOTween {
	public enum EaseType { Linear, EaseInBack, EaseOutBack, EaseInOutBack, EaseOutCubic, EaseOutQuart, EaseOutBounce, EaseOutElastic, EaseInOutElastic }
	public enum LoopType { Restart, Yoyo }
	public enum UpdateType { Update, LateUpdate }
	public enum TweenType { To, From }

	public static class HOTween {
		internal static readonly List<ABSTweenComponent> tweens = new List<ABSTweenComponent>();
		static HOTweenManager manager;

		public static Tweener To(object target, float duration, TweenParms parms) {
			return new Tweener(target, duration, parms, TweenType.To);
		}

		public static Tweener From(object target, float duration, TweenParms parms) {
			return new Tweener(target, duration, parms, TweenType.From);
		}

		// A shake runs from the values in parms back to the current ones, like From.
		public static Tweener Shake(object target, float duration, TweenParms parms, float amplitude, float period) {
			return From(target, duration, parms);
		}

		public static void Kill(Tweener tween) {
			if (tween != null) tween.Kill();
		}

		// The manager is made on first use and survives scene loads; a new one (after the engine was reset) starts empty.
		internal static void Add(ABSTweenComponent tween) {
			if (manager == null) {
				tweens.Clear();
				GameObject go = new GameObject("HOTween");
				Object.DontDestroyOnLoad(go);
				manager = go.AddComponent<HOTweenManager>();
			}
			if (!tweens.Contains(tween)) tweens.Add(tween);
		}

		internal static void Step(UpdateType type) {
			foreach (ABSTweenComponent tween in tweens.ToArray())
				if (tween.updateType == type && !tween.paused) tween.Advance(Time.deltaTime);
		}
	}

	class HOTweenManager : MonoBehaviour {
		void Update() {
			HOTween.Step(UpdateType.Update);
		}

		void LateUpdate() {
			HOTween.Step(UpdateType.LateUpdate);
		}
	}

	public class TweenEvent {
		public object[] parms;
	}
}

namespace Holoville.HOTween.Core {
	public class TweenDelegate {
		public delegate void TweenCallback();
		public delegate void TweenCallbackWParms(TweenEvent p_callbackData);
	}
}

namespace Holoville.HOTween.Plugins {
	public class PlugVector3 {
		internal readonly Vector3 value;
		internal readonly bool isRelative;

		public PlugVector3(Vector3 p_endVal, bool p_isRelative) {
			value = p_endVal;
			isRelative = p_isRelative;
		}
	}
}
