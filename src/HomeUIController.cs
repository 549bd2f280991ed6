/*
 * Runs the home screen. It is created under the UI root, preloads and plays the background music,
 * fills the six team role slots, shows a random partner talk bubble, and animates the clouds and
 * the north arrow. The ship the player picks is held locally in newActiveShip and sent to the
 * server when ship details open or when the screen is destroyed. Static fields keep the live
 * instance and its newbie object, so other screens can toggle its visibility or rerun the newbie
 * guide.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Holoville.HOTween;

public class HomeUIController : MonoBehaviour
{
	public GameObject backGround;
	public GameObject clouds;
	public RoleItem[] myRoleItems;
	public GameObject questBtn;
	public ShipRoot myShipRoot;

	public UILabel partnerTalkContent;
	public GameObject talkBG;
	public UITexture talkRoleImg;
	public UISprite talkRoleFrame;

	public GameObject northArrow;
	Quaternion boatOriginalRot;
	
	private IView view;
	private Tweener cloudTweener = null;
	static private NewbieObject	_newbieObject;
	private static HomeUIController homeUIController = null;

	private AudioClip bgm;
	static System.Action<Result> aih;

	/// <summary>
	/// Logs and returns null if the UI root, the prefab or the instance is missing. Otherwise it
	/// stores the controller statically and makes sure the object is active.
	/// </summary>
	public static GameObject Create() 
	{
		GameObject uiRootObj = GameObject.Find("UI Root");
		if(uiRootObj == null) {
			Util.LogError("UI Root not found.");
			return null;
		}

		var prefab = Resources.Load("UI/Home/HomeUI") as GameObject;
		if (prefab == null) {
			Util.LogError("could not HomeUI prefab");
			return null;
		}
		var go = NGUITools.AddChild(uiRootObj, prefab);
		if (go == null) {
			Util.LogError("could not instantiate HomeUI view");
			return null;
		}

		homeUIController = go.GetComponent<HomeUIController>();
		if (homeUIController.gameObject.activeSelf == false) {
			homeUIController.gameObject.SetActive(true);
		}
		
		return homeUIController.gameObject;
	}

	void Awake() {
		UIEventListener.Get(questBtn).onClick = OnClickQuestBtn;
		// The preload enumerator is handed to the View together with this object.
		view = new View(gameObject, string.Empty, null, preload());
		view.OnShow += OnShow;
		_newbieObject = gameObject.GetComponent<NewbieObject>(); 
	}

	IEnumerator preload() {
		string bgmStr = "Main";
		// When App.CheckMusic fails for "Main", the clip is loaded and played. Either way, the
		// newbie check is scheduled for the next frame.
		if(!App.CheckMusic(bgmStr))
		{
			CallbackGroup group = new CallbackGroup()
				.add(AssetLoader.loadMusic, "Main", (AudioClip clip) => { return (bgm = clip) != null; });
			
			var wait = AssetLoader.waitGroupComplete(group);
			while (wait.MoveNext()) yield return wait.Current;
			
			PlayBgm();
		}

		App.runAtNextFrame(SetNewbie);
	}

	void PlayBgm() {
		if(bgm != null && !App.ChangingUI) {
			App.playMusic(bgm);
		}
	}
	
	private void InitAfterPreLoad() {
		myShipRoot.onShipClickedCallBack = OnShipClicked;
		myShipRoot.onChangeShipCallBack = OnChangeShip;

		// Start calls this before InitRoles, so on the first run talkRoleIds is still empty and
		// the bubble starts hidden until PartnerTalk shows it.
		if (myShipRoot.LoadMyShipDatas() <= 0 || talkRoleIds.Count <= 0) {
			talkBG.SetActive(false);
		}

		newActiveShip = DataStore.player.ActiveShip;
		DataStore.player.onShipChanged += OnShipChged;
	}

	void Start () {
		InitAfterPreLoad();
		InitRoles();
		PartnerTalk();

		// The clouds drift to x = -5075 over 150 seconds and restart forever; OnDestroy kills this
		// tweener.
		TweenParms tp = new TweenParms().Loops(-1).Prop ("localPosition", new Vector3 (-5075,0,0));
		cloudTweener = HOTween.To (clouds.transform, 150, tp);

		TurnNorthArrow();
	}

	void OnDestroy() {
		homeUIController = null;
		_newbieObject = null;

		if (cloudTweener != null) {
			cloudTweener.Kill ();
			cloudTweener = null;
		}

		PlayerInfo player = DataStore.player;
		player.onShipChanged -= OnShipChged;

		if (DataStore.isLoggedIn == false) {
			return;
		}

		// A ship choice that differs from the server's is committed when the screen goes away.
		// This is skipped at newbie step 18 and when logged out.
		if (player.ActiveShip != newActiveShip) {
			if (DataStore.player.newbie == 18) {
				return;
			}

			ServerProxy.takeShip(newActiveShip, delegate(Result result) { });
		}
	}

	private void TurnNorthArrow() {
		// The integer overload returns 0 to 3, so the delay is 0, 1, 2 or 3 seconds. The duration
		// scales with the gap between the quaternion's z component (between -1 and 1) and the
		// target angle, so a target of 40 takes about 4 seconds. OnComplete calls this method
		// again, so the arrow keeps swinging.
		float random = UnityEngine.Random.Range(0, 4);
		float tmp = UnityEngine.Random.Range(-60f, 60f);
		float time = Mathf.Abs(northArrow.transform.rotation.z - tmp)*0.1f;
		TweenParms tween = new TweenParms().Delay(random).Prop ("rotation", new Vector3(0, 0, tmp)).Ease(EaseType.EaseInOutElastic).OnComplete(TurnNorthArrow);
		HOTween.To (northArrow.transform, time, tween);
	}

	private int newActiveShip = 1;
	private void OnShipChged(int activeShip) { newActiveShip = activeShip; }

	private void OnShow() {
		InitBackground();
		SetNewbie();
		gameObject.SetActive(true);
		view.ShowSmallBtn(true);
		myShipRoot.ShowCurrentBoardShip();
		PlayBgm();
	}

	private void SetNewbie() {
		// Newbie value 99 skips the newbie guide here; RunNewbie has no such check.
		if(DataStore.player.newbie == 99) return;
		NewbieView.RunAndCheckNewbie(NewbieUIKind.HomeUI, _newbieObject);		
	}

	public static void SetUIActive(bool isActive) {
		if(homeUIController) homeUIController.gameObject.SetActive(isActive);
	}

	public static void RunNewbie() {
		NewbieView.RunAndCheckNewbie(NewbieUIKind.HomeUI, _newbieObject);
	}

	List<int> talkRoleIds = new List<int>();

	private void InitRoles()
	{
		talkRoleIds.Clear();

		// There are six team slots. A zero serial or missing card info clears the slot. Cards
		// whose HomeNPCTalkIdx is above 0 become candidates for the talk bubble.
		for (uint i = 0; i < 6; ++i) {
			if(DataStore.player.Team[i] != 0) {
				CardInfo ci = DataStore.player.GetCardInfo(DataStore.player.Team[i]);
				if(ci!=null) {
					RoleItem.RoleItemData data = new RoleItem.RoleItemData();
					data.myCardInfo = ci;
					data.myPos = (int)i;
					myRoleItems[i].SetData(data, OnClickRole);

					if (ci.data.HomeNPCTalkIdx > 0) {
						talkRoleIds.Add(ci.ID);
					}
				}else {
					Debug.Log ("cardInfo is null, serial=" + DataStore.player.Team[i]);
					myRoleItems[i].SetData(null, null);
				}
			}else {
				myRoleItems[i].SetData(null, null);
			}
		}
	}

	/// <summary>
	/// Home and its small buttons stay hidden while the card detail is open; the close callback
	/// restores both.
	/// </summary>
	private void OnClickRole(RoleItem.RoleItemData data) {
		view.ShowSmallBtn(false);
		gameObject.SetActive (false);
		CardDetailHint.CreateShowData (data.myCardInfo.Serial, true, data.myPos, delegate() {
			view.ShowSmallBtn(true);
			gameObject.SetActive (true);
		});
	}

	private void OnClickQuestBtn(GameObject obj) {
		App.playSound(AudioBox.instance.AdventureSound);
		view.ShowSmallBtn(false);
		gameObject.SetActive (false);
		GameObject questView = QuestView.Create();
		QuestView questlController = questView.GetComponent<QuestView>();
		if (questlController) {
			questlController.ResetPresenter();
		}
	}

	private void OnShipClicked(ShipData data) {
		// Ship clicks are ignored at newbie step 18 and for ship ID 0.
		if (DataStore.player.newbie == 18) {
			return;
		}

		if (data.ID == 0) {
			return;
		}

		App.playSound(AudioBox.instance.Btn03Sound);
		PlayerInfo playerInfo = DataStore.player;
		// A pending ship choice is committed first, and details open only in the server callback.
		// Otherwise they open at once.
		if (playerInfo.ActiveShip != newActiveShip) {
			ServerProxy.takeShip(newActiveShip, delegate(Result result) {
				ShowShipDetail();
			});
		} else {
			ShowShipDetail();
		}
	}

	private void ShowShipDetail() {
		view.ShowSmallBtn(false);
		gameObject.SetActive(false);
		
		ShipUI.CreateShowData(true);
	}

	private void OnChangeShip(ShipData data) {
		newActiveShip = data.ID;
		PartnerTalk();
	}

	private void PartnerTalk()
	{
		if (talkRoleIds.Count == 0) {
			return;
		}

		int tmp = Random.Range(0, talkRoleIds.Count);
		int curTalkRoleId = talkRoleIds[tmp];

		CardData cardData = DataStore.GetCardData (curTalkRoleId);
		if (cardData == null) {
			Debug.Log("Can't find talk role's data, id=" + curTalkRoleId);
			return;
		}

		HomeNPCTalkData tableHome = DataStore.GetHomeNPCTalkData (cardData.HomeNPCTalkIdx);
		if (tableHome == null) {
			Debug.Log ("Can't find HomeNPCTalkData, id=" + cardData.HomeNPCTalkIdx);
			return;
		}
		
		tmp = Random.Range (0, tableHome.NPCTalkIds.Length);
		NpcTalkData talkData = DataStore.GetNPCTalkData (tableHome.NPCTalkIds [tmp]);
		if (talkData == null) {
			Debug.Log ("Can't find NpcTalkData, id=" + tableHome.NPCTalkIds[tmp]);
			return;
		}
		
		talkBG.SetActive (true);
		partnerTalkContent.text = talkData.TalkData;

		ResourceMgr.SetIconTexture (ResourceMgr.IconKind.IK_CHARACTER, cardData.RoleTextureName, talkRoleImg);
		CardDataController.SetFrame (eFrameSpKind.card, cardData.Rank, talkRoleFrame);
		
		App.stopCoroutine(HideTalkBubble());
		// The bubble hides itself three seconds after being shown.
		App.startCoroutine(HideTalkBubble());
	}

	private IEnumerator HideTalkBubble()
	{
		yield return new WaitForSeconds (3.0f);
		// If the home UI was destroyed during the wait, talkBG compares equal to null and is left
		// alone.
		if(talkBG != null)
			talkBG.SetActive (false);
	}

	private void InitBackground() {
		UITexture ut = MainUI.instance.Background.GetComponent<UITexture>();
		// The shared background is reloaded only when it is not already "BG_for_UI". The callback
		// re-checks the texture component in case it was destroyed.
		if (ut && ut.mainTexture.name != "BG_for_UI") {
			AssetLoader.loadUiBackground ("BG_for_UI", (Texture2D texture) => {
				if (ut) ut.mainTexture = texture;
			});
		}
	}
}
