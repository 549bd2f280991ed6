// Stand-in for UnityEngine.Object (Unity engine): names, "fake null" for destroyed objects, Destroy, Instantiate,
// DontDestroyOnLoad and FindObjectOfType.
using System;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		string objName = "";

		public virtual string name { get { return objName; } set { objName = value; } }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		static bool Alive(Object o) { return (object)o != null && !o.destroyed; }
		public static bool operator ==(Object a, Object b) { return Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true; }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return Alive(o); }

		public static void Destroy(Object obj) { Destroy(obj, 0); }
		public static void Destroy(Object obj, float t) { if (obj) Engine.doomed.Add(Tuple.Create(obj, Time.time + t)); }
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target) {
			var go = target as GameObject ?? (target as Component)?.gameObject;
			// Marks the root of the hierarchy, unlike Unity, which only accepts a root object and
			// warns on any other.
			if (go) go.transform.root.gameObject.keep = true;
		}

		public static Object Instantiate(Object original) { return Clone.Instantiate(original); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		internal Object Copy() { return (Object)MemberwiseClone(); }

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) {
			foreach (var go in Engine.objects) {
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) return go;
				var c = go.GetComponent(type);
				if (c) return c;
			}
			return null;
		}
	}
}
