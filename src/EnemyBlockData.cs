using UnityEngine;

//Enemy地圖上邏輯格子格子
public class EnemyBlockData : MonoBehaviour
{
	/// <summary>
	/// Grid cell coordinates of this enemy block, set from outside.
	/// </summary>
	public int x = 0;						//X軸座標
	public int y = 0;						//y軸座標

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start ()
	{
	
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update ()
	{
	
	}
}
