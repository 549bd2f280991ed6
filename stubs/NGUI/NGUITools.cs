// Stand-in for NGUI's NGUITools and BetterList<T>: child creation, activation, layers and destruction
// on the engine stand-in's object model.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools {
	// Like NGUI, the copy is reset to zero position, no rotation and unit scale under its parent.
	public static GameObject AddChild(GameObject parent, GameObject prefab) {
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null) {
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	// Activating an object whose children are all inactive activates them too (NGUI's compatibility mode).
	public static void SetActive(GameObject go, bool state) {
		if (go == null) return;
		if (state) Activate(go.transform);
		else go.SetActive(false);
	}

	static void Activate(Transform t) {
		t.gameObject.SetActive(true);
		for (int i = 0; i < t.childCount; ++i)
			if (t.GetChild(i).gameObject.activeSelf) return;
		for (int i = 0; i < t.childCount; ++i)
			Activate(t.GetChild(i));
	}

	public static void SetActiveChildren(GameObject go, bool state) {
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; ++i)
			SetActive(t.GetChild(i).gameObject, state);
	}

	public static void SetLayer(GameObject go, int layer) {
		go.layer = layer;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; ++i)
			SetLayer(t.GetChild(i).gameObject, layer);
	}

	public static GameObject GetRoot(GameObject go) {
		Transform t = go.transform;
		while (t.parent != null) t = t.parent;
		return t.gameObject;
	}

	// The object leaves its parent at once, so grids no longer count it, and is destroyed at the end of the frame.
	public static void Destroy(Object obj) {
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}

	public static void DestroyImmediate(Object obj) {
		if (obj != null) Object.DestroyImmediate(obj);
	}
}

public class BetterList<T> : List<T> {
	public int size { get { return Count; } }
}
