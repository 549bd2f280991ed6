using System;
using UnityEngine;

/// <summary>
/// Shared display and ordering helpers for cards, equipment and items: frames, names, effect texts,
/// sort orders and the hint popups.
/// </summary>
public class CardDataController
{
	/// <summary>
	/// Where a card's fragments come from (CardData.Resource).
	/// </summary>
	public enum FragmentResource
	{
		None,
		QuestStage,
		Activity,
		Tavern,
		FreeText,
	}

	const string FRAME_SP = "frame_{0}_{1}";
	const string RANK_VALUE_ON = "icon_refine_on";
	const string RANK_VALUE_OFF = "icon_refine_off";
	const string RANK_VALUE_NEXT = "icon_refine_next";
	const int SHORT_NAME_LENGTH = 8;

	static readonly Color32[] RANK_COLORS =
	{
		new Color32(255, 255, 255, 255), new Color32(255, 255, 255, 255), new Color32(80, 220, 70, 255),
		new Color32(60, 150, 255, 255), new Color32(190, 90, 255, 255), new Color32(255, 150, 30, 255),
		new Color32(255, 60, 60, 255), new Color32(255, 215, 0, 255), new Color32(255, 110, 200, 255),
		new Color32(80, 240, 240, 255),
	};
	static readonly Color32[] SKILL_PROPERTY_COLORS =
	{
		new Color32(255, 255, 255, 255), new Color32(255, 90, 40, 255), new Color32(80, 170, 255, 255),
		new Color32(90, 220, 90, 255), new Color32(255, 220, 60, 255), new Color32(255, 250, 200, 255),
		new Color32(170, 80, 230, 255),
	};
	static readonly Color TAB_ON = Color.white;
	static readonly Color TAB_OFF = new Color(0.6f, 0.6f, 0.6f);

	#region frames and icons
	public static void SetFrame(eFrameSpKind kind, int rank, UISprite frame)
	{
		frame.spriteName = string.Format(FRAME_SP, kind, rank);
	}

	/// <summary>
	/// Frame for an item id: a fragment takes the rank of what it combines into (no rank for a stage
	/// fragment), equipment its BaseRank, any other item its Rare.
	/// </summary>
	public static byte GetFragmentCategoryKind(int id, out eFrameSpKind kind)
	{
		FragmentData fragment = DataStore.GetFragmentData(id);
		if (fragment == null)
		{
			kind = eFrameSpKind.item;
			return GetItemRank(id);
		}
		kind = eFrameSpKind.fragment;
		switch (fragment.FragmentKind)
		{
			case 0:
				return DataStore.GetCardData(fragment.CombinationID).Rank;
			case 3:
				return 0;
			default:
				return GetItemRank(fragment.CombinationID);
		}
	}

	static byte GetItemRank(int id)
	{
		EquipmentData equip = DataStore.GetEquipmentData(id);
		if (equip != null) return equip.BaseRank;
		return (byte)DataStore.GetItemData(id).Rare;
	}

	/// <summary>
	/// A card fragment shows the card's portrait; everything else its own item icon. The name is
	/// coloured by the frame rank.
	/// </summary>
	public static void SetItemTextureWithFrame(ItemData data, out ResourceMgr.IconKind iconKind, out string icon, out eFrameSpKind frameKind, out byte frameCategory, out string name)
	{
		frameCategory = GetFragmentCategoryKind(data.ID, out frameKind);
		name = GetNameColor(frameCategory, data.Name);
		FragmentData fragment = DataStore.GetFragmentData(data.ID);
		CardData card = fragment != null && fragment.FragmentKind == 0 ? DataStore.GetCardData(fragment.CombinationID) : null;
		bool portrait = card != null && !string.IsNullOrEmpty(card.RoleTextureName);
		iconKind = portrait ? ResourceMgr.IconKind.IK_CHARACTER : ResourceMgr.IconKind.IK_PROP;
		icon = portrait ? card.RoleTextureName : data.Icon;
	}

	public static void SetItemTextureWithFrame(ItemData data, UITexture icon, UISprite frame, UILabel nameLbl = null)
	{
		ResourceMgr.IconKind iconKind;
		string iconName, name;
		eFrameSpKind frameKind;
		byte category;
		SetItemTextureWithFrame(data, out iconKind, out iconName, out frameKind, out category, out name);
		ResourceMgr.SetIconTexture(iconKind, iconName, icon);
		SetFrame(frameKind, category, frame);
		if (nameLbl != null) nameLbl.text = name;
	}

	public static void SetItemTextureWithFrame(int id, UITexture icon, UISprite frame, UILabel nameLbl = null)
	{
		SetItemTextureWithFrame(DataStore.GetItemData(id), icon, frame, nameLbl);
	}

