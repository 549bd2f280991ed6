/*
 * Drives the pre-battle screen: the panel starts 1280 units up and slides down to the origin. It
 * fills the role list, the leader and mercenary skill labels and the item list from PlayDataMgr
 * and DataStore. Newbie guidance starts once the slide finishes. The battle button optionally
 * plays the stage's opening story and then asks the server to enter the stage. The mercenary and
 * item buttons first slide the panel back up through HideUIEffect and then open the other screen.
 * Awake wires the buttons and the View, whose OnShow and OnBack events reuse the same slide-in and
 * slide-out tweens.
 */
using UnityEngine;
using Holoville.HOTween;
using BattlePlayCommonDefine;

public class BattlePrepareUI : MonoBehaviour {
	public ItemUIController		itemUIController;

	public CharacterUIController	characterUIController;
	public UILabel LeaderSkillNameLabel;
	public UILabel LeaderSkillInfoLabel;
	public UILabel MercenarySkillNameLabel;
	public UILabel MercenarySkillInfoLabel;
	public UILabel itemNameLabel;
	public UILabel itemInfoLabel;
	public GameObject goToBattleBtn;
	public GameObject mercenaryBtn;
	public GameObject ItemBtn;
	public GameObject LeaderPosObj;
	public GameObject MercenaryPosObj;

	/// <summary>
	/// Filled by LoadDatas on each show; element 0 is treated as the leader, whose picture and
	/// leader skill are displayed.
	/// </summary>
	private RoleData[]	playerRoleDatas;
	/// <summary>
	/// Loaded from Resources once, on the first SetRolePic call, and then shared by both the leader
	/// and mercenary pictures.
	/// </summary>
	private GameObject 	characterItemPrefab;
	private GameObject  LeaderPic;
	private GameObject  MercenaryPic;

	private View		myView;
	private NewbieObject _newbieObject;

	private bool		bRoleSlide = false;
	private bool		bSkillSlide = false;
	private bool		bItemSlide = false;

	void Awake() {
		_newbieObject	= gameObject.GetComponent<NewbieObject>();

		itemUIController.OnItemClicked	+= OnSelItem;
		UIEventListener.Get(goToBattleBtn).onClick = OnGoToBattle;
		UIEventListener.Get(mercenaryBtn).onClick = OnMercenary;
		UIEventListener.Get(ItemBtn).onClick = OnItemBtn;

		// The View is built around this panel with the battle-prepare title; its OnBack and OnShow
		// events are routed to the slide-out and slide-in below.
		myView = new View(this.gameObject, GlobalString.Text_BattlePrepare);
		this.myView.OnBack += this.OnBack;
		this.myView.OnShow += this.OnShow;
	}

	void Start () {
		// Places the panel 1280 units above its resting place so that OnShow's tween can slide it
		// down to zero.
		this.transform.localPosition = new Vector3 (0f, 1280f, 0f);
		OnShow ();

	}

	private void OnShow()
	{
		// Data is loaded before the tween starts, so the panel slides in already filled.
		LoadDatas ();

		TweenParms parms = new TweenParms().Prop("localPosition", Vector3.zero).Ease(EaseType.EaseOutQuart)
			.OnComplete (delegate {
				// Guidance runs only after the half-second slide has reached its end position.
				NewbieView.RunAndCheckNewbie(NewbieUIKind.BattlePrepair,_newbieObject);
			});
		HOTween.To (this.transform, 0.5f, parms);
	}

	private void OnBack()
	{
		// Reverse of OnShow: the View is closed only after the panel has slid back up to 1280.
		TweenParms parms = new TweenParms().Prop("localPosition", new Vector3(0, 1280, 0)).Ease(EaseType.EaseOutQuart)
			.OnComplete (delegate {
				this.myView.Close ();
			});
		HOTween.To (this.transform, 0.5f, parms);
	}

