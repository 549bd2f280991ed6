// Stand-in for UnityEngine.MonoBehaviour and its yield instructions (Unity engine): coroutines and Invoke on the simulated clock.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class MonoBehaviour : Behaviour {
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value) {
			var m = Engine.Method(GetType(), methodName, value);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var e = Engine.Call(this, m, value) as IEnumerator;
			return e == null ? null : Engine.StartCoroutine(this, e, methodName);
		}
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(c => ReferenceEquals(c.owner, this) && c.name == methodName); }
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(c => ReferenceEquals(c.owner, this) && c.root == routine); }
		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(c => c == routine); }
		public void StopAllCoroutines() { Engine.StopCoroutines(c => ReferenceEquals(c.owner, this)); }

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) {
			Engine.invokes.Add(new Engine.Invocation { owner = this, name = methodName, at = Time.time + time, rate = repeatRate });
		}
		public void CancelInvoke() { Engine.invokes.RemoveAll(v => ReferenceEquals(v.owner, this)); }
		public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(v => ReferenceEquals(v.owner, this) && v.name == methodName); }
		public bool IsInvoking() { return Engine.invokes.Exists(v => ReferenceEquals(v.owner, this)); }
		public bool IsInvoking(string methodName) { return Engine.invokes.Exists(v => ReferenceEquals(v.owner, this) && v.name == methodName); }

		public static void print(object message) { Debug.Log(message); }
	}

	public class YieldInstruction {}

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal string name;
		internal IEnumerator root;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal int frame;
		internal float until;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction {}
}
