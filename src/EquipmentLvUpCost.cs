/*
 * Plain records of the materials needed per equipment level and the refine costs per rank; both
 * constructors start their key at zero.
 */
using UnityEngine;

public class EquipmentLvUpCost
{
    public ushort Level;         //等級 0~ 99
    public int[] LvUpCost;       //強化所需的素材

    public EquipmentLvUpCost()
    {
        Level = 0;
    }
}

public class RefineCost
{
    public byte Rank;
    public int[] Cost;
    public RefineCost()
    {
        Rank = 0;
    }
}