	/// <summary>
	/// Static entry point: instantiates the prefab under "UI Root", starts it off-screen and tweens
	/// it in, then runs the newbie check. It logs and returns early if the prefab cannot be loaded
	/// or instantiated.
	/// </summary>
	static public void CreateShowData()
	{
		GameObject UIRoot	= GameObject.Find("UI Root");
		GameObject obj		= Resources.Load("UI/Mercenary/BattlePrepareUI") as GameObject;

		if(obj == null) {
			Util.LogError("could not load BattlePrepareUI prefab");
			return;
		}

		GameObject ui	= NGUITools.AddChild(UIRoot, obj);

		if(ui == null) {
			Util.LogError("could not instantiate BattlePrepareUI");
			return;
		}

		ui.transform.localPosition = new Vector3 (0f, 1280f, 0f);
		TweenParms parms = new TweenParms().Prop("localPosition", Vector3.zero).Ease(EaseType.EaseOutQuart)
			.OnComplete (
				delegate {
					BattlePrepareUI UI = ui.GetComponent<BattlePrepareUI>();
					if(UI != null) {

					}
					NewbieView.RunAndCheckNewbie(NewbieUIKind.BattlePrepair,UI._newbieObject);
				});
		HOTween.To (ui.transform, 0.5f, parms);
	}
	
	private void OnGoToBattle(GameObject obj)
	{
		App.playSound( AudioBox.instance.AdventureSound);
		MercenaryData data = PlayDataMgr.Instance.GetCurrentMercenaryData();
		// "0" is sent when no mercenary is hired; otherwise the hired mercenary's account ID goes
		// with the stage ID.
		string mercenaryID = "0";
		if(data != null) {
			mercenaryID = data.accountID;
		}
		// Wrapped in an action so it can either run at once or be handed to the story player as
		// its completion callback. On success it clears the cached mercenary list, so MercenaryUI
		// fetches allies again next time; on failure nothing happens.
		System.Action toMap = () => {
			ServerProxy.enterStage(MapPlayCommonDefine.StaticDatas.questStageData.ID, mercenaryID, (Result result, EnterStageData enterStageData) => {
				if(result == Result.ERR_SUCCEED) {
					MapPlayCommonDefine.StaticDatas.mercenaryDatas.Clear();
					PlayDataMgr.Instance.SetEnterStageData(enterStageData);
					MapPlayController.enterMap(null);
				}
			});
		};
		
		// A story plays only for a stage that has not been cleared and has a StartStory above
		// zero; an uncleared stage whose StartStory is 0 goes straight to toMap.
		MapPlayCommonDefine.StaticDatas.playStory = !DataStore.player.HadClearedStage (MapPlayCommonDefine.StaticDatas.questStageData.ID);
		
		if (MapPlayCommonDefine.StaticDatas.playStory && MapPlayCommonDefine.StaticDatas.questStageData.StartStory > 0) {
			StoryView.PlayStory (MapPlayCommonDefine.StaticDatas.questStageData.StartStory, toMap);
		} else {
			toMap ();
		}
	}

	/// <summary>
	/// Same upward slide as OnBack, but it runs the caller's action instead of closing the View; a
	/// null action is skipped.
	/// </summary>
	private void HideUIEffect(System.Action completeAct)
	{
		TweenParms parms = new TweenParms().Prop("localPosition", new Vector3(0, 1280, 0)).Ease(EaseType.EaseOutQuart)
			.OnComplete (delegate {
				if(completeAct != null)
					completeAct();
			});
		HOTween.To (this.transform, 0.5f, parms);
	}

	private void OnMercenary(GameObject obj)
	{
		App.playSound( AudioBox.instance.Btn04Sound);
		// The mercenary screen is created only after this panel has finished sliding out.
		this.HideUIEffect(delegate(){ MercenaryUI.CreateShowData(); });
	}

