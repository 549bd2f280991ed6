/*
 * Models one card instance, owned or enemy: its level, experience, rank, friendship points, six
 * equipment slots and five skill slots, with stats built from DataStore tables. Stats are split
 * into component CharacterValues: base, ship, friendship, leader skill, mercenary leader,
 * equipment, passive skills, friend effect and talent. Each component is computed on first read
 * and cached until its Reset method sets it to null. TotalValues adds all the components after
 * scaling the base by rank. The Lv, FriendshipPoint and RankValue setters and the skill-slot
 * methods drop the caches their change touches, so the next read recomputes them.
 */
using System;
using BattlePlayCommonDefine;

public class CardInfo
{
	public int Serial;
	public int ID;
	/// <summary>
	/// Item identifiers passed to player.GetItemInfo, one per slot; 0 marks an empty slot.
	/// </summary>
	public int[] Equipment = new int[6];
	public int ExpValue;

	private int m_friendshipPoint;
	/// <summary>
	/// Starts at 1 so that base stats, which add (Lv - 1) growth steps, begin at the table's base
	/// values.
	/// </summary>
	private int m_LV = 1;
	public bool HasKeyGift;
	public bool HasFSkill;
	public int[] selfLearnedSkill = new int[2];
	private byte rankValue;

	private CardData cachedData;
	/// <summary>
	/// -1 means not yet computed; TotalExpValue fills it and AddExp then adds to it directly.
	/// </summary>
	private int mTotalExpValue = -1;
	private FriendshipData cachedfriendshipData;

	/// <summary>
	/// Cleared by SetAsEnemy; when false, the ship, friendship, leader, mercenary and equipment
	/// components compute as empty.
	/// </summary>
	private bool isPlayer = true;
	/// <summary>
	/// -1 marks an empty slot; CheckLearnSkill puts normal skills in the first four and the friend
	/// skill in the last.
	/// </summary>
	private int[] hadLearnedSkills = new int[] { -1, -1, -1, -1, -1 };
	/// <summary>
	/// -1 means the count must be recomputed; each method that changes a slot sets it back to -1.
	/// </summary>
	private int learnedSkillCnt = -1;

	/// <summary>
	/// Cached stat components; null means stale, and each property getter rebuilds its own
	/// component on the next read.
	/// </summary>
	private CharacterValues baseValues;
	private CharacterValues shipValues;
	private CharacterValues friendshipValues;
	private CharacterValues leaderSkillValues;
	private CharacterValues equipmentValues;
	private CharacterValues passitiveSkillValues;
	private CharacterValues mercenarySkillValues;
	private CharacterValues friendEffectValues;
	private CharacterValues talentSkillValues;
	private CharacterValues totalValues;

	public int FriendshipPoint
	{
		get
		{
			return m_friendshipPoint;
		}
		// The friend effect is a percentage tied to the points, so it and the total are dropped.
		set
		{
			m_friendshipPoint = value;
			ResetFriendEffectValues();
			ResetTotalValues();
		}
	}

	public int Lv
	{
		get
		{
			return m_LV;
		}
		// Level drives base stats, and the components derived from base are reset with them.
		// CheckLearnSkill then rebuilds the skill slots for the new level.
		set
		{
			m_LV = value;
			ResetBaseValues();
			ResetShipValues();
			ResetFriendEffectValues();
			ResetFriendshipValues();
			ResetLeaderSkillValues();
			ResetMercenarySkillValues();
			ResetTalentSkillValues();
			ResetTotalValues();
			CheckLearnSkill();
		}
	}

	public byte RankValue
	{
		get
		{
			return rankValue;
		}
		// Rank only scales base stats inside the total, so only the total is reset.
		set
		{
			rankValue = value;
			ResetTotalValues();
		}
	}

	/// <summary>
	/// Drops the ship, friendship, leader-skill and equipment caches so that they recompute as
	/// empty now that isPlayer is false.
	/// </summary>
	public void SetAsEnemy()
	{
		isPlayer = false;
		ResetShipValues();
		ResetFriendshipValues();
		ResetLeaderSkillValues();
		ResetEquipmentValues();
		ResetTotalValues();
	}

	/// <summary>
	/// Clearing the card's friend stage puts its friend skill in the last slot; LearnSkill refuses
	/// if that slot is already filled.
	/// </summary>
	public void StageCleared(int id)
	{
		if (id == data.FriendStage)
		{
			CharacterSkill skillInfo = DataStore.GetCharacterSkillData(data.SkillGroupIdx);
			LearnSkill(hadLearnedSkills.Length - 1, skillInfo.FriendSkillID);
		}
	}

