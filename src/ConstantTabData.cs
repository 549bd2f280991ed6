/*
 * Holds one row of the constant table, looked up by its byte index.
 */
using UnityEngine;

public class ConstantTabData
{
	public byte Idx;				//每一筆資料的流水號
	public int Value;				//常數
}
