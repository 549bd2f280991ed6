// Stand-in for HOTween's TweenParms: the fluent settings of a tween (properties and their end values,
// delay, loops, update type, callbacks). Easing is accepted and not applied (values move linearly).
using System;
using System.Collections.Generic;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

namespace Holoville.HOTween {
	public class TweenParms {
		internal readonly List<TweenProp> props = new List<TweenProp>();
		internal float delay;
		internal int loops = 1;
		internal LoopType loopType;
		internal UpdateType updateType;
		internal Action onStart, onUpdate, onComplete;

		public TweenParms Prop(string p_propName, object p_endVal) {
			PlugVector3 plug = p_endVal as PlugVector3;
			return plug != null ? Prop(p_propName, plug.value, plug.isRelative) : Prop(p_propName, p_endVal, false);
		}

		public TweenParms Prop(string p_propName, object p_endVal, bool p_isRelative) {
			props.Add(new TweenProp { name = p_propName, value = p_endVal, relative = p_isRelative });
			return this;
		}

		public TweenParms Ease(EaseType p_easeType) {
			return this;
		}

		public TweenParms Ease(EaseType p_easeType, float p_amplitude) {
			return this;
		}

		public TweenParms Delay(float p_delay) {
			delay = p_delay;
			return this;
		}

		public TweenParms Loops(int p_loops) {
			return Loops(p_loops, LoopType.Restart);
		}

		public TweenParms Loops(int p_loops, LoopType p_loopType) {
			loops = p_loops;
			loopType = p_loopType;
			return this;
		}

		// Finished tweens always leave the manager; ResetAndChangeParms brings one back either way.
		public TweenParms AutoKill(bool p_active) {
			return this;
		}

		public TweenParms UpdateType(UpdateType p_updateType) {
			updateType = p_updateType;
			return this;
		}

		public TweenParms OnStart(TweenDelegate.TweenCallback p_function) {
			onStart = () => p_function();
			return this;
		}

		public TweenParms OnStart(TweenDelegate.TweenCallbackWParms p_function, params object[] p_funcParms) {
			onStart = () => p_function(new TweenEvent { parms = p_funcParms });
			return this;
		}

		public TweenParms OnUpdate(TweenDelegate.TweenCallback p_function) {
			onUpdate = () => p_function();
			return this;
		}

		public TweenParms OnComplete(TweenDelegate.TweenCallback p_function) {
			onComplete = () => p_function();
			return this;
		}

		// Takes at least one parm, so that an anonymous "delegate { }" binds to the plain callback.
		public TweenParms OnComplete(TweenDelegate.TweenCallbackWParms p_function, object p_parm, params object[] p_funcParms) {
			object[] parms = new object[p_funcParms.Length + 1];
			parms[0] = p_parm;
			p_funcParms.CopyTo(parms, 1);
			onComplete = () => p_function(new TweenEvent { parms = parms });
			return this;
		}
	}
}
