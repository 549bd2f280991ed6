/*
 * Plain record of six integer values: SP, PVP, EP, Exchange, Stage and Reborn.
 */
using UnityEngine;

public class RecoverData
{
	public int SP;
	public int PVP;
	public int EP;
	public int Exchange;
	public int Stage;
	public int Reborn;
}
