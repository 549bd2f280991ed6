// Stand-in for UnityEngine.Resources (Unity engine): layouts (<path>.prefab) become GameObject assets, text files become
// TextAssets, and art that has no file becomes a blank placeholder of the requested type named after the path.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public static class Resources {
		static string root;
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] textExtensions = { ".txt", ".json" };

		internal static void Reset(string resourcesRoot) {
			root = resourcesRoot;
			cache.Clear();
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance) {
			var type = systemTypeInstance;
			Object o;
			var file = Path.Combine(root, path + ".prefab");
			if (File.Exists(file)) {
				if (!cache.TryGetValue(path, out o)) o = Layout.Load(path, file, go => cache[path] = go);
				var go2 = (GameObject)o;
				return type.IsInstanceOfType(go2) ? go2 : typeof(Component).IsAssignableFrom(type) || type.IsInterface ? go2.GetComponent(type) : null;
			}
			foreach (var ext in textExtensions) {
				file = Path.Combine(root, path + ext);
				if (!File.Exists(file)) continue;
				if (!cache.TryGetValue(path, out o)) cache[path] = o = new TextAsset(File.ReadAllText(file), File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
				return type.IsInstanceOfType(o) ? o : null;
			}
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type.IsInterface || type.IsAbstract) return null;
			var key = path + "|" + type.FullName;
			if (!cache.TryGetValue(key, out o)) {
				cache[key] = o = (Object)Activator.CreateInstance(type, true);
				o.name = Path.GetFileName(path);
			}
			return o;
		}
		/// <summary>
		/// Unloads nothing and returns an operation that is already done, unlike Unity, which
		/// unloads unreferenced assets asynchronously.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}
}
