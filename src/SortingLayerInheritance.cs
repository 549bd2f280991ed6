using UnityEngine;

/// <summary>
/// Draws every renderer under this object at the sorting order of the UIPanel it is placed in, so that a
/// model shows with that panel's widgets.
/// </summary>
public class SortingLayerInheritance : MonoBehaviour
{
	void Start() {
		UIPanel panel = GetComponentInParent<UIPanel>();
		if (panel == null) return;
		foreach (Renderer r in GetComponentsInChildren<Renderer>(true)) r.sortingOrder = panel.sortingOrder;
	}
}
