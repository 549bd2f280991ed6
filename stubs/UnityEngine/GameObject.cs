// Stand-in for UnityEngine.GameObject (Unity engine): a named node with a Transform and components, active state, layer, tag,
// Find by name or path among the active scene objects, component look-ups and SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool asset, keep;
		internal bool active = true;
		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") {}
		public GameObject(string name) {
			this.name = name;
			asset = Engine.building > 0;
			if (!asset) Engine.objects.Add(this);
			Add(typeof(Transform));
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { var p = transform.parentT; return active && ((object)p == null || p.go.activeInHierarchy); } }
		public void SetActive(bool value) {
			if (value == active) return;
			bool was = activeInHierarchy;
			active = value;
			Engine.ActiveChanged(this, was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) {
			// Only the first type of each RequireComponent is added in this stub, unlike Unity,
			// which also adds the second and third types the attribute names.
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (!GetComponent(r.m_Type0)) AddComponent(r.m_Type0);
			var c = Add(type);
			if (!asset) Engine.Enter(c);
			return c;
		}
		internal Component Add(Type type) {
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public Component GetComponentInChildren(Type type) { return Tree(false).SelectMany(o => o.components).FirstOrDefault(type.IsInstanceOfType); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Tree(includeInactive).SelectMany(o => o.components).OfType<T>().ToArray(); }
		public T GetComponentInParent<T>() {
			for (var t = transform; (object)t != null; t = t.parentT) {
				var c = t.go.activeInHierarchy ? t.go.GetComponent(typeof(T)) : null;
				if (c) return (T)(object)c;
			}
			return default(T);
		}
		// This object and its descendants, depth first; inactive ones (and what is under them) only when asked.
		internal IEnumerable<GameObject> Tree(bool includeInactive) {
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (var t in transform.children.ToArray())
				foreach (var o in t.go.Tree(includeInactive)) yield return o;
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			bool received = false;
			if (activeInHierarchy)
				foreach (var c in components.ToArray()) received |= Engine.Send(c, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name) {
			bool rooted = name.StartsWith("/");
			var parts = name.Trim('/').Split('/');
			foreach (var go in Engine.objects) {
				if (go.destroyed || !go.activeInHierarchy) continue;
				var t = go.transform;
				int i = parts.Length - 1;
				for (; i >= 0 && (object)t != null && t.name == parts[i]; i--) t = t.parentT;
				if (i < 0 && (!rooted || (object)t == null)) return go;
			}
			return null;
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
