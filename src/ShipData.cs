/*
 * Plain records for ship table rows, level tables and unlock rules, plus ShipInfo, a player's ship
 * whose table row DataStore fetches by Index and caches on first use. Experience gains raise Level
 * through the ship's level table, and each Level change clears the cached intelligence so ShipINT
 * recomputes it on the next read.
 */
using UnityEngine;

public class ShipPositionAddAttribute
{
    public eShipAddAttributeType addType;
    public int addValueBase;
}

public class ShipUnlockCondition
{
	public eUnlockConditionType 	ConditionID;
	public int						ConditionVal;
}

public class ShipData
{
	public int ID;				// 資料 Id
	public string Name;			// 名字
	public string ShipInstanceName; // 船 instance prefab 的名稱 
	
	public string ShipTextureName;	// 船的貼圖
	public int ExpId;			// 船的經驗表Id
	public int[] SkillIDs;		// 船的技能Id(初始) int[5]
	public int AdditionValue;   // 拉動補滿時的追加點數
	public ShipPositionAddAttribute[] posAddAttributes;		// 陣型對此船產生的追加屬性
	public ShipUnlockCondition[] unlockConditions;
	public int Int;				// 智力
	public int IntGrow;			// 智力成長(1~10)
	public int Burst;			// 招式
	public string IconSet;
}

public class ShipExpData
{
	public int GroupId;			//組別Id
	public int[] Exp;			
}

public class ShipInfo
{
	private int m_Lv = 1;				// 等級
	private int m_shipInt = -1;			// 船的智力

	public int Index;					// 在ShipNoMapping的Index
	
	public int Level {
		get { return m_Lv; }
		set { 
			m_Lv = value;
			m_shipInt = -1;
		}
	}

	public int Exp;					// 船的經驗值

	public void AddExp(int exp)
	{
		// 如果等級已為滿級
		if (Level == 10)
			return;
		
		ShipExpData data = DataStore.GetShipExpData(shipData.ExpId);

		int lv = Level;
		int updateLv = 0;	

		Exp += exp;
		
		// Level becomes one more than the index of the first threshold above the total: with
		// thresholds {100, 300, 600} and Exp 250, i is 1 and Level becomes 2; past every threshold
		// updateLv stays 0 and Level is kept.
		for (int i = 0; i < data.Exp.Length; i++) {
			if (Exp < data.Exp[i]) {
				updateLv = i + 1;
				break;
			}
		}
		if ( updateLv > 10 )
			updateLv = 10;

		if (updateLv != 0 && updateLv != lv) {
			Level = updateLv;
		}
	}


	public ShipData shipData {
		get {
			if (cacheShipData == null) {
				cacheShipData = DataStore.GetShipData(Index);
			}
			return cacheShipData;
		}
	}
	
	public int ShipINT {
		get {
			if (m_shipInt < 0) {
				RecalculateShipINT();
			}
			return m_shipInt;
		}
	}
	
	private void RecalculateShipINT() {
		// With Int 20, IntGrow 3 and Level 4, this gives 20 + 3 × 3 = 29.
		m_shipInt = shipData.Int + shipData.IntGrow * (Level - 1);
	}

	private ShipData cacheShipData;
}
