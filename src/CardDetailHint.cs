/*
 * Shows a full-screen card view. The static CreateShowData overloads turn a card list, a player
 * card serial or a bare card ID into CardDetailHintData tagged with a position, and pass them to
 * Create. Create instantiates the prefab and wires each view event to a new
 * CardDetailHintPresenter. The component raises button clicks, drags and voice-button presses as
 * events, and the presenter drives it back through the public setters: it fills labels, toggles
 * groups, centres the card row and tweens the right panel. Exit goes through View.Back, which
 * closes the view and then raises OnExit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// Full-screen hint of one card or a row of cards to drag through: picture, name, level and stars, and
/// the detail groups (skills, friendship, story, values, voices) the tab buttons open. Closing runs the
/// caller's exit action.
/// </summary>
public class CardDetailHint : MonoBehaviour, ICardDetailHint
{
	public UITexture BgTexture;
	public UIGrid CardGrid;
	public UICenterOnChild CardCenter;
	public GameObject CardChildObj;
	public UILabel CardName;
	public UILabel CardLv;
	public StarGroup RankGroup;

	public GameObject SkillBtn;
	public GameObject FriendBtn;
	public GameObject IntroBtn;
	public GameObject PropertyBtn;
	public GameObject SoundInfoBtn;
	public GameObject ExitBtn;
	public GameObject DetailInvisibleBtn;

	public GameObject DetailGroup;
	public GameObject RightGroup;
	/// <summary>
	/// Position RightGroup tweens to when raised. The lowered position is not set in the inspector;
	/// Awake records it.
	/// </summary>
	public Vector3 RightUpPosition;
	public GameObject SkillGroup;
	public GameObject FriendGroup;
	public GameObject IntroGroup;
	public GameObject PropertyGroup;
	public GameObject SoundInfoGroup;

	public UITexture[] SkillIcons;
	public UILabel SkillNameLbl;
	public UILabel SkillInfoLbl;
	public UILabel FriendshipPointLbl;
	public UILabel[] FriendLbls;
	public UILabel IntroLbl;
	public UILabel[] PropertyLbls;
	public SoundInfoChild[] SoundChilds;

	public event Action OnSkill;
	public event Action OnFriend;
	public event Action OnIntro;
	public event Action OnProperty;
	public event Action OnSoundInfo;
	public event Action OnExit;
	public event Action OnDetailGroupInvisible;
	public event Action<int, List<Transform>> OnDragAct;
	public event Action<CardInfo, int> OnPlaySound;

	CardDetailHintPresenter presenter;
	IView view;
	/// <summary>
	/// Card last passed to SetData or SetSoundInfoChild. SetSkillInfo and the voice buttons read it
	/// at use time, so before either setter runs they show blank labels or pass null.
	/// </summary>
	CardInfo mCard;
	Vector3 rightDownPosition;

	public static void CreateShowData(List<CardInfo> cards, int posIdx, Action onExit, Action<int> onChangeDragResult, string playerName = null)
	{
		List<CardDetailHintData> datas = new List<CardDetailHintData>();
		// Null entries are skipped, but Pos keeps the list index, so positions can have gaps. For
		// cards [A, null, B] the children are named 0 and 2, and posIdx refers to that index, not
		// to an index in the compacted array.
		for (int i = 0; i < cards.Count; i++)
			if (cards[i] != null)
				datas.Add(new CardDetailHintData { Pos = i, info = cards[i] });
		Create(posIdx, onExit, onChangeDragResult, playerName, datas.ToArray());
	}

	/// <summary>
	/// The player's card; withTeam shows the whole team, starting at the card's slot pos.
	/// </summary>
	public static void CreateShowData(int serial, bool withTeam = false, int pos = 0, Action onExit = null, Action<int> onChangeDragResult = null)
	{
		// With withTeam set, the serial is not used: the repository's team list decides which
		// cards appear, and pos picks the slot to start on.
		if (withTeam)
			CreateShowData(new CardDetailRepository().GetHintAllCardInfo(), pos, onExit, onChangeDragResult);
		else
			Create(0, onExit, onChangeDragResult, null, new CardDetailHintData { Pos = 0, info = DataStore.player.GetCardInfo(serial) });
	}

	/// <summary>
	/// A card the player need not own, at the given refine value (rankStar) and level (add_star).
	/// </summary>
	public static void CreateShowDataByID(int id, int rankStar = 0, int add_star = 1, Action onCancel = null, Action<int> TheCharacterCanBeTrained = null)
	{
		// Serial -1 keeps this card apart from the player's collection. The byte cast wraps values
		// above 255, so a rankStar of 256 becomes 0.
		CardInfo info = new CardInfo { ID = id, Serial = -1, RankValue = (byte)rankStar, Lv = add_star };
		Create(0, onCancel, TheCharacterCanBeTrained, null, new CardDetailHintData { Pos = 0, info = info });
	}

	static void Create(int pos, Action onExit, Action<int> onChangeDragResult, string playerName, params CardDetailHintData[] datas)
	{
		CardDetailHint hint = Util.createUI<CardDetailHint>("UI/CardDetail/CardDetailHint");
		// If the prefab cannot be created, nothing else happens, and the exit action is never
		// called.
		if (hint == null)
			return;
		// The presenter is stored right after instantiation. Unity runs Awake during instantiation
		// but Start later, and Start needs presenter for preload().
		CardDetailHintPresenter presenter = hint.presenter = new CardDetailHintPresenter(hint, pos, onExit, onChangeDragResult, playerName, datas);
		// Each view event goes to the presenter handler of the same name. The subscriptions are
		// made once here and never removed.
		hint.OnSkill += presenter.OnSkill;
		hint.OnFriend += presenter.OnFriend;
		hint.OnIntro += presenter.OnIntro;
		hint.OnProperty += presenter.OnProperty;
		hint.OnSoundInfo += presenter.OnSoundInfo;
		hint.OnExit += presenter.OnExit;
		hint.OnDetailGroupInvisible += presenter.OnDetailGroupInvisible;
		hint.OnDragAct += presenter.OnDragAct;
		hint.OnPlaySound += presenter.OnPlaySound;
	}

	void Awake()
	{
		// Recorded before anything tweens RightGroup, so this is the layout's lowered position
		// that SetRightTweenTrigger(false) returns to.
		rightDownPosition = RightGroup.transform.localPosition;
		// The first centring is the scroll view's own, on the first card, as the pictures show: swallowed, as in
		// CardDetail, so that only centring on a card reports it.
		CardCenter.onFinished = () => CardCenter.onFinished = DoDrag;
	}

	void Start()
	{
		// Tab buttons only raise events. The presenter decides which group to show and calls the
		// Set*GroupActive setters.
		UIEventListener.Get(SkillBtn).onClick = obj => Util.trigger(OnSkill);
		UIEventListener.Get(FriendBtn).onClick = obj => Util.trigger(OnFriend);
		UIEventListener.Get(IntroBtn).onClick = obj => Util.trigger(OnIntro);
		UIEventListener.Get(PropertyBtn).onClick = obj => Util.trigger(OnProperty);
		UIEventListener.Get(SoundInfoBtn).onClick = obj => Util.trigger(OnSoundInfo);
		UIEventListener.Get(DetailInvisibleBtn).onClick = obj => Util.trigger(OnDetailGroupInvisible);
		// Exit goes through the View rather than raising OnExit directly, so the back handler
		// below closes the view first.
		UIEventListener.Get(ExitBtn).onClick = obj => view.Back();
		for (int i = 0; i < SkillIcons.Length; i++)
		{
			// A for variable is shared across iterations. Without this copy, every icon would call
			// SetSkillInfo(SkillIcons.Length).
			int idx = i;
			UIEventListener.Get(SkillIcons[i].gameObject).onClick = obj => SetSkillInfo(idx);
		}
		foreach (SoundInfoChild child in SoundChilds)
			child.BtnAct = idx => {
				if (OnPlaySound != null)
					OnPlaySound(mCard, idx);
			};
		view = new View(gameObject, string.Empty, null, presenter.preload());
		// Close runs before OnExit, so the presenter's exit handler runs once the view is already
		// closed.
		view.OnBack += () => {
			view.Close();
			Util.trigger(OnExit);
		};
	}

	void DoDrag()
	{
		// int.Parse relies on CreateCardChild naming each child by its Pos; a child with a
		// non-numeric name would throw FormatException here.
		GameObject centered = CardCenter.centeredObject;
		if (centered != null && OnDragAct != null)
			OnDragAct(int.Parse(centered.name), CardGrid.GetChildList());
	}

	public void ChangeBgTexture(Texture2D texture)
	{
		BgTexture.mainTexture = texture;
	}

	/// <summary>
	/// One picture per card, named by its position.
	/// </summary>
	public void CreateCardChild(CardDetailHintData[] dataArray)
	{
		foreach (CardDetailHintData data in dataArray)
		{
			// Adding children does not lay them out; SetCardPicReposition runs the grid's
			// reposition afterwards.
			GameObject child = NGUITools.AddChild(CardGrid.gameObject, CardChildObj);
			child.name = data.Pos.ToString();
			string textureName = data.info.data.RoleTextureName;
			child.GetComponent<CardDetailHintChild>().CardPic.mainTexture = AssetLoader.getCachedTexture(AssetLoader.getCardTexturePath(textureName), textureName);
		}
	}

	public void SetCardChild(int targetPos)
	{
		// A position with no child leaves the centring unchanged. After the first centring,
		// CenterOn ends in DoDrag, which reports the new card.
		Transform child = CardGrid.transform.Find(targetPos.ToString());
		if (child != null)
			CardCenter.CenterOn(child);
	}

	public void SetCardPicReposition(Action act)
	{
		// One-shot: the handler clears itself before calling act, so later repositions of the grid
		// don't run act again.
		CardGrid.onReposition = () => {
			CardGrid.onReposition = null;
			Util.trigger(act);
		};
		CardGrid.Reposition();
	}

	public void SetFriendGroupActive(bool isActive)
	{
		FriendGroup.SetActive(isActive);
	}

	public void SetIntoGroupActive(bool isActive)
	{
		IntroGroup.SetActive(isActive);
	}

	public void SetSkillGroupActive(bool isActive)
	{
		SkillGroup.SetActive(isActive);
	}

	public void SetPropertyGroupActive(bool isActive)
	{
		PropertyGroup.SetActive(isActive);
	}

	public void SetSoundInfoGroupActive(bool isActive)
	{
		SoundInfoGroup.SetActive(isActive);
	}

	public void SetSoundIntroTabActive(bool isActive)
	{
		SoundInfoBtn.SetActive(isActive);
	}

	public void SetDetailGroupInvisibleBtn(bool isActive)
	{
		DetailInvisibleBtn.SetActive(isActive);
	}

	public void SetData(CardInfo info)
	{
		mCard = info;
		// The presenter's playerName goes with the card; CreateShowData passes it only from the
		// list overload and null otherwise.
		CardDataController.SetCardNameLabel(info, CardName, presenter.playerName);
		CardDataController.SetCardLimitLvInfo(info, CardLv);
		RankGroup.SetCardRankSp(info.data);
		IntroLbl.text = info.data.Story;
	}

	public void SetDetailDataFriendChild(CardInfo info)
	{
		FriendshipPointLbl.text = info.FriendshipPoint.ToString();
		FriendshipData data = info.friendshipData;
		for (int i = 0; i < FriendLbls.Length; i++)
			FriendLbls[i].text = data != null && i < data.Data.Length ? CardDataController.GetFrienshipName(info, i, data) : string.Empty;
	}

	public void SetDetailDataSkillChild(CardInfo info)
	{
		for (int i = 0; i < SkillIcons.Length; i++)
		{
			// Slots past the learned count, or whose skill lookup gives null, are hidden. For 3
			// learned skills and 4 icons, icon 3 is hidden.
			SkillTableData skill = i < info.LearnedSkillCount ? info.GetLearnedSkill(i) : null;
			SkillIcons[i].gameObject.SetActive(skill != null);
			if (skill != null)
				ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_SKILL, skill.Icon, SkillIcons[i]);
		}
	}

	public void SetDetailDataPropertyChild(CardInfo info)
	{
		CharacterValues values = info.TotalValues;
		// Label order is strength, HP, intelligence, MP, agility; PropertyLbls must be laid out
		// the same way.
		int[] shown = { values.iStr, values.iHP, values.iInt, values.iMP, values.iAgi };
		// Bounded by both arrays: extra labels keep their old text, and extra values are not
		// shown.
		for (int i = 0; i < PropertyLbls.Length && i < shown.Length; i++)
			PropertyLbls[i].text = shown[i].ToString();
	}

	public void SetDetailDataSoundInfoChild(CardInfo info)
	{
		SetSoundInfoChild(info);
	}

	/// <summary>
	/// The voice buttons play the card's voices; the lead has no gacha voice (the last button).
	/// </summary>
	public void SetSoundInfoChild(CardInfo info)
	{
		mCard = info;
		// Guards an empty array, since Length - 1 would be -1.
		if (SoundChilds.Length > 0)
			SoundChilds[SoundChilds.Length - 1].gameObject.SetActive(!DataStore.player.CheckIsLead(info.ID));
	}

	public void SetSkillInfo(int idx = 0)
	{
		// With mCard null or idx at or past the learned count, both labels are blanked. The
		// default idx 0 shows the first learned skill.
		SkillTableData skill = mCard != null && idx < mCard.LearnedSkillCount ? mCard.GetLearnedSkill(idx) : null;
		SkillNameLbl.text = skill != null ? skill.Name : string.Empty;
		SkillInfoLbl.text = skill != null ? skill.Intro : string.Empty;
	}

	public void SetDetailTweenTrigger(bool isShow)
	{
		// Shows or hides DetailGroup at once; no tween runs here.
		DetailGroup.SetActive(isShow);
	}

	public void SetRightTweenTrigger(bool isUp)
	{
		// Moves RightGroup over 0.3 seconds to the raised position or to the one Awake recorded.
		HOTween.To(RightGroup.transform, 0.3f, new TweenParms().Prop("localPosition", isUp ? RightUpPosition : rightDownPosition));
	}
}
