// Stand-in for Unity's asset types (Unity engine): blank art (textures, sprites, audio clips) that only has a name, meshes that keep their geometry,
// materials that keep their shader values, and text assets read from files.
using System.Collections.Generic;

namespace UnityEngine {
	public class Texture : Object {
		public int width, height;
	}
	public class Texture2D : Texture {}
	public class Sprite : Object {}
	public class AudioClip : Object {}

	public class Mesh : Object {
		readonly List<int[]> triangles = new List<int[]>();
		public Vector3[] vertices;
		public Vector2[] uv;
		public Color[] colors;
		public int subMeshCount { get { return triangles.Count; } set { while (triangles.Count < value) triangles.Add(new int[0]); triangles.RemoveRange(value, triangles.Count - value); } }
		public void SetTriangles(int[] triangles, int submesh) { this.triangles[submesh] = triangles; }
		public void Clear() { vertices = null; uv = null; colors = null; triangles.Clear(); }
		public void RecalculateBounds() {}
		public void RecalculateNormals() {}
	}

	public class Material : Object {
		readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public Texture mainTexture;
		public void SetFloat(string name, float value) { values[name] = value; }
		public Vector2 GetTextureOffset(string name) { object v; return values.TryGetValue(name + "_ST", out v) ? (Vector2)v : Vector2.zero; }
		public void SetTextureOffset(string name, Vector2 offset) { values[name + "_ST"] = offset; }
	}

	public class TextAsset : Object {
		internal TextAsset(string text, byte[] bytes) { this.text = text; this.bytes = bytes; }
		public string text { get; private set; }
		public byte[] bytes { get; private set; }
	}
}
