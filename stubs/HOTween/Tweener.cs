// Stand-in for HOTween's tween objects (Core.ABSTweenComponent, Tweener, Sequence): a tweener sets its
// target's properties or fields by reflection, reaching the exact end values when its delay and duration
// (times its loops; -1 loops forever) have run, then calls OnComplete. A sequence plays appended tweeners,
// callbacks and intervals one after another.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Holoville.HOTween.Core;

namespace Holoville.HOTween.Core {
	public abstract class ABSTweenComponent {
		public string id;
		public int loops = 1;
		internal UpdateType updateType;
		internal bool paused, complete, killed;

		internal abstract void Advance(float dt);

		public abstract void Complete();

		public void Play() {
			if (complete || killed) return;
			paused = false;
			HOTween.Add(this);
		}

		public void Pause() {
			paused = true;
		}

		public void Kill() {
			killed = true;
			HOTween.tweens.Remove(this);
		}

		public bool IsTweening(string p_id) {
			return p_id == id && !paused && !complete && !killed;
		}
	}
}

namespace Holoville.HOTween {
	class TweenProp {
		public string name;
		public object value;
		public bool relative;
	}

	public class Tweener : ABSTweenComponent {
		readonly object target;
		TweenParms parms;
		TweenType type;
		float duration, time;
		bool started;
		MemberInfo[] members;
		object[] start, end;

		internal Tweener(object target, float duration, TweenParms parms, TweenType type) {
			this.target = target;
			ResetAndChangeParms(type, duration, parms);
		}

		internal float FullDuration { get { return parms.delay + duration * Math.Max(loops, 1); } }

		// A From tween jumps to its start values at once and runs back to the current ones.
		public void ResetAndChangeParms(TweenType p_tweenType, float p_newDuration, TweenParms p_newParms) {
			type = p_tweenType;
			duration = p_newDuration;
			parms = p_newParms;
			loops = parms.loops;
			updateType = parms.updateType;
			time = 0f;
			started = paused = complete = killed = false;
			int n = parms.props.Count;
			members = new MemberInfo[n];
			start = new object[n];
			end = new object[n];
			for (int i = 0; i < n; ++i) {
				string name = parms.props[i].name;
				members[i] = (MemberInfo)target.GetType().GetProperty(name) ?? target.GetType().GetField(name) ?? throw new MissingMemberException(target.GetType().Name, name);
				if (type == TweenType.From) {
					end[i] = Get(i);
					start[i] = EndValue(i, end[i]);
					Set(i, start[i]);
				}
			}
			HOTween.Add(this);
		}

		internal override void Advance(float dt) {
			Goto(time + dt);
		}

		public override void Complete() {
			if (loops >= 0) Goto(parms.delay + duration * Math.Max(loops, 1));
		}

		internal void Goto(float t) {
			if (complete || killed) return;
			UnityEngine.Object unityTarget = target as UnityEngine.Object;
			if ((object)unityTarget != null && unityTarget == null) {
				Kill();
				return;
			}
			time = t;
			if (time < parms.delay) return;
			if (!started) {
				started = true;
				if (type == TweenType.To)
					for (int i = 0; i < start.Length; ++i) {
						start[i] = Get(i);
						end[i] = EndValue(i, start[i]);
					}
				if (parms.onStart != null) parms.onStart();
			}
			float local = time - parms.delay;
			bool done = loops >= 0 && local >= duration * Math.Max(loops, 1);
			int loop = done ? Math.Max(loops, 1) - 1 : duration > 0f ? (int)(local / duration) : 0;
			float f = done || duration <= 0f ? 1f : local / duration - loop;
			if (parms.loopType == LoopType.Yoyo && loop % 2 == 1) f = 1f - f;
			for (int i = 0; i < start.Length; ++i) Set(i, Lerp(start[i], end[i], f));
			if (parms.onUpdate != null) parms.onUpdate();
			if (!done) return;
			complete = true;
			HOTween.tweens.Remove(this);
			if (parms.onComplete != null) parms.onComplete();
		}

		object Get(int i) {
			PropertyInfo p = members[i] as PropertyInfo;
			return p != null ? p.GetValue(target) : ((FieldInfo)members[i]).GetValue(target);
		}

		void Set(int i, object value) {
			PropertyInfo p = members[i] as PropertyInfo;
			if (p != null) p.SetValue(target, value);
			else ((FieldInfo)members[i]).SetValue(target, value);
		}

		// Rotations take Euler angles; numbers take the member's own type; relative values add to the current one.
		object EndValue(int i, object current) {
			TweenProp prop = parms.props[i];
			object v = prop.value;
			if (current is Quaternion && v is Vector3) {
				Vector3 e = (Vector3)v;
				Quaternion q = Quaternion.Euler(e.x, e.y, e.z);
				return prop.relative ? (Quaternion)current * q : q;
			}
			if (current.GetType().IsPrimitive) v = Convert.ChangeType(v, current.GetType());
			if (!prop.relative) return v;
			switch (current) {
				case float x: return x + (float)v;
				case int x: return x + (int)v;
				case Vector3 x: return x + (Vector3)v;
				default: return v;
			}
		}

		static object Lerp(object a, object b, float t) {
			switch (b) {
				case float x: return (float)a + (x - (float)a) * t;
				case int x: return (int)Math.Round((int)a + (x - (int)a) * t);
				case Vector3 x: return (Vector3)a + (x - (Vector3)a) * t;
				case Color x: return Color.Lerp((Color)a, x, t);
				// Values of any other type, such as Vector2, Rect or string, stay at their start
				// until the tween ends and then jump to the end value, unlike HOTween, whose
				// plugins interpolate those types too.
				default: return t < 1f ? a : b;
			}
		}
	}

	// A new sequence is paused until Play. A callback that pauses it stops it at that callback.
	public class Sequence : ABSTweenComponent {
		class Item {
			public float time;
			public Tweener tween;
			public TweenDelegate.TweenCallback call;
			public bool done;
		}

		readonly List<Item> items = new List<Item>();
		float duration, time;

		public Sequence() {
			paused = true;
		}

		public void Append(Tweener p_twMember) {
			HOTween.tweens.Remove(p_twMember);
			items.Add(new Item { time = duration, tween = p_twMember });
			duration += p_twMember.FullDuration;
		}

		public void AppendCallback(TweenDelegate.TweenCallback p_callback) {
			items.Add(new Item { time = duration, call = p_callback });
		}

		public void AppendInterval(float p_duration) {
			duration += p_duration;
		}

		internal override void Advance(float dt) {
			Goto(time + dt, false);
		}

		// Runs every remaining callback and tween to its end at once.
		public override void Complete() {
			Goto(duration, true);
		}

		void Goto(float t, bool force) {
			if (complete || killed) return;
			time = t;
			foreach (Item item in items) {
				if (time < item.time) return;
				if (item.tween != null) item.tween.Goto(time - item.time);
				else if (!item.done) {
					item.done = true;
					item.call();
					if (paused && !force) {
						time = item.time;
						return;
					}
				}
			}
			if (time < duration) return;
			complete = true;
			HOTween.tweens.Remove(this);
		}
	}
}
