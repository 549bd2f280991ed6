using UnityEngine;


[System.Serializable]
public class MapExitData : MonoBehaviour {
	public int x;
	public int y;
	public bool up;
	public bool down;
	public bool left;
	public bool right;

	/// <summary>
	/// Bit mask of exits: up 1, right 2, down 4, left 8. Example: up and left gives 9.
	/// </summary>
	public int GetExit()
	{
		int result = 0;
		if(up)
		{
			result = 1;
		}
		if(down)
		{
			result |= 4;
		}
		if(left)
		{
			result |= 8;
		}
		if(right)
		{
			result |= 2;
		}
		return result;
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
