// Stand-in for UnityEngine.Transform (Unity engine): parent and ordered children, Find by path, local and world position,
// rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component, IEnumerable {
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 pos, scale = Vector3.one;
		Quaternion rot = Quaternion.identity;

		protected Transform() {}
		public Vector3 localPosition { get { return pos; } set { pos = value; } }
		public Vector3 localScale { get { return scale; } set { scale = value; } }
		public Quaternion localRotation { get { return rot; } set { rot = value; } }
		public Vector3 position {
			get { return (object)parentT == null ? pos : parentT.TransformPoint(pos); }
			set { pos = (object)parentT == null ? value : parentT.InverseTransformPoint(value); }
		}
		public Quaternion rotation {
			get { return (object)parentT == null ? rot : parentT.rotation * rot; }
			set { rot = (object)parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}
		/// <summary>
		/// Multiplies scales axis by axis and ignores rotation, so under a rotated parent it can
		/// differ from Unity's lossyScale.
		/// </summary>
		public Vector3 lossyScale { get { return (object)parentT == null ? scale : Vector3.Scale(parentT.lossyScale, scale); } }
		public Vector3 TransformPoint(Vector3 p) {
			p = rot * Vector3.Scale(scale, p) + pos;
			return (object)parentT == null ? p : parentT.TransformPoint(p);
		}
		public Vector3 InverseTransformPoint(Vector3 p) {
			if ((object)parentT != null) p = parentT.InverseTransformPoint(p);
			p = Quaternion.Inverse(rot) * (p - pos);
			return new Vector3(p.x / scale.x, p.y / scale.y, p.z / scale.z);
		}

		public Transform parent { get { return parentT; } set { SetParent(value, true); } }
		public Transform root { get { return (object)parentT == null ? this : parentT.root; } }
		public void SetParent(Transform p, bool worldPositionStays) {
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			bool was = go.activeInHierarchy;
			if ((object)parentT != null) parentT.children.Remove(this);
			parentT = p;
			if ((object)p != null) p.children.Add(this);
			if (worldPositionStays) {
				rotation = wr;
				position = wp;
				var ps = (object)p == null ? Vector3.one : p.lossyScale;
				scale = new Vector3(ws.x / ps.x, ws.y / ps.y, ws.z / ps.z);
			}
			Engine.ActiveChanged(go, was);
		}
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public Transform Find(string name) {
			var t = this;
			foreach (var part in name.Split('/')) if ((t = t.children.Find(c => c.name == part)) == null) return null;
			return t;
		}
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}
}
