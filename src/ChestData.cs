/*
 * Turns chest table rows into item rewards. GetReward either follows a chain of lucky bags, each
 * drawing one weighted entry through RandomChest, or opens a gift box by expanding each entry once
 * through GetRecursiveBox. Entries whose ID is 0 are skipped when weights are totaled and when
 * contents are listed.
 */
using UnityEngine;

public class ChestWeight
{
	public int ID;
	public int Weight;
	public int Num;
};

public class ChestData
{
	public int ID;
	public ChestType Type;
	public byte Open;
	public int LockLevel;
	public ChestWeight[] SubData;

	public ItemGroup[] GetReward()
	{
		//除非開錯 否則不會 勇者寶箱->勇者裝備又開出勇者寶箱
		if (Type == ChestType.LuckyBag)
		{
			ItemGroup[] chReward = GetLuckyBag();

			// If the drawn item is itself an openable lucky bag, the loop draws from it in turn;
			// GetLuckyBag returns exactly one element, so only index 0 is checked.
			ChestData chTemp = DataStore.GetChestData(chReward[0].ID);

			byte byCountRecu = 1;
			while (chTemp != null && chTemp.Open == 1 && chTemp.Type == ChestType.LuckyBag) //遞迴 最多10回  防呆10回跳掉
			{
				chReward = chTemp.GetLuckyBag();

				chTemp = DataStore.GetChestData(chReward[0].ID);

				byCountRecu++;

				// The counter starts at 1, so the tenth chained draw pushes it to 11, and that
				// draw is returned with its ID set to -1.
				if (byCountRecu > 10)
				{
					Debug.LogError("Chest lucky bag too much times! Original item ID=" + this.ID);
					chReward[0].ID = -1;
					break;
				}
			}
			return chReward;
		}
        else
        {
            return GetGiftBox();
        }
	}

	public ItemGroup[] GetLuckyBag()
	{
		BetterList<ItemGroup> list = new BetterList<ItemGroup>();
		int index = RandomChest();
		ItemGroup ItemGroup = new ItemGroup();
		ItemGroup.ID = this.SubData[index].ID;
		ItemGroup.Num = this.SubData[index].Num;
		list.Add(ItemGroup);

		return list.ToArray();
	}

	public ItemGroup[] GetGiftBox()
	{
		BetterList<ItemGroup> list = new BetterList<ItemGroup>();
		for(int i = 0; i < SubData.Length; ++i)
		{
			if(SubData[i].ID == 0)	continue;
			BetterList<ItemGroup> recursive = GetRecursiveBox(SubData[i].ID,SubData[i].Num);
			for(int j = 0; j < recursive.size; ++j)
			{
				list.Add(recursive[j]);
			}
		}
		return list.ToArray();
	}

	/// <summary>
	/// Expands one level only. An openable gift box yields all its nonzero entries with their own
	/// counts and ignores num, and an openable lucky bag yields one weighted pick. A box with no
	/// chest row, or of another type, yields nothing. Unopenable boxes and non-box items come back
	/// as themselves with num.
	/// </summary>
	private BetterList<ItemGroup> GetRecursiveBox(int id,int num)
	{
		BetterList<ItemGroup> list = new BetterList<ItemGroup>();
		ItemData iData = DataStore.GetItemData(id);
		ItemGroup ItemGroup;
		if(iData.Category == ItemData.CATEGORY_BOX)
		{
			ChestData data = DataStore.GetChestData(id);
			if( data == null)
			{
				return list;
			}
			if( data.Open == 1)
			{
				if(data.Type == ChestType.GiftBox)
				{
					for(int i = 0; i < data.SubData.Length; ++i)
					{
						if(data.SubData[i].ID == 0)	continue;
					    ItemGroup = new ItemGroup();
						ItemGroup.ID = data.SubData[i].ID;
						ItemGroup.Num = data.SubData[i].Num;
						list.Add(ItemGroup);
					}
				}
				else if(data.Type == ChestType.LuckyBag)
				{
					int index = data.RandomChest();
				    ItemGroup = new ItemGroup();
					ItemGroup.ID = data.SubData[index].ID;
					ItemGroup.Num = data.SubData[index].Num;
					list.Add(ItemGroup);
				}
				return list;
			}
		}
		ItemGroup = new ItemGroup();
		ItemGroup.ID = id;	
		ItemGroup.Num = num;
		list.Add(ItemGroup);
		return list;
	}

	/// <summary>
	/// Weights 3, an ID-0 entry and 5 give a total of 8. A roll of 4 passes index 0 (4 &gt; 3,
	/// leaving 1) and lands on index 2. The returned index counts skipped entries, and 0 is
	/// returned when nothing matches.
	/// </summary>
	public int RandomChest()
	{
		int total = 0;
		for(int i = 0; i < SubData.Length; ++i)
		{
			if(SubData[i].ID == 0)	continue;
			total += SubData[i].Weight;
		}
		int rand = UnityEngine.Random.Range(1, total + 1);
		for(int i = 0; i < SubData.Length; ++i)
		{
			if(SubData[i].ID == 0)	continue;
			if(rand <= SubData[i].Weight) return i;
			rand -= SubData[i].Weight;
		}
		return 0;
	}
}
