using UnityEngine;

/// <summary>
/// Marks the object that starts an NPC's event chain when the player touches it.
/// </summary>
public class NpcEventTrigger : MonoBehaviour
{
	public int ID;
}
