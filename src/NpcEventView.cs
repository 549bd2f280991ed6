using UnityEngine;

/// <summary>
/// The map's event layer: the treasures placed on the map are its children.
/// </summary>
public class NpcEventView : MonoBehaviour
{
	public Treasure GetTreasure(int row, int col)
	{
		foreach (Treasure treasure in GetComponentsInChildren<Treasure>(true))
		{
			if (treasure.Row == row && treasure.Col == col)
				return treasure;
		}
		return null;
	}
}
