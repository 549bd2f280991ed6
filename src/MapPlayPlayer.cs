using UnityEngine;

/// <summary>
/// A role walking on the exploration map: the main player or a follower.
/// </summary>
public class MapPlayPlayer : MonoBehaviour
{
	public void Flip()
	{
		Vector3 scale = transform.localScale;
		scale.x = -scale.x;
		transform.localScale = scale;
	}

	public void MoveTo(float x, float y)
	{
		transform.localPosition = new Vector3(x, y, transform.localPosition.z);
	}

	public void OnTriggerEvent(Marsh marsh)
	{
	}
}