	/// <summary>
	/// One sprite per refine step up to limit (the rest hidden): reached steps on, the next one
	/// marked when showNext, others off.
	/// </summary>
	public static void SetRankValueSp(byte limit, byte value, UISprite[] sprites, bool showNext = false)
	{
		for (int i = 0; i < sprites.Length; i++)
		{
			sprites[i].gameObject.SetActive(i < limit);
			sprites[i].spriteName = i < value ? RANK_VALUE_ON : (showNext && i == value ? RANK_VALUE_NEXT : RANK_VALUE_OFF);
		}
	}

	public static string GetCardJobSp(byte job)
	{
		return "icon_job_" + job;
	}

	public static string GetEffectSpriteName(byte effect)
	{
		return "against_" + effect;
	}

	public static void SetSkillPropertySp(byte property, UISprite sprite)
	{
		ResourceMgr.SetSkillPropertySp("property_" + property, sprite);
	}

	public static Color GetSkillPropertyColor(byte property)
	{
		return SKILL_PROPERTY_COLORS[Math.Min((int)property, SKILL_PROPERTY_COLORS.Length - 1)];
	}

	public static Color GetRankColor(byte rank)
	{
		return RANK_COLORS[Math.Min((int)rank, RANK_COLORS.Length - 1)];
	}

	public static void SetTabLbl(UILabel lbl, bool focus)
	{
		lbl.color = focus ? TAB_ON : TAB_OFF;
	}
	#endregion

	#region names and texts
	/// <summary>
	/// The name in NGUI colour markup, coloured by rank.
	/// </summary>
	public static string GetNameColor(byte rank, string name)
	{
		Color32 c = RANK_COLORS[Math.Min((int)rank, RANK_COLORS.Length - 1)];
		return string.Format("[{0:x2}{1:x2}{2:x2}]{3}[-]", c.r, c.g, c.b, name);
	}

	public static bool CheckIsLead(int id)
	{
		return DataStore.player.CheckIsLead(id);
	}

	/// <summary>
	/// The lead card carries its player's name; without one given, the own player's.
	/// </summary>
	public static string GetCardNameReplace(int id, string name, string playerName = null)
	{
		if (!CheckIsLead(id)) return name;
		return string.IsNullOrEmpty(playerName) ? DataStore.player.Name : playerName;
	}

	/// <summary>
	/// Card name with its refine value, e.g. "Name +2".
	/// </summary>
	public static string GetCardNameStr(CardInfo info, string playerName = null)
	{
		string name = GetCardNameReplace(info.ID, info.data.Name, playerName);
		return info.RankValue > 0 ? string.Format("{0} +{1}", name, info.RankValue) : name;
	}

	public static void SetCardNameLabel(CardInfo info, UILabel lbl, string playerName = null)
	{
		lbl.text = GetNameColor(info.data.Rank, GetCardNameStr(info, playerName));
	}

	public static void SetItemNameLabel(ItemInfo info, UILabel lbl)
	{
		lbl.text = GetNameColor(GetItemRank(info.ID), info.itemData.Name);
	}

	public static string GetEquipNameShortStr(ItemInfo info)
	{
		string name = info.itemData.Name;
		if (name.Length > SHORT_NAME_LENGTH) name = name.Substring(0, SHORT_NAME_LENGTH) + "..";
		return GetNameColor(GetItemRank(info.ID), name);
	}

	public static void SetCardLimitLvInfo(CardInfo info, UILabel lbl)
	{
		lbl.text = string.Format("{0}/{1}", info.Lv, info.data.LevelLimit);
	}

	public static void SetEquipLimitLvInfo(ItemInfo info, UILabel lbl)
	{
		lbl.text = string.Format("{0}/{1}", info.SubData.Level, info.equipmentData.LimitLv);
	}

	/// <summary>
	/// Friendship entry name, highlighted when its condition is met.
	/// </summary>
	public static string GetFrienshipName(CardInfo info, int idx, FriendshipData data)
	{
		return string.Format(info.HasGotFriendship(idx) ? "[ffd700]{0}[-]" : "[808080]{0}[-]", data.Data[idx].Name);
	}

	public static string GetPropsCategoryStr(byte category)
	{
		return GlobalString.getString("Text_ItemCategory" + category);
	}

	public static string GetGiftKindStr(int kind)
	{
		return GlobalString.getString("Text_GiftKind_" + (eGiftKind)kind);
	}

