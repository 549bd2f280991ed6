// Stand-in for UnityEngine.Component and Behaviour (Unity engine): a part of a GameObject with the GameObject's look-ups;
// a Behaviour's enabled switch raises OnEnable/OnDisable.
using System;
using System.Text.Json;

namespace UnityEngine {
	public class Component : Object {
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		// A key of its own in this component's layout entry (beside type, enabled and fields); false when it takes none.
		internal virtual bool ReadLayoutKey(string key, JsonElement value, Layout layout) { return false; }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }

		public Renderer renderer { get { return go.renderer; } }
		public Collider collider { get { return go.collider; } }
		public Camera camera { get { return go.camera; } }
		public ParticleSystem particleSystem { get { return go.particleSystem; } }
	}

	public class Behaviour : Component {
		internal bool on = true, awoken, enabledCalled;
		public bool enabled {
			get { return on; }
			set { if (on != value) { on = value; Engine.EnabledChanged(this); } }
		}
	}
}
