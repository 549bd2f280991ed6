/*
 * Holds a spawn point whose row and column are stored as position.x and position.y, plus an index.
 */
using UnityEngine;

public class EnemySpawn {
	public Vector2 position;
	public int index;

	public EnemySpawn() : this(0,0) {}
	
	public EnemySpawn(int row, int col)
	{
		position = new Vector2(row, col);
	}
}
