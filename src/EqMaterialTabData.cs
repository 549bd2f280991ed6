/*
 * Plain record pairing a byte type with an array of indexes.
 */
using System;

public class EqMaterialTabData
{
	public byte Type;
	public int[] idx;
}
