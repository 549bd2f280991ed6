/*
 * Describes one owned piece of equipment and derives its effect value from its table row, level
 * and rank. Setting Level or RankValue recomputes the value through
 * CardDataController.GetEquipEffectValue. The item and equipment rows are loaded from DataStore on
 * first use and then cached.
 */
using UnityEngine;

public class EquipmentInfo
{
    public int ID                 = -1;        // Refrence Equipment Table Key
    public int Serial;                         // Equipment unique ID 
    public int CardIdx            = -1;        // the index of the PlayCard Mount on ... when equipped
    private ushort mLevel         = 1;      // Equipment Item Curretn Level    
    private byte mRankValue       = 0;          // current random quality level of the Equipment
    /// <summary>
    /// byte.MaxValue marks the limit as not yet loaded.
    /// </summary>
    private byte mRankValueMax    = byte.MaxValue;  
    private int mEffectValue      = -1;		//裝備實際提供的數值 -1代表全新 跟著debuff Buff改變
	private ItemData cachedData;
	private EquipmentData equipData;

    public ushort Level
    {
        get { return mLevel; }
        set
        {
            mLevel = value;
            mEffectValue = GetEffectValue();
        }
    }
    
    public byte RankValue
    {
        get { return mRankValue; }
        set { mRankValue = value;
        mEffectValue = GetEffectValue();
        }
    }

    public byte RankValueLimit()
    {
        if (mRankValueMax == byte.MaxValue)
        {
            // Reads the constant at index 16 plus BaseRank, so BaseRank 3 reads constant 19. The
            // result is cached for the life of the object.
            mRankValueMax = (byte)DataStore.GetConstantTabData((byte)(16 + this.EquipmentData.BaseRank));
        }

        return mRankValueMax;
    }

    public int EffectValue
    {
        get
        {
            if (this.mEffectValue == -1)
            {
                mEffectValue = GetEffectValue();
            }

            return mEffectValue;
        }
    }

	public ItemData itemData
	{
		get 
		{
			// The row is cached using the ID at first read, so later changes to ID are not
			// reflected.
			if (cachedData == null)
			{
				cachedData = DataStore.GetItemData(ID);
			}
			return cachedData;
		}
	}

	public EquipmentData EquipmentData
	{
		get 
		{ 
			if (this.equipData == null)
			{
				equipData = DataStore.GetEquipmentData(ID);
			}
			return equipData; 
		}
	}

    public EquipmentInfo clone()
    {
        // Shallow copy: the cached ItemData and EquipmentData references are shared with the
        // original.
        EquipmentInfo clone = this.MemberwiseClone() as EquipmentInfo;
        return clone;
    }

    private int GetEffectValue()
    {
        return GetEffectValue(Level, this.RankValue);
    }

	public int GetEffectValue(int level,byte rankvalue)
	{
		return CardDataController.GetEquipEffectValue(EquipmentData, level, rankvalue);
	}
}
