/*
 * Plain record of a game server's numeric id and display name.
 */
using UnityEngine;

public class GameServerInfo
{
	public int id;
	public string name;
}