	/// <summary>
	/// Name of the stat an equipment EffectKind raises (the kinds CardInfo adds up).
	/// </summary>
	public static string GetEffectStr(byte effectKind)
	{
		switch (effectKind)
		{
			case 15: return GlobalString.Text_EffectStr;
			case 16: return GlobalString.Text_EffectHP;
			case 17: return GlobalString.Text_EffectInt;
			case 20: return GlobalString.Text_EffectMP;
			default: return GlobalString.getString("Text_EffectSP" + effectKind);
		}
	}

	public static string GetEffectValueStr(EquipmentData data, int level, byte rankValue)
	{
		return string.Format("{0} {1}", GetEffectStr(data.EffectKind), GetEquipEffectValue(data, level, rankValue));
	}
	#endregion

	#region values and checks
	/// <summary>
	/// EffectValue grown by AddGrow per level, then raised 10% per refine step.
	/// </summary>
	public static int GetEquipEffectValue(EquipmentData data, int level, byte rankValue)
	{
		if (data == null) return 0;
		return (int)((data.EffectValue + data.AddGrow * level) * (1f + rankValue * 0.1f));
	}

	/// <summary>
	/// Refine cap by rank, from constant slot 16 + rank (as EquipmentInfo reads it).
	/// </summary>
	public static byte RankValueLimit(EquipmentData data)
	{
		return (byte)DataStore.GetConstantTabData(16 + data.BaseRank);
	}

	public static byte RankValueLimit(CardData data)
	{
		return (byte)DataStore.GetConstantTabData(16 + data.Rank);
	}

	public static bool CheckCardLvUp(CardInfo card, bool showMsg)
	{
		if (card.Lv < card.data.LevelLimit) return true;
		if (showMsg) CentralMsg.ShowMsg(GlobalString.CardLvLimit);
		return false;
	}
	#endregion

	#region hints
	/// <summary>
	/// An id without item data is a card id.
	/// </summary>
	public static void ShowItemHint(int id, int lv, int rankValue, Action exitAct = null, bool isInBattle = false)
	{
		if (DataStore.GetItemData(id).IsNull)
		{
			ShowCardHint(id, (byte)rankValue, lv, exitAct);
			return;
		}
		ItemHintView.CreateShowDataByID(id, (ushort)lv, (byte)rankValue, exitAct, isInBattle);
	}

	public static void ShowCardHint(int id, byte rankValue, int lv, Action onClose)
	{
		CardDetailHint.CreateShowDataByID(id, rankValue, lv, onClose);
	}
	#endregion

	#region sort orders
	public static int SortCardBest(CardInfo a, CardInfo b)
	{
		int r = b.data.Rank.CompareTo(a.data.Rank);
		if (r == 0) r = b.RankValue.CompareTo(a.RankValue);
		if (r == 0) r = b.Lv.CompareTo(a.Lv);
		return r != 0 ? r : CompareCardId(a, b);
	}

	public static int SortCardWorst(CardInfo a, CardInfo b)
	{
		int r = a.data.Rank.CompareTo(b.data.Rank);
		if (r == 0) r = a.RankValue.CompareTo(b.RankValue);
		if (r == 0) r = a.Lv.CompareTo(b.Lv);
		return r != 0 ? r : CompareCardId(a, b);
	}

	static int CompareCardId(CardInfo a, CardInfo b)
	{
		int r = a.ID.CompareTo(b.ID);
		return r != 0 ? r : a.Serial.CompareTo(b.Serial);
	}

	public static int SortEquipmentWorst(ItemInfo a, ItemInfo b)
	{
		return -CompareEquipment(a, b);
	}

	/// <summary>
	/// Worn equipment first, then best first.
	/// </summary>
	public static int SortBagEquipList(ItemInfo a, ItemInfo b)
	{
		int r = (b.SubData.Holder > 0).CompareTo(a.SubData.Holder > 0);
		return r != 0 ? r : CompareEquipment(a, b);
	}

	/// <summary>
	/// Equipment nobody wears first, then best first.
	/// </summary>
	public static int SortCardEquipList(ItemInfo a, ItemInfo b)
	{
		int r = (a.SubData.Holder > 0).CompareTo(b.SubData.Holder > 0);
		return r != 0 ? r : CompareEquipment(a, b);
	}

	/// <summary>
	/// Best first: BaseRank, refine value, level (all descending), then ID and serial ascending.
	/// </summary>
	static int CompareEquipment(ItemInfo a, ItemInfo b)
	{
		int r = b.equipmentData.BaseRank.CompareTo(a.equipmentData.BaseRank);
		if (r == 0) r = b.SubData.RankValue.CompareTo(a.SubData.RankValue);
		if (r == 0) r = b.SubData.Level.CompareTo(a.SubData.Level);
		if (r == 0) r = a.ID.CompareTo(b.ID);
		return r != 0 ? r : a.Serial.CompareTo(b.Serial);
	}
	#endregion
}