	/// <summary>
	/// Handler for itemUIController.OnItemClicked: looks up ItemData by the tab data's ID to fill
	/// the name and explanation labels.
	/// </summary>
	private void OnSelItem(UseItemData data)
	{
		ItemData itemData	= DataStore.GetItemData(data.itemInfoTabData.ID);
		this.itemNameLabel.text		= itemData.Name;
		this.itemInfoLabel.text	= itemData.Explain;
	}

	void OnItemBtn(GameObject obj)
	{
		App.playSound (AudioBox.instance.Btn04Sound);
		this.HideUIEffect (
			delegate() {
				BattleItemUI.Create ();
			});
	}

	void ClearItemInfo()
	{
		itemNameLabel.text	= string.Empty;
		itemInfoLabel.text	= string.Empty;
	}

	/// <summary>
	/// Reloads role and item data from PlayDataMgr each time the panel shows. It reads roles[0]
	/// without a check, so at least one role must exist.
	/// </summary>
	void LoadDatas()
	{
		PlayDataMgr.Instance.LoadPlayerRoleDatas();
		playerRoleDatas = PlayDataMgr.Instance.GetPlayerRoleDatas();
		PlayDataMgr.Instance.LoadPlayerItems ();
		characterUIController.LoadRoleDatas(playerRoleDatas, CharacterItemObjController.eHPBarStyle.DO_NOT_SHOW);

		// LeaderPic and MercenaryPic are stored by SetRolePic, so later calls reuse the same picture.
		SetRolePic(LeaderPosObj, LeaderPic, playerRoleDatas [0]);
		SkillTableData sData;
		sData = DataStore.GetSkillTableData (playerRoleDatas [0].m_CardInfo.data.LeaderSkill);
		LeaderSkillNameLabel.text = sData.Name;
		LeaderSkillInfoLabel.text = sData.Intro;

		// Null when no mercenary is hired; in that case only the mercenary skill labels are
		// blanked.
		RoleData mData = PlayDataMgr.Instance.GetMercenaryRoleData();
		if(mData != null)
		{
			characterUIController.AddCharacter(mData, CharacterItemObjController.eHPBarStyle.DO_NOT_SHOW);
			SetRolePic(MercenaryPosObj, MercenaryPic, mData);
			
			sData	= DataStore.GetSkillTableData(mData.m_CardInfo.data.LeaderSkill);
			MercenarySkillNameLabel.text = sData.Name;
			MercenarySkillInfoLabel.text = sData.Intro;
		}
		else
		{
			MercenarySkillNameLabel.text = string.Empty;
			MercenarySkillInfoLabel.text = string.Empty;
		}

		itemUIController.LoadAllItems ();
		// When SelFirstOne finds no item to select, the name label is blanked and the info label
		// shows the no-usable-item message.
		if(!itemUIController.SelFirstOne()) {
			itemNameLabel.text = string.Empty;
			itemInfoLabel.text = GlobalString.Msg_NoUseableItem;
		}

		// Both NGUI grids are flagged so they lay out the children that were just loaded.
		characterUIController.myGrid.repositionNow = true;
		itemUIController.itemGrid.repositionNow = true;
	}
	
	/// <summary>
	/// Creates the picture for a slot once and only refreshes its data on later calls; Obj is the
	/// slot's current field value.
	/// </summary>
	private void SetRolePic(GameObject parent, GameObject Obj, RoleData data)
	{
		if (characterItemPrefab == null) {
			characterItemPrefab = Resources.Load<GameObject>("UI/Common/CharacterItemObj");
		}
		// Obj is a local copy of the reference, so the created object is stored back in the field
		// matching its parent.
		if (Obj == null) {
			Obj = NGUITools.AddChild(parent, characterItemPrefab);
			if (parent == LeaderPosObj) {
				LeaderPic = Obj;
			} else if (parent == MercenaryPosObj) {
				MercenaryPic = Obj;
			}
		}
		
		CharacterItemObjController controller = Obj.GetComponent<CharacterItemObjController>();
		controller.SetData(data, CharacterItemObjController.eHPBarStyle.DO_NOT_SHOW);
	}
}
