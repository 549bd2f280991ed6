// Stand-in for the Unity player loop (Unity engine): the scene's objects, lifecycle messages in Unity's order, coroutines,
// end-of-frame Destroy and level loading, all on simulated frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	static class Engine {
		internal static int building;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Tuple<Object, float>> doomed = new List<Tuple<Object, float>>();
		internal static string level;
		internal static AsyncOperation levelOp;
		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

		// A new run: the previous run's scene objects read as destroyed (null), as they would in a fresh player.
		internal static void Reset() {
			foreach (var o in objects) {
				o.destroyed = true;
				o.components.ForEach(c => c.destroyed = true);
			}
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			doomed.Clear();
			level = null;
			levelOp = null;
		}

		// The methods of that name declared by the script's classes (not by the engine's base classes), most derived first.
		internal static MethodInfo[] Methods(Type t, string name) {
			var key = (t, name);
			MethodInfo[] ms;
			if (!methods.TryGetValue(key, out ms)) {
				var list = new List<MethodInfo>();
				for (; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
					list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == name && !m.IsGenericMethodDefinition));
				methods[key] = ms = list.ToArray();
			}
			return ms;
		}
		// The method that takes arg (one parameter) or nothing, preferring the form that matches whether arg is given.
		internal static MethodInfo Method(Type t, string name, object arg) {
			var ms = Methods(t, name);
			foreach (int n in arg == null ? new[] { 0, 1 } : new[] { 1, 0 })
				foreach (var m in ms) {
					var ps = m.GetParameters();
					if (ps.Length == n && (n == 0 || (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg)))) return m;
				}
			return null;
		}
		internal static object Call(object target, MethodInfo m, object arg) {
			try {
				return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
			} catch (Exception e) {
				Debug.LogException(e is TargetInvocationException ? e.InnerException : e);
				return null;
			}
		}
		internal static bool Send(Component c, string name, object arg) {
			var m = Method(c.GetType(), name, arg);
			if (m != null) Call(c, m, arg);
			return m != null;
		}
		static void Message(Behaviour b, string name) {
			var mb = b as MonoBehaviour;
			var m = mb == null ? null : Array.Find(Methods(b.GetType(), name), x => x.GetParameters().Length == 0);
			var e = m == null ? null : Call(b, m, null) as IEnumerator;
			if (e != null) StartCoroutine(mb, e, null);
		}

		internal static void Enter(Component c) {
			var b = c as Behaviour;
			if (b != null) behaviours.Add(b);
			if (c.go.activeInHierarchy) Wake(c);
		}
		static void Wake(Component c) {
			var b = c as Behaviour;
			if (b == null || b.destroyed) return;
			if (!b.awoken) { b.awoken = true; Message(b, "Awake"); }
			if (b.on && !b.enabledCalled && !b.destroyed && b.go.activeInHierarchy) { b.enabledCalled = true; Message(b, "OnEnable"); }
		}
		internal static void ActiveChanged(GameObject go, bool was) {
			if (go.asset || go.destroyed || was == go.activeInHierarchy) return;
			if (was) Deactivate(go);
			else foreach (var o in go.Tree(false).ToArray()) foreach (var c in o.components.ToArray()) if (o.activeInHierarchy) Wake(c);
		}
		static void Deactivate(GameObject go) {
			foreach (var c in go.components.ToArray()) Disable(c as Behaviour);
			StopCoroutines(c => ReferenceEquals(c.owner.go, go));
			foreach (var t in go.transform.children.ToArray()) if (t.go.activeSelf) Deactivate(t.go);
		}
		static void Disable(Behaviour b) {
			if (b != null && b.enabledCalled) { b.enabledCalled = false; Message(b, "OnDisable"); }
		}
		internal static void EnabledChanged(Behaviour b) {
			if ((object)b.go == null || b.go.asset || b.destroyed || !b.awoken || !b.go.activeInHierarchy) return;
			if (b.on) Wake(b); else Disable(b);
		}

		internal static void DestroyNow(Object obj) {
			if (!obj) return;
			// Destroying a Transform here destroys its whole GameObject, while Unity refuses with
			// an error because a Transform can't be destroyed on its own.
			if (obj is Transform) obj = ((Transform)obj).go;
			var go = obj as GameObject;
			var c = obj as Component;
			if (go != null) {
				if (go.activeInHierarchy && !go.asset) Deactivate(go);
				var all = go.Tree(true).ToArray();
				foreach (var o in all) foreach (var b in o.components.OfType<Behaviour>().ToArray()) if (b.awoken) Message(b, "OnDestroy");
				var p = go.transform.parentT;
				if ((object)p != null) p.children.Remove(go.transform);
				go.transform.parentT = null;
				foreach (var o in all) { o.destroyed = true; o.components.ForEach(x => x.destroyed = true); }
			} else if (c != null) {
				var b = c as Behaviour;
				Disable(b);
				if (b != null && b.awoken) Message(b, "OnDestroy");
				c.go.components.Remove(c);
			}
			obj.destroyed = true;
			StopCoroutines(x => x.owner.destroyed);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator e, string name) {
			if (!owner.go.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, name = name, root = e };
			c.stack.Push(e);
			coroutines.Add(c);
			Step(c);
			return c;
		}
		internal static void StopCoroutines(Predicate<Coroutine> which) {
			foreach (var c in coroutines) if (which(c)) c.done = true;
		}
		static void Step(Coroutine c) {
			while (!c.done) {
				var top = c.stack.Peek();
				bool more;
				try {
					more = top.MoveNext();
				} catch (Exception e) {
					Debug.LogException(e);
					c.done = true;
					return;
				}
				if (c.done) return;
				if (!more) {
					c.stack.Pop();
					c.done = c.stack.Count == 0;
				} else if (top.Current is IEnumerator) {
					c.stack.Push((IEnumerator)top.Current);
				} else {
					c.wait = top.Current;
					c.frame = Time.frameCount;
					if (c.wait is WaitForSeconds) c.until = Time.time + ((WaitForSeconds)c.wait).seconds;
					return;
				}
			}
		}
		static void Resume(bool endOfFrame) {
			for (int i = 0; i < coroutines.Count; i++) {
				var c = coroutines[i];
				var w = c.wait;
				// Any other yielded value, null included, resumes on a later frame just after
				// Update, while in Unity a yielded WaitForFixedUpdate resumes after FixedUpdate
				// instead.
				bool ready = w is WaitForEndOfFrame ? endOfFrame : !endOfFrame && Time.frameCount > c.frame && (w is WaitForSeconds ? Time.time >= c.until
					: w is Coroutine ? ((Coroutine)w).done : w is AsyncOperation ? ((AsyncOperation)w).isDone : w is WWW ? ((WWW)w).isDone : true);
				if (!c.done && ready) Step(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		static bool Live(Behaviour b) { return !b.destroyed && b.on && b.awoken && b.go.activeInHierarchy; }
		static void Pass(string message) {
			for (int i = 0, n = behaviours.Count; i < n; i++) {
				var mb = behaviours[i] as MonoBehaviour;
				if (mb != null && mb.started && Live(mb)) Message(mb, message);
			}
		}
		internal static void Frame() {
			Time.Advance();
			behaviours.RemoveAll(b => b.destroyed);
			for (int i = 0; i < behaviours.Count; i++) {
				var mb = behaviours[i] as MonoBehaviour;
				if (mb != null && !mb.started && Live(mb)) { mb.started = true; Message(mb, "Start"); }
			}
			while (Time.fixedDeltaTime > 0 && Time.fixedTime + Time.fixedDeltaTime <= Time.time) {
				Time.fixedTime += Time.fixedDeltaTime;
				Time.inFixed = true;
				Pass("FixedUpdate");
				Time.inFixed = false;
			}
			Pass("Update");
			Resume(false);
			foreach (var a in behaviours.OfType<Animator>().ToArray()) if (Live(a)) a.Tick(Time.deltaTime);
			Pass("LateUpdate");
			Pass("OnGUI");
			GUILayout.pressed = null;
			Resume(true);
			for (int i = 0; i < doomed.Count; i++)
				if (doomed[i].Item2 <= Time.time) {
					var o = doomed[i].Item1;
					doomed.RemoveAt(i--);
					DestroyNow(o);
				}
			if (level != null) LoadLevel();
			objects.RemoveAll(o => o.destroyed);
			WWW.Wait();
		}

		internal static void LoadLevel() {
			string name = level;
			level = null;
			foreach (var go in objects.ToArray()) if (!go.destroyed && (object)go.transform.parentT == null && !go.keep) DestroyNow(go);
			// A level here is the prefab at Resources/Scenes/<name>, while Unity loads levels from
			// the scenes added to the build settings.
			var scene = Resources.Load("Scenes/" + name, typeof(GameObject)) as GameObject;
			if (scene == null) Debug.LogError("Level '" + name + "' couldn't be loaded: no Resources/Scenes/" + name + ".prefab");
			else Clone.Scene(scene);
			if (levelOp != null) levelOp.isDone = true;
			levelOp = null;
		}
	}
}
