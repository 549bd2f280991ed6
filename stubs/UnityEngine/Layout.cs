// Stand-in for Unity's prefab and scene serialisation (Unity engine): builds a GameObject asset from a JSON layout
// {name, active, components: [{type, enabled, fields}], children}, setting each field by its type (see DESIGN.md).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine {
	sealed class Layout {
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		readonly string path;
		GameObject root;

		Layout(string path) { this.path = path; }

		internal static GameObject Load(string path, string file, Action<GameObject> built) {
			var l = new Layout(path);
			var pending = new List<Tuple<Component, JsonElement>>();
			using (var doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip })) {
				Engine.building++;
				try {
					l.root = l.Node(doc.RootElement, null, pending);
				} finally {
					Engine.building--;
				}
				built(l.root);
				foreach (var p in pending) l.Fill(p.Item1, p.Item2);
			}
			return l.root;
		}

		internal Exception Error(string message) { return new InvalidDataException("Layout '" + path + "': " + message); }

		GameObject Node(JsonElement e, Transform parent, List<Tuple<Component, JsonElement>> pending) {
			JsonElement v;
			var go = new GameObject(e.TryGetProperty("name", out v) ? v.GetString() : "GameObject");
			if (e.TryGetProperty("active", out v)) go.active = v.GetBoolean();
			if ((object)parent != null) {
				go.transform.parentT = parent;
				parent.children.Add(go.transform);
			}
			foreach (var p in e.EnumerateObject())
				if (p.Name != "name" && p.Name != "active" && p.Name != "components" && p.Name != "children") throw Error("unknown key '" + p.Name + "' on " + go.name);
			if (e.TryGetProperty("components", out v))
				foreach (var c in v.EnumerateArray()) {
					var type = FindType(c.GetProperty("type").GetString());
					pending.Add(Tuple.Create(type == typeof(Transform) ? go.transform : go.Add(type), c));
				}
			if (e.TryGetProperty("children", out v))
				foreach (var c in v.EnumerateArray()) Node(c, go.transform, pending);
			return go;
		}

		// Component types by simple name (the game's in the global namespace, the stand-ins' there or in UnityEngine).
		Type FindType(string name) {
			Type t;
			if (!types.TryGetValue(name, out t)) Index();
			if (!types.TryGetValue(name, out t)) throw Error("unknown component type '" + name + "'");
			return t;
		}
		static void Index() {
			foreach (var a in AppDomain.CurrentDomain.GetAssemblies()) {
				Type[] all;
				try {
					all = a.GetTypes();
				} catch (ReflectionTypeLoadException e) {
					all = e.Types.Where(x => x != null).ToArray();
				}
				foreach (var x in all)
					if ((x.Namespace == null || x.Namespace == "UnityEngine") && typeof(Component).IsAssignableFrom(x) && !x.IsAbstract) types[x.Name] = x;
			}
		}

		void Fill(Component c, JsonElement e) {
			foreach (var p in e.EnumerateObject()) {
				if (p.Name == "type") continue;
				if (p.Name == "enabled") Set(c, "enabled", p.Value);
				else if (p.Name == "fields") foreach (var f in p.Value.EnumerateObject()) Set(c, f.Name, f.Value);
				else if (!c.ReadLayoutKey(p.Name, p.Value, this)) throw Error(c.GetType().Name + " on " + c.name + " takes no key '" + p.Name + "'");
			}
		}
		// Sets a serialised field (or a property of the engine's or a library stand-in's own) from a layout value.
		internal void Set(object target, string key, JsonElement v) {
			var t = target.GetType();
			var f = Clone.Fields(t).FirstOrDefault(x => x.Name == key);
			if (f != null) {
				f.SetValue(target, Read(v, f.FieldType));
				return;
			}
			var p = t.GetProperty(key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			// A key that names no field throws here, while Unity's serialiser skips stored data
			// for a field the class no longer has, without an error.
			if (p == null || !p.CanWrite || p.DeclaringType.Assembly != typeof(Layout).Assembly) throw Error(t.Name + " has no serialised field '" + key + "'");
			p.SetValue(target, Read(v, p.PropertyType));
		}
		internal object Read(JsonElement v, Type t) {
			// A JSON null gives null for every type here, even a plain serialisable class, which
			// Unity's serialiser fills with a new instance instead of leaving null.
			if (v.ValueKind == JsonValueKind.Null) return null;
			if (t.IsArray) {
				var items = v.EnumerateArray().ToArray();
				var a = Array.CreateInstance(t.GetElementType(), items.Length);
				for (int i = 0; i < items.Length; i++) a.SetValue(Read(items[i], t.GetElementType()), i);
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				var l = (IList)Activator.CreateInstance(t);
				foreach (var x in v.EnumerateArray()) l.Add(Read(x, t.GetGenericArguments()[0]));
				return l;
			}
			if (t == typeof(string)) return v.GetString();
			if (t == typeof(bool)) return v.GetBoolean();
			if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt64());
			if (t.IsPrimitive) return Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
			if (typeof(Object).IsAssignableFrom(t) || t.IsInterface) return Ref(v.GetString(), t);
			if (t.IsValueType && t.Namespace == "UnityEngine") {
				// Vectors, colours and rects from number arrays, in field order; a colour without alpha is opaque.
				var o = t == typeof(Color) ? (object)Color.white : t == typeof(Color32) ? (object)new Color32(255, 255, 255, 255) : Activator.CreateInstance(t);
				var fs = t.GetFields(BindingFlags.Instance | BindingFlags.Public);
				int i = 0;
				foreach (var n in v.EnumerateArray()) fs[i].SetValue(o, Convert.ChangeType(n.GetDouble(), fs[i++].FieldType, CultureInfo.InvariantCulture));
				return o;
			}
			if (v.ValueKind == JsonValueKind.Object) {
				var o = Activator.CreateInstance(t, true);
				foreach (var p in v.EnumerateObject()) Set(o, p.Name, p.Value);
				return o;
			}
			throw Error("can't read " + v + " as " + t.Name);
		}
		// "Path/In/Layout" ("" or "." is the root): that object, or its first component of the type; "@path": a resource.
		object Ref(string s, Type t) {
			if (s.StartsWith("@")) {
				var r = Resources.Load(s.Substring(1), t);
				if (r == null) throw Error("no " + t.Name + " resource '" + s.Substring(1) + "'");
				return r;
			}
			var go = s == "" || s == "." ? root : root.transform.Find(s)?.go;
			if (go == null) throw Error("no object at '" + s + "'");
			if (t.IsAssignableFrom(typeof(GameObject))) return go;
			var c = go.GetComponent(t);
			if (c == null) throw Error("no " + t.Name + " on '" + s + "'");
			return c;
		}
	}
}
