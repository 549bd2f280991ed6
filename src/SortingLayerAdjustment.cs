using UnityEngine;

/// <summary>
/// Draws every renderer under this object (particles too) at one sorting order.
/// </summary>
public class SortingLayerAdjustment : MonoBehaviour
{
	public void setOrder(int order) {
		foreach (Renderer r in GetComponentsInChildren<Renderer>(true)) r.sortingOrder = order;
	}
}