	public CardData data
	{
		get
		{
			// The Null sentinel is treated as not loaded so that a later lookup can replace it. A
			// missing card is logged and null is returned, and the lookup is tried again on the
			// next read.
			if (cachedData == null || cachedData == CardData.Null)
			{
				cachedData = DataStore.GetCardData(ID);
				if (cachedData == null)
				{
					Util.Log("Can't find Character Data id= {0}", ID);
				}
			}
			return cachedData;
		}
	}

	/// <summary>
	/// Looked up once from the card's FriendshipIdx and cached; null when the card data is missing.
	/// </summary>
	public FriendshipData friendshipData
	{
		get
		{
			if (data == null)
				return null;

			if (cachedfriendshipData == null)
				cachedfriendshipData = DataStore.GetFriendshipData(data.FriendshipIdx);
			return cachedfriendshipData;
		}
	}

	/// <summary>
	/// Total experience worked out from the exp model, level and current ExpValue, then cached.
	/// </summary>
	public int TotalExpValue
	{
		get
		{
			if (mTotalExpValue == -1)
			{
				mTotalExpValue = DataStore.GetCardTotalExp(data.ExpModel, Lv, ExpValue);
			}
			return mTotalExpValue;
		}
	}

	/// <summary>
	/// A card whose RankDownIdx equals any of constant-table entries 50 to 53 is excluded, and
	/// missing card data also gives false.
	/// </summary>
	public bool CanBeMaterialOrSell()
	{
		if (data == null)
			return false;

		if (DataStore.GetConstantTabData(50) == data.RankDownIdx ||
			DataStore.GetConstantTabData(51) == data.RankDownIdx ||
			DataStore.GetConstantTabData(52) == data.RankDownIdx ||
			DataStore.GetConstantTabData(53) == data.RankDownIdx)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Gifts are refused when the card has no friend stage (0), when it is the lead card, and when
	/// the key gift is held at the 1000-point cap.
	/// </summary>
	public bool CheckCanBeGift()
	{
		if (data == null)
			return false;

		if (data.FriendStage == 0 || DataStore.player.CheckIsLead(data.ID) || (HasKeyGift && FriendshipPoint == 1000))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// True when the ID appears among the material table's values; false if that table is not
	/// loaded.
	/// </summary>
	public bool IsCommonMaterial
	{
		get
		{
			if (DataStore.cardMaterialTab != null)
				return DataStore.cardMaterialTab.ContainsValue(ID);

			return false;
		}
	}

	/// <summary>
	/// Slot must be 0 to 5; any other value logs a message and returns null.
	/// </summary>
	public ItemInfo GetEquipItem(int pos)
	{
		if (pos < 0 || pos >= Equipment.Length)
		{
			Util.Log("GetEquipmentInfo at wrong position = {0}", pos);
			return null;
		}
		return DataStore.player.GetItemInfo(Equipment[pos]);
	}

	/// <summary>
	/// Points are capped at 1000, and reaching the cap adds the card's friend stage as a special
	/// stage. Example: 950 + 80 = 1030 is clamped to 1000 and the stage is added. A call made when
	/// the card is already at the cap returns early, so the stage is not added again.
	/// </summary>
	public void AddFriendshipPoint(int point)
	{
		if (FriendshipPoint >= 1000)
			return;

		FriendshipPoint += point;
		if (FriendshipPoint > 1000)
			FriendshipPoint = 1000;

		if (FriendshipPoint == 1000)
		{
			PlayerSpecialStageData newStageData = new PlayerSpecialStageData();
			newStageData.stage = data.FriendStage;
			DataStore.player.AddSpecialStage(newStageData);
		}
	}

	/// <summary>
	/// Needs the 1000-point cap. A Condition1Value of 0 or less accepts any gift; otherwise giftID
	/// must equal it.
	/// </summary>
	public bool CheckFriendshipStageOpen(int giftID)
	{
		if (FriendshipPoint == 1000)
		{
			if (data.Condition1Value <= 0
				|| (data.Condition1Value > 0 && data.Condition1Value == giftID))
				return true;
		}
		return false;
	}

	/// <summary>
	/// Surplus experience carries into later levels, because the method calls itself with 0 until
	/// the remainder is below the next requirement. Example: ExpValue 40 plus 100 with a need of
	/// 120 gives 140, so Lv rises and ExpValue becomes 20. AddExp(0) then checks 20 against the new
	/// level's need. A need of 0 or less leaves ExpValue unchanged.
	/// </summary>
	public void AddExp(int exp)
	{
		int expBack = ExpValue + exp;
		// Keeps an already computed total in step without another table lookup.
		if (mTotalExpValue != -1)
			mTotalExpValue += exp;

		int expNeed = DataStore.GetCardExpNeed(data.ExpModel, Lv);

		if (expNeed > 0)
		{
			if (expBack >= expNeed)
			{
				// The Lv setter rebuilds stats and skill slots for the new level.
				Lv++;
				ExpValue = expBack - expNeed;

				AddExp(0);
			}
			else
				ExpValue = expBack;
		}
	}

	/// <summary>
	/// Experience this card gives as a material: CompoundExp plus a quarter of its total
	/// experience, rounded half away from zero. Example: 100 + round(90 × 0.25 = 22.5) = 123.
	/// </summary>
	public int GetCardLvUpMaterialExp()
	{
		return data.CompoundExp + (int)System.Math.Round(TotalExpValue * 0.25f, MidpointRounding.AwayFromZero);
	}

	/// <summary>
	/// Fills one empty slot. An out-of-range or occupied slot logs an error and changes nothing.
	/// Passive bonuses come from the slots, so the passive and total caches are dropped.
	/// </summary>
	public void LearnSkill(int pos, int skillID)
	{
		if (pos < 0 || pos >= hadLearnedSkills.Length)
		{
			Util.LogError("LearnSkill at wrong position, pos = {0}", pos);
			return;
		}

		if (hadLearnedSkills[pos] != -1)
		{
			Util.LogError("LearnSkill at non empty position, pos = {0}", pos);
			return;
		}

		hadLearnedSkills[pos] = skillID;
		learnedSkillCnt = -1;

		ResetPassitiveSkillValues();
		ResetTotalValues();
	}

	/// <summary>
	/// Works like LearnSkill in reverse: the slot must be in range and filled.
	/// </summary>
	public void ForgetSkill(int pos)
	{
		if (pos < 0 || pos >= hadLearnedSkills.Length)
		{
			Util.LogError("ForgetSkill at wrong position, pos = {0}", pos);
			return;
		}

		if (hadLearnedSkills[pos] == -1)
		{
			Util.LogError("ForgetSkill at empty position, pos = {0}", pos);
			return;
		}

		hadLearnedSkills[pos] = -1;
		learnedSkillCnt = -1;

		ResetPassitiveSkillValues();
		ResetTotalValues();
	}

	/// <summary>
	/// Empties all five slots, including the friend-skill slot.
	/// </summary>
	public void ResetAllSkill()
	{
		for (int i = 0; i < hadLearnedSkills.Length; i++)
		{
			hadLearnedSkills[i] = -1;
		}
		learnedSkillCnt = -1;

		ResetPassitiveSkillValues();
		ResetTotalValues();
	}

	/// <summary>
	/// Rebuilds every slot from the card's skill group at the current level, so skills added
	/// through LearnSkill are lost. If the card data or the skill data is missing, the method
	/// returns before anything is cleared.
	/// </summary>
	public void CheckLearnSkill()
	{
		if (data == null)
		{
			return;
		}

		CharacterSkill skillData = DataStore.GetCharacterSkillData(data.SkillGroupIdx);
		if (skillData == null)
		{
			return;
		}

		//---reset--//
		ResetAllSkill();

		// Stops one short of the last slot, which is kept for the friend skill; NormalSkill
		// entries past index 3 are never read.
		for (int i = 0; i < (hadLearnedSkills.Length - 1); i++)
		{
			if (i < skillData.NormalSkill.Length)
			{
				if (skillData.NormalSkill[i] == null)
				{
					Util.Log("SkillData NormalSkill is Null: skillGroupIdx = {0}; i = {1}", data.SkillGroupIdx, i);
					continue;
				}
				if (Lv >= skillData.NormalSkill[i].LimitLv && skillData.NormalSkill[i].SkillID > 0)
				{
					hadLearnedSkills[i] = skillData.NormalSkill[i].SkillID;
				}
			}
		}

		// The friend skill is restored only when HasFSkill is set.
		if (HasFSkill)
		{
			hadLearnedSkills[hadLearnedSkills.Length - 1] = skillData.FriendSkillID;
		}
		learnedSkillCnt = -1;

		ResetPassitiveSkillValues();
		ResetTotalValues();
	}

	/// <summary>
	/// Counts the non-empty slots and caches the count until a slot changes.
	/// </summary>
	public int LearnedSkillCount
	{
		get
		{
			if (learnedSkillCnt == -1)
			{
				learnedSkillCnt = 0;
				foreach (int skillID in hadLearnedSkills)
				{
					if (skillID != -1)
					{
						learnedSkillCnt++;
					}
				}
				return learnedSkillCnt;
			}
			else
			{
				return learnedSkillCnt;
			}
		}
	}

	/// <summary>
	/// idx counts only filled slots and skips gaps. Example: slots {10, -1, 12, -1, -1} give idx 1
	/// → skill 12.
	/// </summary>
	public SkillTableData GetLearnedSkill(int idx)
	{
		if (idx < 0 || idx >= LearnedSkillCount)
		{
			return null;
		}

		int n = 0;
		for (int i = 0; i < hadLearnedSkills.Length; i++)
		{
			if (hadLearnedSkills[i] != -1)
			{
				if (n == idx)
				{
					SkillTableData skillTable = DataStore.GetSkillTableData(hadLearnedSkills[i]);
					return skillTable;
				}
				n++;
			}
		}
		return null;
	}

	public bool HadLearnedSkillAtPos(int pos)
	{
		if (pos < 0 || pos >= hadLearnedSkills.Length)
		{
			Util.Log("HadLearnSkillAtPos at wrong pos = {0}", pos);
			return false;
		}

		// Only positive IDs count as learned; 0 reads as empty here, the same as -1.
		if (hadLearnedSkills[pos] > 0)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	public CharacterValues BaseValues
	{
		get
		{
			if (baseValues == null)
			{
				CalculateBaseValues();
			}
			return baseValues;
		}
	}

	public void ResetBaseValues()
	{
		baseValues = null;
	}

	/// <summary>
	/// Base stats grow linearly: base plus (Lv - 1) × growth. Example: BaseHP 500, HPGrow 20, Lv 11
	/// gives 500 + 10 × 20 = 700. If a table row is missing, the stats stay as Reset left them.
	/// </summary>
	private void CalculateBaseValues()
	{
		if (baseValues == null)
		{
			baseValues = new CharacterValues();
		}
		baseValues.Reset();

		if (data == null)
		{
			Util.Log("Can't find CharacterData id = {0}", ID);
			return;
		}

		CharacterBaseValueData baseValueData = DataStore.GetCharacterBaseValueData(data.BaseValue);
		if (baseValueData == null)
		{
			Util.Log("Can't find CharacterBaseValueData, BaseValue id = {0}  characterID = {1}", data.BaseValue, data.ID);
			return;
		}

		CharacterLevelValueData levelValueData = DataStore.GetCharacterLevelValueData(data.ValueGrowIdx);
		if (levelValueData == null)
		{
			Util.Log("Can't find CharacterLevelValueData id = {0}", data.ValueGrowIdx);
			return;
		}

		baseValues.HP = baseValueData.BaseHP + (Lv - 1) * levelValueData.HPGrow;
		// The level table's integer MP is used as the growth per level.
		baseValues.MP = baseValueData.MP + ((Lv - 1) * (float)levelValueData.MP);
		baseValues.Str = baseValueData.BaseStr + (Lv - 1) * levelValueData.StrGrow;
		baseValues.Int = baseValueData.BaseInt + (Lv - 1) * levelValueData.IntGrow;
		baseValues.Agi = baseValueData.BaseAgi + (Lv - 1) * levelValueData.AgiGrow;

		baseValues.PoisonResistance = baseValueData.PoisonResistance;
		baseValues.ParalysisResistance = baseValueData.ParalysisResistance;
		baseValues.SleepResistance = baseValueData.SleepResistance;
		baseValues.ChaosResistance = baseValueData.ChaosResistance;
		baseValues.SilenceResistance = baseValueData.SilenceResistance;
		baseValues.SlowResistance = baseValueData.SlowResistance;
		baseValues.WeakResistance = baseValueData.WeakResistance;

		baseValues.Cri = baseValueData.BaseCri;
		baseValues.Dodge = baseValueData.BaseDodge;
		baseValues.AC = baseValueData.BaseAC;
		baseValues.MR = baseValueData.BaseMR;
	}

	public CharacterValues ShipValues
	{
		get
		{
			if (shipValues == null)
			{
				CalculateShipValues();
			}
			return shipValues;
		}
	}

	public void ResetShipValues()
	{
		shipValues = null;
	}

	/// <summary>
	/// Gives a bonus only when GetMemberPos finds the card on the current ship, and only in the one
	/// stat that the card's position boosts. The bonus is a percentage of that base stat. Example:
	/// base Str 200, position base 10, AdditionValue 2, ship level 6 gives 200 × (10 + 2 × 5) ×
	/// 0.01 = 40.
	/// </summary>
	private void CalculateShipValues()
	{
		if (shipValues == null)
		{
			shipValues = new CharacterValues();
		}
		shipValues.Reset();

		if (!isPlayer)
		{
			return;
		}

		ShipInfo curShip = DataStore.player.GetCurrentShip();
		if (curShip == null)
		{
			return;
		}

		ShipData shipData = curShip.shipData;
		if (shipData == null)
		{
			return;
		}

		int pos = DataStore.player.GetMemberPos(Serial);
		if (pos != -1)
		{
			switch (shipData.posAddAttributes[pos].addType)
			{
				case eShipAddAttributeType.AABT_HP:
					shipValues.HP = BaseValues.HP * (shipData.posAddAttributes[pos].addValueBase + shipData.AdditionValue * (curShip.Level - 1)) * 0.01f;
					break;
				case eShipAddAttributeType.AABT_STR:
					shipValues.Str = BaseValues.Str * (shipData.posAddAttributes[pos].addValueBase + shipData.AdditionValue * (curShip.Level - 1)) * 0.01f;
					break;
				case eShipAddAttributeType.AABT_INT:
					shipValues.Int = BaseValues.Int * (shipData.posAddAttributes[pos].addValueBase + shipData.AdditionValue * (curShip.Level - 1)) * 0.01f;
					break;
				case eShipAddAttributeType.AABT_AGI:
					shipValues.Agi = BaseValues.Agi * (shipData.posAddAttributes[pos].addValueBase + shipData.AdditionValue * (curShip.Level - 1)) * 0.01f;
					break;
				default:
					break;
			}
		}
	}

	/// <summary>
	/// Recomputes the ship values first, then formats the boosted stat's label with its integer
	/// bonus. Returns an empty string when there is no ship, no ship data or no position.
	/// </summary>
	public string GetShipDataTypeValue()
	{
		//---just for showing card in ship detail---//

		CalculateShipValues();

		ShipInfo curShip = DataStore.player.GetCurrentShip();
		if (curShip == null)
		{
			return string.Empty;
		}

		ShipData shipData = curShip.shipData;
		if (shipData == null)
		{
			return string.Empty;
		}

		int pos = DataStore.player.GetMemberPos(Serial);
		if (pos != -1)
		{
			switch (shipData.posAddAttributes[pos].addType)
			{
				case eShipAddAttributeType.AABT_HP:
					return string.Format("{0}+{1}", GlobalString.Text_EffectHP, ShipValues.iHP);
				case eShipAddAttributeType.AABT_STR:
					return string.Format("{0}+{1}", GlobalString.Text_EffectStr, ShipValues.iStr);
				case eShipAddAttributeType.AABT_INT:
					return string.Format("{0}+{1}", GlobalString.Text_EffectInt, ShipValues.iInt);
				case eShipAddAttributeType.AABT_AGI:
					return string.Format("{0}+{1}", GlobalString.Text_EffectSP14, ShipValues.iAgi);
				default:
					break;
			}
		}

		return string.Empty;
	}

	public CharacterValues FriendshipValues
	{
		get
		{
			if (friendshipValues == null)
			{
				CalculateFriendshipValues();
			}
			return friendshipValues;
		}
	}

	/// <summary>
	/// Condition 1 holds when a non-empty team slot has a card whose FriendshipIdx equals
	/// ConditionVal. Condition 2 holds when an equipped item's RankUpBaseID equals ConditionVal.
	/// Any other condition, or a pos past the end, gives false.
	/// </summary>
	public bool HasGotFriendship(int pos)
	{
		if (friendshipData == null)
			return false;

		if (pos >= friendshipData.Data.Length)
			return false;

		switch (friendshipData.Data[pos].Condition)
		{
			case 1:
				for (int i = 0; i < DataStore.player.Team.Length; i++)
				{
					if (DataStore.player.Team[i] == 0)
						continue;
					CardInfo pairInfo = DataStore.player.GetCardInfo(DataStore.player.Team[i]);
					if (pairInfo == null || pairInfo.data == null)
						continue;
					if (pairInfo.data.FriendshipIdx == friendshipData.Data[pos].ConditionVal)
					{
						return true;
					}
				}
				break;
			case 2:
				for (int i = 0; i < Equipment.Length; i++)
				{
					if (Equipment[i] == 0)
						continue;
					ItemInfo itemInfo = DataStore.player.GetItemInfo(Equipment[i]);
					if (itemInfo == null || itemInfo.equipmentData == null)
						continue;
					if (itemInfo.equipmentData.RankUpBaseID == friendshipData.Data[pos].ConditionVal)
					{
						return true;
					}
				}
				break;
		}
		return false;
	}

	/// <summary>
	/// Tells whether this item alone meets a condition-2 friendship entry, using the same
	/// RankUpBaseID match.
	/// </summary>
	public bool CheckEquipFrendship(ItemInfo info)
	{
		if (friendshipData == null || info == null || info.equipmentData == null)
			return false;

		for (int i = 0; i < friendshipData.Data.Length; i++)
		{
			if (friendshipData.Data[i].Condition != 2)
				continue;

			if (info.equipmentData.RankUpBaseID == friendshipData.Data[i].ConditionVal)
				return true;
		}
		return false;
	}

	public void ResetFriendshipValues()
	{
		friendshipValues = null;
	}

	/// <summary>
	/// Adds the stat effects of each friendship entry whose condition holds. Each effect is
	/// converted against the base, equipment and total values.
	/// </summary>
	private void CalculateFriendshipValues()
	{
		// The object is created before TotalValues is read. A nested total calculation therefore
		// finds this component non-null and uses it as it stands, instead of coming back here.
		if (friendshipValues == null)
		{
			friendshipValues = new CharacterValues();
		}
		friendshipValues.Reset();

		if (!isPlayer)
		{
			return;
		}

		if (data == null)
		{
			return;
		}

		if (friendshipData == null)
		{
			return;
		}

		for (int i = 0; i < friendshipData.Data.Length; i++)
		{
			if (HasGotFriendship(i))
			{
				SkillTableData skillTable = DataStore.GetSkillTableData(friendshipData.Data[i].EffectID);
				if (skillTable == null)
				{
					continue;
				}
				foreach (EffectData effectData in skillTable.effectDatas)
				{
					friendshipValues += RoleSkillEffectMgr.Instance.ChangeCharacterValueEffect(effectData, BaseValues, EquipmentValues, TotalValues);
				}
			}
		}
	}

	public CharacterValues LeaderSkillValues
	{
		get
		{
			if (leaderSkillValues == null)
			{
				CalculateLeaderSkillValues();
			}
			return leaderSkillValues;
		}
	}

	public void ResetLeaderSkillValues()
	{
		leaderSkillValues = null;
	}

	/// <summary>
	/// The leader is the card in Team slot 0, and its LeaderSkill effects go to every team member.
	/// </summary>
	private void CalculateLeaderSkillValues()
	{
		if (leaderSkillValues == null)
		{
			leaderSkillValues = new CharacterValues();
		}
		leaderSkillValues.Reset();

		if (!isPlayer)
		{
			return;
		}

		if (DataStore.player.IsTeamMember(this.Serial))
		{
			CardInfo leaderCardInfo = DataStore.player.GetCardInfo(DataStore.player.Team[0]);
			if (leaderCardInfo == null)
			{
				return;
			}

			SkillTableData skillTable = DataStore.GetSkillTableData(leaderCardInfo.data.LeaderSkill);
			if (skillTable != null)
			{
				foreach (EffectData effectData in skillTable.effectDatas)
				{
					leaderSkillValues += RoleSkillEffectMgr.Instance.ChangeCharacterValueEffect(effectData, BaseValues, EquipmentValues, TotalValues);
				}
			}
		}
	}

	public CharacterValues MercenarySkillValues
	{
		get
		{
			if (mercenarySkillValues == null)
			{
				CalculateMercenarySkillValues();
			}
			return mercenarySkillValues;
		}
	}

	public void ResetMercenarySkillValues()
	{
		mercenarySkillValues = null;
	}

	/// <summary>
	/// Applies the leader skill of PlayDataMgr's mercenary, if one is set, to player cards; team
	/// membership is not checked.
	/// </summary>
	private void CalculateMercenarySkillValues()
	{
		if (mercenarySkillValues == null)
		{
			mercenarySkillValues = new CharacterValues();
		}
		mercenarySkillValues.Reset();

		if (!isPlayer)
		{
			return;
		}

		RoleData mercenaryLeader = PlayDataMgr.Instance.GetMercenaryRoleData();
		if (mercenaryLeader != null)
		{
			CardInfo mLeaderCardInfo = mercenaryLeader.m_CardInfo;

			SkillTableData skillTable = DataStore.GetSkillTableData(mLeaderCardInfo.data.LeaderSkill);
			if (skillTable != null)
			{
				foreach (EffectData effectData in skillTable.effectDatas)
				{
					mercenarySkillValues += RoleSkillEffectMgr.Instance.ChangeCharacterValueEffect(effectData, BaseValues, EquipmentValues, TotalValues);
				}
			}
		}
	}

	public CharacterValues FriendEffectValues
	{
		get
		{
			if (friendEffectValues == null)
			{
				CalculateFriendEffectValues();
			}
			return friendEffectValues;
		}
	}

	public void ResetFriendEffectValues()
	{
		friendEffectValues = null;
	}

	/// <summary>
	/// Multiplies the base stats by the percentage DataStore gives for the current friendship
	/// points. Example: 5 gives BaseValues × 0.05.
	/// </summary>
	private void CalculateFriendEffectValues()
	{
		if (friendEffectValues == null)
		{
			friendEffectValues = new CharacterValues();
		}
		friendEffectValues.Reset();

		int percent = DataStore.getFriendBuffPercent(FriendshipPoint);
		float percentF = percent * 0.01f;

		// The product replaces the object created above.
		friendEffectValues = BaseValues.GetMultiple(percentF);
	}

	public CharacterValues TalentSkillValues
	{
		get
		{
			if (talentSkillValues == null)
			{
				CalculateTalentSkillValues();
			}
			return talentSkillValues;
		}
	}

	public void ResetTalentSkillValues()
	{
		talentSkillValues = null;
	}

	/// <summary>
	/// Unlike the other skill components, this one is not limited by isPlayer, so enemies get their
	/// talent too.
	/// </summary>
	private void CalculateTalentSkillValues()
	{
		if (talentSkillValues == null)
		{
			talentSkillValues = new CharacterValues();
		}
		talentSkillValues.Reset();

		SkillTableData skillTable = DataStore.GetSkillTableData(this.data.Talent);
		if (skillTable != null)
		{
			foreach (EffectData effectData in skillTable.effectDatas)
			{
				talentSkillValues += RoleSkillEffectMgr.Instance.ChangeCharacterValueEffect(effectData, BaseValues, EquipmentValues, TotalValues);
			}
		}
	}

	public CharacterValues EquipmentValues
	{
		get
		{
			if (equipmentValues == null)
			{
				CalculateEquipmentValues();
			}
			return equipmentValues;
		}
	}

	public void ResetEquipmentValues()
	{
		equipmentValues = null;
	}

	/// <summary>
	/// Each equipped item adds a flat value to the one stat that its EffectKind (1 to 20) selects.
	/// Items with the same kind stack. Empty slots, unknown items and other kinds add nothing.
	/// </summary>
	private void CalculateEquipmentValues()
	{
		if (equipmentValues == null)
		{
			equipmentValues = new CharacterValues();
		}
		equipmentValues.Reset();

		if (!isPlayer)
		{
			return;
		}

		foreach (int equipmentId in Equipment)
		{
			ItemInfo equipInfo = DataStore.player.GetItemInfo(equipmentId);
			if (equipInfo != null && equipInfo.equipmentData != null)
			{
				// The flat amount depends on the item's level and rank.
				int effectValue = CardDataController.GetEquipEffectValue(equipInfo.equipmentData, equipInfo.SubData.Level, equipInfo.SubData.RankValue);
				float effectValueF = effectValue;

				switch (equipInfo.equipmentData.EffectKind)
				{
					case 1:
						equipmentValues.SkillPenetrate += effectValueF;
						break;
					case 2:
						equipmentValues.ArmorBreak += effectValueF;
						break;
					case 3:
						equipmentValues.Cri += effectValueF;
						break;
					case 4:
						equipmentValues.Dodge += effectValueF;
						break;
					case 5:
						equipmentValues.CriResistance += effectValueF;
						break;
					case 6:
						equipmentValues.HitRate += effectValueF;
						break;
					case 7:
						equipmentValues.PoisonResistance += effectValueF;
						break;
					case 8:
						equipmentValues.ParalysisResistance += effectValueF;
						break;
					case 9:
						equipmentValues.SleepResistance += effectValueF;
						break;
					case 10:
						equipmentValues.ChaosResistance += effectValueF;
						break;
					case 11:
						equipmentValues.SilenceResistance += effectValueF;
						break;
					case 12:
						equipmentValues.SlowResistance += effectValueF;
						break;
					case 13:
						equipmentValues.WeakResistance += effectValueF;
						break;
					case 14:
						equipmentValues.Agi += effectValueF;
						break;
					case 15:
						equipmentValues.Str += effectValueF;
						break;
					case 16:
						equipmentValues.HP += effectValueF;
						break;
					case 17:
						equipmentValues.Int += effectValueF;
						break;
					case 18:
						equipmentValues.AC += effectValueF;
						break;
					case 19:
						equipmentValues.MR += effectValueF;
						break;
					case 20:
						equipmentValues.MP += effectValueF;
						break;
					default:
						break;
				}
			}
		}
	}

	public CharacterValues PassitiveSkillValues
	{
		get
		{
			if (passitiveSkillValues == null)
			{
				CalculatePassitiveSkillValues();
			}
			return passitiveSkillValues;
		}
	}

	public void ResetPassitiveSkillValues()
	{
		passitiveSkillValues = null;
	}

	/// <summary>
	/// Sums the effects of the skills in the slots.
	/// </summary>
	private void CalculatePassitiveSkillValues()
	{
		if (passitiveSkillValues == null)
		{
			passitiveSkillValues = new CharacterValues();
		}
		passitiveSkillValues.Reset();

		foreach (int skillID in hadLearnedSkills)
		{
			SkillTableData skillTable = DataStore.GetSkillTableData(skillID);
			// Only skills whose SkillType is 0 add to stats.
			if (skillTable != null && (int)skillTable.SkillType == 0)
			{
				foreach (EffectData effectData in skillTable.effectDatas)
				{
					passitiveSkillValues += RoleSkillEffectMgr.Instance.ChangeCharacterValueEffect(effectData, BaseValues, EquipmentValues, TotalValues);
				}
			}
		}
	}

	public CharacterValues TotalValues
	{
		get
		{
			if (totalValues == null)
			{
				CalculateTotalValues();
			}
			return totalValues;
		}
	}

	public void ResetTotalValues()
	{
		totalValues = null;
	}

	/// <summary>
	/// Rank scales only the base stats, by 1 + 0.1 per rank; for example, rank 3 gives 1.3. The
	/// other components are added unscaled. Reading each property here recomputes any component
	/// that is stale.
	/// </summary>
	private void CalculateTotalValues()
	{
		if (totalValues == null)
		{
			totalValues = new CharacterValues();
		}

		float RankCo = 1f + RankValue * 0.1f;

		totalValues = BaseValues.GetMultiplePR(RankCo)
			+ ShipValues
			+ FriendshipValues
			+ LeaderSkillValues
			+ EquipmentValues
			+ PassitiveSkillValues
			+ MercenarySkillValues
			+ FriendEffectValues
			+ TalentSkillValues;

	}

	/// <summary>
	/// MemberwiseClone shares references, so both arrays and each cached component that is non-null
	/// are copied separately. This keeps the copy's stats independent of the original.
	/// </summary>
	public CardInfo clone()
	{
		CardInfo newCardInfo = this.MemberwiseClone() as CardInfo;
		newCardInfo.Equipment = this.Equipment.Clone() as int[];
		newCardInfo.hadLearnedSkills = this.hadLearnedSkills.Clone() as int[];

		if (baseValues != null)
			newCardInfo.baseValues = baseValues.Clone();

		if (shipValues != null)
			newCardInfo.shipValues = shipValues.Clone();

		if (friendshipValues != null)
			newCardInfo.friendshipValues = friendshipValues.Clone();

		if (leaderSkillValues != null)
			newCardInfo.leaderSkillValues = leaderSkillValues.Clone();

		if (mercenarySkillValues != null)
			newCardInfo.mercenarySkillValues = mercenarySkillValues.Clone();

		if (equipmentValues != null)
			newCardInfo.equipmentValues = equipmentValues.Clone();

		if (passitiveSkillValues != null)
			newCardInfo.passitiveSkillValues = passitiveSkillValues.Clone();

		if (friendEffectValues != null)
			newCardInfo.friendEffectValues = friendEffectValues.Clone();

		if (talentSkillValues != null)
			newCardInfo.talentSkillValues = talentSkillValues.Clone();

		if (totalValues != null)
			newCardInfo.totalValues = totalValues.Clone();

		// The copy gets its card data from a fresh lookup.
		newCardInfo.cachedData = DataStore.GetCardData(newCardInfo.ID);
		return newCardInfo;
	}

	/// <summary>
	/// Writes into the given card rather than copying this one. It gets this card's RankUpIdx as
	/// its ID, along with this card's serial, level and a copy of its equipment.
	/// </summary>
	public CardInfo cloneForRefineSpAct(CardInfo info)
	{
		info.ID = this.data.RankUpIdx;
		info.cachedData = null;
		info.Serial = this.Serial;
		// ID and cachedData are set first so that the level setter's skill rebuild reads the new
		// card's data.
		info.Lv = this.Lv;
		info.Equipment = this.Equipment.Clone() as int[];
		return info;
	}
}
