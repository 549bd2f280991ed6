/*
 * Turns a list of item groups into display rows for a reward hint view and hands them over in one
 * call. Each group's ID is first looked up as an item. Items branch by category into fragment,
 * equipment or prop rows, while IDs with no item entry are read as card IDs. A prop whose info
 * entry has function value 13 is shown as the card named by its first value. Rows keep the input
 * order, and the view receives the whole list through CreateChild.
 */
using System.Collections.Generic;

public class RewardHintPresenter 
{
    /// <summary>
    /// Set once in the constructor. It receives every list built by SetListData.
    /// </summary>
    private IRewardHint view;

    public RewardHintPresenter(IRewardHint view)
    {
        this.view = view;
    }

    public void SetListData(List<ItemGroup> list)
    {
        List<RewardHintData> datalist = new List<RewardHintData>();
        for (int i = 0; i < list.Count; i++)
        {
            RewardHintData data;
            data = new RewardHintData();
            // IsNull marks an ID that is missing from the item table. That case falls through to
            // the card lookup below.
            ItemData itemData = DataStore.GetItemData(list[i].ID);
            if (!itemData.IsNull)
            {
                if (itemData.Category == ItemData.CATEGORY_FRAGMENT)
                {
                    data = GetFragmentReward(itemData);
                    // Only fragment and plain prop rows show a count, and a count of 0 or less
                    // shows an empty string. For example, Num 3 gives "3" and Num 0 gives "".
                    // Equipment and card rows leave Num empty.
                    data.Num = list[i].Num > 0 ? list[i].Num.ToString() : string.Empty;
                }
                else if (itemData.Category == 1)
                {
                    data = GetEquipmentReward(itemData);
                }
                else
                {
                    data = GetPropReward(itemData, list[i].Num);
                }
            }
            else
            {
                data = GetCardReward(list[i].ID);
            }
            datalist.Add(data);  
        }
        view.CreateChild(datalist);
    }

    private RewardHintData GetFragmentReward(ItemData itemData)
    {
        RewardHintData data = new RewardHintData();
        ResourceMgr.IconKind IconKind;
        string Icon;
        eFrameSpKind FrameKind;
        byte FrameCategory;
        string ItemName;
        // CardDataController decides the icon, icon kind, frame category and name for the
        // fragment. The frame kind output is not copied into the row.
        CardDataController.SetItemTextureWithFrame(itemData, out IconKind, out Icon, out FrameKind, out FrameCategory, out ItemName);
        data.Name = ItemName;
        data.Icon = Icon;
        data.IconKind = IconKind;
        data.FrameCategory = FrameCategory;
        return data;
    }

    private RewardHintData GetEquipmentReward(ItemData itemData)
    {
        RewardHintData data = new RewardHintData();
        // Equipment without an equipment-table entry is shown as a prop with count 0. Its Num is
        // then empty and its frame comes from Rare instead of BaseRank.
        EquipmentData equimentData = DataStore.GetEquipmentData(itemData.ID);
        if (equimentData != null)
        {
            data.FrameCategory = equimentData.BaseRank;
            data.Name = CardDataController.GetNameColor((byte)equimentData.BaseRank, itemData.Name);
        }
        else
        {
            data = GetPropReward(itemData,0);
            return data;
        }
        data.Icon = itemData.Icon;
        data.IconKind = ResourceMgr.IconKind.IK_PROP;
        data.Num = string.Empty;
        return data;
    }

    private RewardHintData GetCardReward(int ID)
    {
        RewardHintData rewardData = new RewardHintData();
        CardData data = DataStore.GetCardData(ID);
        // An unknown card ID yields a row with only default field values.
        if (data == CardData.Null)
        {
            return rewardData;
        }
        rewardData.FrameCategory = (byte)data.Rank;
        rewardData.Icon = data.RoleTextureName;
        rewardData.IconKind = ResourceMgr.IconKind.IK_CHARACTER;
        rewardData.Name = CardDataController.GetNameColor((byte)data.Rank, data.Name);
        rewardData.Num = string.Empty;
        return rewardData;
    }

    private RewardHintData GetPropReward(ItemData itemData, int num)
    {
        ItemInfoTabData data = DataStore.GetItemInfoTabData(itemData.ID);
        if (data != null)
        {
            // Function value 13 makes the row show a card. Values[0] is cast to int and resolved
            // through GetCardReward, so the item's own icon, name and count are not used.
            if (data.Function == 13)
            {
                int id = (int)data.Values[0];
                
                return GetCardReward(id);
            }
            else
            {
                return new RewardHintData()
                {
                    FrameCategory = (byte)itemData.Rare,
                    Icon = itemData.Icon,
                    IconKind = ResourceMgr.IconKind.IK_PROP,
                    Name = itemData.Name,
                    Num = num > 0 ? num.ToString() : string.Empty,
                };
            }
        }
        else
        {
            // With no info entry, the row is the same one the else branch above builds.
            return new RewardHintData()
            {
                FrameCategory = (byte)itemData.Rare,
                Icon = itemData.Icon,
                IconKind = ResourceMgr.IconKind.IK_PROP,
                Name = itemData.Name,
                Num = num > 0 ? num.ToString() : string.Empty,
            };
        }
    }
    
}
