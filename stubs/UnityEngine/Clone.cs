// Stand-in for Unity's object copying (Unity engine): Instantiate's deep copy of a GameObject tree and its serialised fields,
// with references inside the copied tree remapped to the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	static class Clone {
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		internal static Object Instantiate(Object original) {
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			var go = original as GameObject ?? (original as Component)?.go;
			if (go == null) {
				var o = original.Copy();
				o.name = original.name + "(Clone)";
				return o;
			}
			var map = Copy(go);
			var root = (GameObject)map[go];
			root.name = go.name + "(Clone)";
			Enter(map.Values.OfType<GameObject>(), new[] { root });
			return map[original];
		}
		// A scene layout: the children of its root node become the scene's root objects.
		internal static void Scene(GameObject scene) {
			var map = Copy(scene);
			var top = (GameObject)map[scene];
			var roots = top.transform.children.Select(t => t.go).ToArray();
			foreach (var g in roots) g.transform.parentT = null;
			Enter(map.Values.OfType<GameObject>().Where(g => g != top), roots);
		}
		static void Enter(IEnumerable<GameObject> objects, GameObject[] roots) {
			foreach (var g in objects.ToArray()) {
				g.asset = false;
				Engine.objects.Add(g);
				Engine.behaviours.AddRange(g.components.OfType<Behaviour>());
			}
			foreach (var r in roots) Engine.ActiveChanged(r, false);
		}

		static Dictionary<Object, Object> Copy(GameObject original) {
			var map = new Dictionary<Object, Object>();
			Engine.building++;
			try {
				Build(original, null, map);
			} finally {
				Engine.building--;
			}
			foreach (var p in map.ToArray()) if (p.Key is Component && !(p.Key is Transform)) CopyFields(p.Key, p.Value, map, 0);
			return map;
		}
		static void Build(GameObject o, Transform parent, Dictionary<Object, Object> map) {
			var g = new GameObject(o.name) { layer = o.layer, tag = o.tag, active = o.active };
			Transform s = o.transform, t = g.transform;
			t.localPosition = s.localPosition;
			t.localRotation = s.localRotation;
			t.localScale = s.localScale;
			t.parentT = parent;
			if ((object)parent != null) parent.children.Add(t);
			map[o] = g;
			map[s] = t;
			foreach (var c in o.components.Skip(1)) {
				var n = g.Add(c.GetType());
				if (c is Behaviour) ((Behaviour)n).on = ((Behaviour)c).on;
				map[c] = n;
			}
			foreach (var child in s.children) Build(child.go, t, map);
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth) {
			foreach (var f in Fields(src.GetType())) f.SetValue(dst, Value(f.GetValue(src), map, depth));
		}
		static object Value(object v, Dictionary<Object, Object> map, int depth) {
			// Unity's serialiser keeps no null in a field of a [Serializable] class type, so its
			// clone gets a new empty instance there; this stub keeps the null.
			if (v == null || v is string) return v;
			// Unity copies such a value as the field's declared type, dropping a subclass's own
			// fields; this stub copies it as its actual type.
			var t = v.GetType();
			Object n;
			if (v is Object) return map.TryGetValue((Object)v, out n) ? n : v;
			var a = v as Array;
			if (a != null) {
				var r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(Value(a.GetValue(i), map, depth), i);
				return r;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				var r = (IList)Activator.CreateInstance(t);
				foreach (var x in (IList)v) r.Add(Value(x, map, depth));
				return r;
			}
			if (!Plain(t)) return v;
			if (depth > 7) return null;
			var copy = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(v, copy, map, depth + 1);
			return copy;
		}
		// A [Serializable] class or struct of the game's or a library's own (not the framework's, not a delegate).
		static bool Plain(Type t) {
			return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsPrimitive && !t.IsEnum && !typeof(Delegate).IsAssignableFrom(t)
				&& (t.Namespace == null || !t.Namespace.StartsWith("System") && t.Namespace != "UnityEngine");
		}
		internal static bool Serialisable(Type t) {
			if (t.IsArray) return t.GetArrayRank() == 1 && Serialisable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialisable(t.GetGenericArguments()[0]);
			// Unity serialises no field of interface type without SerializeReference, so its clone
			// keeps the field's initial value; this stub copies it.
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsInterface || typeof(Object).IsAssignableFrom(t)
				|| t.IsValueType && t.Namespace == "UnityEngine" || Plain(t) && !t.IsGenericType;
		}
		// The fields Unity serialises: on the engine's own types all of them; on scripts and plain classes the public or
		// [SerializeField] ones of a serialisable type that are not static, readonly or [NonSerialized].
		internal static FieldInfo[] Fields(Type type) {
			FieldInfo[] fs;
			if (fieldCache.TryGetValue(type, out fs)) return fs;
			var list = new List<FieldInfo>();
			for (var t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
				list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(f => !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && (t.Namespace == "UnityEngine"
						|| (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Serialisable(f.FieldType))));
			return fieldCache[type] = list.ToArray();
		}
	}
}
