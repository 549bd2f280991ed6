/*
 * Drives the main screen: the top bar with level, experience, SP and coins from DataStore, the
 * main function pages, the sliding back-title bar and the reminder badges. Other screens reach it
 * through the static instance and call ChangePage, ShowSmallBtn, ShowBackTitle and HideBackTitle.
 * Awake hooks the ViewManager push and pop callbacks and starts the badge refreshes. Start wires
 * the buttons and, when a session exists, fills the labels and opens Home. A page change clears
 * the view stack and sets the background; while the back title is shown, the new page is created
 * only after its hide tween ends.
 */
#define ENABLE_LOG

using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

using Holoville.HOTween;
using Holoville.HOTween.Core;

public class MainUI : MonoBehaviour
{
	#region Static Members
	/// <summary>
	/// Set in Awake and OnEnable and cleared in OnDestroy; the static methods use it with no null
	/// check, so they need a live MainUI.
	/// </summary>
	public static MainUI instance = null;
	#endregion

	#region Member Variables
	const float tweenSpeed = 0.5f;

	public UILabel labelLV;
	public UILabel labelName;
	public UIProgressBar processBarExp;
	public UILabel ExpLbl;
	public UIProgressBar processBarSP;
	public UILabel SPLbl;

	public UILabel labelStoreCoin;
	public UILabel labelGameCoin;
	public UILabel labelPrestigeCoin;

	public UILabel labelTitle;
	public UILabel labelTitleOutline;

	public GameObject buttonMail;
	public GameObject buttonPresent;
	public GameObject buttonMessage;
	public GameObject buttonMeet;
	public GameObject RemindMail;
	public GameObject RemindPresent;
	public GameObject RemindRecommend;
	public GameObject RemindContest;
	public GameObject RemindActivity;

	/// <summary>
	/// Filled by the mail refresh started in Awake and by the mailbox reply; CheckRemind_Mail reads
	/// it to set the mail badge.
	/// </summary>
	private List<MailInfo> MailList = new List<MailInfo>();

	public List<GameObject> FuncBtns;
	public List<BoxCollider> ColliderBtns;
	public GameObject PlayerInfoBtn;

	public GameObject backBtn;
	public GameObject backTitleRoot;

	public GameObject SmallBtnGroupR;
	public GameObject SmallBtnGroupL;
	public GameObject uiRoot;

	/// <summary>
	/// The page created by the last SwitchPage or ShowStorePage; the small-button handlers hide it,
	/// so a page must exist before they are clicked.
	/// </summary>
	GameObject currentPanel;
	/// <summary>
	/// True while the back-title bar is shown; HideBackTitle checks it to skip the tween and run
	/// its callback at once.
	/// </summary>
	bool showBackTitle;
	public GameObject Background;

	/// <summary>
	/// Starts as Store, so the first SwitchPage(Home) from Start is not dropped as a repeat of the
	/// current page.
	/// </summary>
	MainFuncKind mainFuncKind = MainFuncKind.Store;
	NewbieObject _newbieObj;

	public UIPanel ActivityPanel;
	public UITexture ActivityBlock;

	PlayerInfoView PlayerInfoViewLink;

	/// <summary>
	/// Countdown in seconds that, together with SpFlag, decides every 6 seconds whether the SP
	/// label shows the value or the refill timer.
	/// </summary>
	float RefreshSpTime = 0;
	bool SpFlag = false;
	#endregion

	/// <summary>
	/// Turns every main function button and extra collider on or off together, for example to block
	/// navigation; needs instance to be set.
	/// </summary>
	public static void SetFuncBtnClick(bool isEnable)
	{
		for (int i = 0; i < instance.FuncBtns.Count; i++)
		{
			MainFuncBtn mainFuncBtn = instance.FuncBtns[i].GetComponent<MainFuncBtn>();
			mainFuncBtn.SetBtnEnable(isEnable);
		}
		for (int i = 0; i < instance.ColliderBtns.Count; i++)
		{
			BoxCollider mainCollider = instance.ColliderBtns[i];
			mainCollider.enabled = isEnable;
		}
	}

	#region MonoBehaviour Functions
	void Awake()
	{
		uiRoot = NGUITools.GetRoot(this.gameObject);
		instance = this;
		ViewManager.createInstance();
		// These callbacks raise the back title when a view is pushed and go back to the previous
		// view or Home when one is popped; OnDestroy clears them.
		ViewManager.instance.OnPushView = new Action<IView>(OnPushView);
		ViewManager.instance.OnPopView = new Action(OnPopView);
		if ( null == _newbieObj )
		{
			_newbieObj = gameObject.GetComponent<NewbieObject>();
		}

		UpdateManager.instance.isUpdateMailInfo = true;

		// Invoked at once below; each update call refreshes its own badge when its data arrives,
		// while the activity badge is checked straight away.
		Action updateMail = () =>
			{
				UpdateManager.instance.UpdateMailInfo(c => { MailList = c; CheckRemind_Mail(); });
				UpdateManager.instance.UpdateRecommendSale(() =>
					{
						CheckRemind_Recommend();
					}
				);
				UpdateManager.instance.UpdatePvpReportList(() =>
					{
						CheckRemind_Contest();
					}
				);
				CheckRemind_Activity();
			};
		updateMail.Invoke();
	}

	void Start()
	{
		UIEventListener.Get( buttonMail ).onClick = OnBtnMailClick;
		UIEventListener.Get( buttonPresent ).onClick = OnBtnPresentClick;
		UIEventListener.Get ( buttonMessage ).onClick = OnBtnMessageClick;
		UIEventListener.Get ( buttonMeet ).onClick = OnBtnMeetClick;
		UIEventListener.Get( backBtn ).onClick = OnBack;

		for( int i = 0; i < FuncBtns.Count; ++i )
			FuncBtns[ i ].GetComponent< MainFuncBtn >().OnFunc = SwitchPage;

		UIEventListener.Get( PlayerInfoBtn ).onClick = OnPlayerInfoClick;

		NewbieView.Create( uiRoot );
		NewbieView.SetShow( false );

		// Only a non-empty session id fills the labels and opens Home; the onChanged subscription
		// keeps the labels current afterwards and is removed in OnDestroy.
		if(!string.IsNullOrEmpty (DataStore.session.sid ))
		{
			LoadData ();
			SwitchPage (MainFuncKind.Home);
		}

		DataStore.player.onChanged += LoadData;
	}

	void OnDestroy()
	{
		instance = null;
		_newbieObj = null;
		DataStore.player.onChanged -= LoadData;
		ViewManager.instance.OnPushView = null;
		ViewManager.instance.OnPopView = null;
	}

	void FixedUpdate()
	{
		if( !DataStore.isLoggedIn )
			return;

		// Every 6 seconds SpFlag toggles while a refill is pending, so the label alternates
		// between current/max and the countdown; with no refill pending it stays on current/max.
		RefreshSpTime -= Time.fixedDeltaTime;

		if( RefreshSpTime <= 0 )
		{
			RefreshSpTime = 6f;
			if( DataStore.player.apRefillSeconds > 0)
			{
				SpFlag = !SpFlag;
			}
			else
			{
				SpFlag = true;
			}
		}

		if( SpFlag )
			SetSP (DataStore.player.SP, DataStore.player.MaxSP);
		else
			SetSP (DataStore.player.apRefillSeconds);
	}
	#endregion

	#region Member Functions
	void LoadData()
	{
		SetLV (DataStore.player.Level);
		SetName (DataStore.player.Name);
		SetExp (DataStore.player.Exp, DataStore.player.GetNextLvExp ());
		SetSP (DataStore.player.SP, DataStore.player.MaxSP);

		SetStoreCoin (DataStore.player.StoreCoin);
		SetPrestigeCoin (DataStore.player.PirateCoin);
		SetGameCoin (DataStore.player.GameCoin);
	}

	public static void ShowSmallBtn(bool b)
	{
		instance.CheckRemind_Mail();
		instance.CheckRemind_Present();
		instance.CheckRemind_Recommend();

		// A shown group rotates back to zero; a hidden group turns to -60 (right) or 60 (left)
		// degrees about z over 0.5 seconds. The three badges are refreshed first.
		Vector3 Rval = Vector3.zero;
		Vector3 Lval = Vector3.zero;
		if (!b)
		{
			Rval = Vector3.zero;
			Lval = Vector3.zero;

			Rval.z = -60f;
			Lval.z = 60f;
		}

		TweenParms pData = new TweenParms().Ease( EaseType.Linear ).Prop("localRotation", Rval );
		HOTween.To ( instance.SmallBtnGroupR.transform, 0.5f, pData );

		pData = new TweenParms().Ease( EaseType.Linear ).Prop("localRotation", Lval );
		HOTween.To ( instance.SmallBtnGroupL.transform, 0.5f, pData );
	}

	void ShowStorePage(bool goToCharge)
	{
		StoreView.Create(false);
		StoreView.Instance.SetGoToCharge(goToCharge);
		currentPanel = StoreView.Instance.gameObject;
	}

	public void SetLV(uint uiLV)
	{
		labelLV.text = uiLV.ToString ();
	}

	public void SetName ( string sName )
	{
		labelName.text = sName;
	}

	/// <summary>
	/// A zero next-level value empties the bar rather than dividing by zero; the label still shows,
	/// for example, "120/0".
	/// </summary>
	public void SetExp(uint currentExp, uint nextLVExp)
	{
		if (nextLVExp == 0)
		{
			Debug.Log("Can't find next LV Exp value!");
			processBarExp.value = 0f;
		}
		else
		{
			processBarExp.value = (float)currentExp/ (float)nextLVExp;
		}

		ExpLbl.text = string.Format("{0}/{1}", currentExp, nextLVExp );
	}

	public void SetSP(uint currentSP, uint fullSP)
	{
		if(fullSP == 0)
		{
			Debug.Log("Can't find current Max SP!");
			processBarSP.value = 0f;
		}
		else
		{
			processBarSP.value = (float)currentSP/(float)fullSP;
		}

		SPLbl.text = string.Format("{0}/{1}", currentSP, fullSP );
	}

	public void SetSP(long apRefillSeconds)
	{
		// The remainder is the time left for the next single point: a refill of 700 seconds with a
		// recover time of 300 leaves 100, shown as 1:40.
		long m = apRefillSeconds % DataStore.serverConfig.ApRecoverTime;
		SPLbl.text = string.Format( "{0} {1}:{2}", GlobalString.Text_RestoreTime, m / 60, m % 60 );
	}


	public void SetStoreCoin(uint coin)
	{
		labelStoreCoin.text = coin.ToString ();
	}
	public void SetPrestigeCoin(uint coin)
	{
		labelPrestigeCoin.text = coin.ToString ();
	}
	public void SetGameCoin(uint coin)
	{
		labelGameCoin.text = coin.ToString ();
	}

	void OnBtnMailClick( GameObject obj )
	{
		App.playSound( AudioBox.instance.Btn04Sound );
		// The current page is hidden before the mailbox request; if the reply is not ApiNone, the
		// cached MailList is shown instead.
		currentPanel.SetActive(false );
		ServerProxy.mailbox((result, mail) =>
		{
			if(result == Result.ApiNone )
				MailList = mail;
			MailBoxView.CreateMailBox(MailList);
		});
	}

	void OnBtnPresentClick( GameObject obj )
	{
		App.playSound( AudioBox.instance.Btn04Sound );
		currentPanel.SetActive(false );
		GiftBoxView.CreateGiftBox ();
	}

	void OnBtnMessageClick( GameObject gameObj )
	{
		App.playSound( AudioBox.instance.Btn04Sound );
		currentPanel.SetActive( false );
		MenuUI.CreateShowData();
	}

	void OnBtnMeetClick( GameObject gameObj )
	{
		App.playSound( AudioBox.instance.Btn04Sound );
		currentPanel.SetActive( false );
		ShowSmallBtn(false);
		SetBackground(MainFuncKind.Activity);
		ActivitiesView.CreateSpecialMeet();
	}

	void OnEnable()
	{
		instance = this;
	}

	/// <summary>
	/// The ChangePage overloads forward to SwitchPage on the static instance; this one also passes
	/// the page to return to for the activities page.
	/// </summary>
	public static void ChangePage( MainFuncKind kind, ActivitiesKind PrePageKind )
	{
		instance.SwitchPage( kind, PrePageKind );
	}

	public static void ChangePage( MainFuncKind kind, bool goToCharGe )
	{
		instance.SwitchPage(kind, ActivitiesKind.NULL, goToCharGe );
	}

	public static void ChangePage( MainFuncKind kind )
	{
		instance.SwitchPage( kind );
	}

	/// <summary>
	/// Acts only when newbie is 99 and quest stage data exists; otherwise ChangingUI is reset and
	/// nothing opens. With daily quests left, it hides the back title, opens Home and puts a quest
	/// view over it. Otherwise it opens the explore quest view if any explore stage is open, or
	/// else Town. In every branch past the checks, a pending recommend sale popup is shown at the
	/// end.
	/// </summary>
	public static void ChangeToQuestPage()
	{
		if( DataStore.player.newbie != 99)
		{
			App.ChangingUI = false;
			return;
		}
		if(MapPlayCommonDefine.StaticDatas.questStageData == null)
		{
			App.ChangingUI = false;
			return;
		}

		if(MapPlayCommonDefine.StaticDatas.questStageData.DailyCount > 0)
		{
			HideBackTitle( () =>
			{
				instance.SwitchPage(MainFuncKind.Home);
				instance.currentPanel.SetActive(false);
				ShowSmallBtn(false);
				GameObject qobj = QuestView.Create();
			} );
		}
		else
		{
			App.ChangingUI = false;
			bool CreateQuest = false;
			if(DataStore.player.Explore.Stage.Count >0)
			{
				foreach(KeyValuePair<int, long> kv in DataStore.player.Explore.Stage)
				{
					if(DataStore.player.CheckExploreStageOpen(kv.Value))
					{
						CreateQuest = true;
						break;
					}
				}
			}
			if(CreateQuest)
			{
				QuestView.CreateExploreQuestView();
				instance.currentPanel.SetActive(false);
			}
			else
			{
				// SwitchPage can refuse Town with a message while the ship system is still locked.
				instance.SwitchPage(MainFuncKind.Town);
			}
			ShowSmallBtn(false);
		}

		instance.ShowActivitiesRecommendSale();

	}

	public static void SetNewbie()
	{
		NewbieView.RunCurrentStep( instance._newbieObj );
	}

	void SwitchPage( MainFuncKind kind )
	{
		this.SwitchPage( kind, ActivitiesKind.NULL );
	}

	void SwitchPage( MainFuncKind kind, ActivitiesKind PrePageKind, bool goToCharge = false )
	{
		// Choosing the current page again is ignored unless views are stacked on it, in which case
		// the page is rebuilt from scratch.
		if( mainFuncKind == kind && ViewManager.instance.Count <= 1 ) return;

		if(kind == MainFuncKind.Town)
		{
			var player = DataStore.player;
			// Town opens only after stage 5 of tag 1001 is cleared: index 1001 with number 4 is
			// blocked, while 1001 with 5 or 1002 with any number passes.
			if ( player.LastClearTagIdx < 1001 || ( ( player.LastClearTagIdx == 1001 ) && ( player.LastClearTagNum < 5 ) ) )
			{
				CentralMsg.ShowMsg( GlobalString.Msg_OpenShipSystem );
				return;
			}
		}

		mainFuncKind = kind;
		for( int i = 0; i < FuncBtns.Count; ++i )
		{
			var btn = FuncBtns[ i ].GetComponent< MainFuncBtn >();
			btn.Outline.SetActive( btn.Kind == kind );
		}

		ViewManager.instance.Clear();

		SetBackground( kind );

		System.Action switchPage = () =>
		{
			// Runs after the hide tween, so if another SwitchPage changed mainFuncKind in the
			// meantime, this late request is dropped.
			if( kind != mainFuncKind ) return;

			switch( kind )
			{
				case MainFuncKind.Home:
					currentPanel = HomeUIController.Create(); break;
				case MainFuncKind.Team:
					currentPanel = TeamMenu.Create(); break;
				case MainFuncKind.Town:
					currentPanel = ExploreView.Create(); break;
				case MainFuncKind.Contest:
					currentPanel = ContestView.Create();
					// The contest view reports button changes back here so the contest badge
					// refreshes.
					currentPanel.GetComponent<ContestView>().OnUpdateContestBtn += CheckRemind_Contest;
					break;
				case MainFuncKind.Activity:
					currentPanel = ActivitiesView.Create(CheckRemind_Activity, PrePageKind); break;
				case MainFuncKind.Store:
					ShowStorePage(goToCharge); break;
			}

			ShowSmallBtn( kind == MainFuncKind.Home );
		};

		if( showBackTitle )
			HideBackTitle( () => { switchPage(); } );
		else
			switchPage();
	}

	/// <summary>
	/// Kinds without a case leave bgName empty. The texture loads asynchronously, and the callback
	/// checks t again because the widget may be destroyed by then; the alpha drops to 0 and fades
	/// to 1 over 0.5 seconds.
	/// </summary>
	void SetBackground( MainFuncKind kind )
	{
		string bgName = string.Empty;
		switch( kind )
		{
			case MainFuncKind.Home: bgName = "BG_for_UI"; break;
			case MainFuncKind.Team: bgName = "UI_bg_player"; break;
			case MainFuncKind.Town: bgName = "BG_VILLAGE"; break;
			case MainFuncKind.Contest: bgName = "BG_PVP"; break;
			case MainFuncKind.Activity: bgName = "catalog_BG"; break;
			case MainFuncKind.Store: bgName = "SAINT_PLACE_BG"; break;
		}

		var t = Background.GetComponent<UITexture>();
		if( t )
		{
			AssetLoader.loadUiBackground( bgName , ( texture ) =>
			{
				if ( t )
				{
					t.mainTexture = texture;
				}
			});
			var tw = t.GetComponent< UIWidget >();
			if( tw )
			{
				tw.alpha = 0;
				TweenAlpha.Begin( Background, 0.5f, 1f);
			}
		}
	}

	public static void ShowBackTitle( string title = "" )
	{
		instance.showBackTitle = true;
		if( !string.IsNullOrEmpty( title ) )
		{
			instance.labelTitle.text = title;
			instance.labelTitleOutline.text = title;
		}
		// Slides the bar to y 430 and keeps its x; the collider is enabled only when the tween
		// ends, so back cannot be clicked mid-slide.
		TweenParms pData = new TweenParms().Ease( EaseType.EaseInOutBack, 0.5f ).Prop("localPosition", new Vector3( instance.backTitleRoot.transform.localPosition.x, 430f, 0f ) ).OnComplete( () =>
		{
			var box = instance.backTitleRoot.GetComponentInChildren< BoxCollider >();
			if( box )
				box.enabled = true;
		} );
		HOTween.To ( instance.backTitleRoot.transform, 0.5f, pData );
	}

	public static void HideBackTitle( Action callback = null )
	{
		if( !instance.showBackTitle )
		{
			if( callback != null ) callback();
			return;
		}

		instance.showBackTitle = false;

		// The collider is disabled before the bar slides up to y 800, and the callback runs only
		// when that tween completes.
		var box = instance.backTitleRoot.GetComponentInChildren< BoxCollider >();
		if( box )
			box.enabled = false;

		TweenParms pData = new TweenParms().Ease( EaseType.EaseInOutBack, 0.5f ).Prop("localPosition", new Vector3( instance.backTitleRoot.transform.localPosition.x, 800f, 0f ) ).OnComplete( () =>
		{
			if( callback != null ) callback();
		} );
		instance.backTitleTweener = HOTween.To ( instance.backTitleRoot.transform, 0.5f, pData );
	}

	Tweener backTitleTweener;

	/// <summary>
	/// For a pushed view with a title, any shown title is hidden first and then shown again with
	/// the new text; an empty title leaves the bar hidden.
	/// </summary>
	void OnPushView( IView view )
	{
		var title = view.GetTitle();
		if( showBackTitle )
			HideBackTitle( () =>
			{
				if( !string.IsNullOrEmpty( title ) )
					ShowBackTitle( view.GetTitle() );
			} );
		else
		{
			if( !string.IsNullOrEmpty( title ) )
				ShowBackTitle( view.GetTitle() );
		}
	}

	void OnPopView()
	{
		// After a pop, an empty stack goes back to Home; otherwise the top view shows its own
		// title and itself.
		System.Action backView = () =>
		{
			if( ViewManager.instance.Count == 0 )
				SwitchPage( MainFuncKind.Home );
			else
			{
				var toview = ViewManager.instance.GetTopView();
				if( toview != null )
				{
					var title = toview.GetTitle();
					if( !string.IsNullOrEmpty( title ) ) toview.ShowBackTitle( title );
					toview.Show();
				}
			}
		};

		if( showBackTitle )
			HideBackTitle( () => { backView(); } );
		else
			backView();
	}

	/// <summary>
	/// Back is passed to the top view's Back; with an empty stack nothing happens.
	/// </summary>
	void OnBack(GameObject g)
	{
		App.playSound( AudioBox.instance.BackBtnSound );
		var currentView = ViewManager.instance.GetTopView();
		if( currentView != null ) currentView.Back();
	}

	void OnPlayerInfoClick( GameObject obj )
	{
		// Only one popup exists while the reference lives; once the popup destroys itself, Unity's
		// null comparison on the destroyed object lets a new one open.
		if(PlayerInfoViewLink == null)
		{
			PlayerInfoViewLink = PlayerInfoView.CreatePlayerInfoView();
		}
	}

	public void ShowActivitiesRecommendSale()
	{
		if(DataStore.player.RecommendSaleEvent == null)
			return;

		RecommendSaleInfo info = DataStore.player.RecommendSaleEvent;
		// The event is cleared before the prefab loads, so it is shown at most once even if
		// loading fails.
		DataStore.player.RecommendSaleEvent = null;

		GameObject prefabRes = null;

		switch(info.type)
		{
		case RecommendSaleType.SALE_ITEM:
			prefabRes = Resources.Load ("UI/Activities/ActivitiesRecommendSaleItem") as GameObject; break;
		case RecommendSaleType.SALE_HERO:
			prefabRes = Resources.Load ("UI/Activities/ActivitiesRecommendSaleHero") as GameObject; break;
		case RecommendSaleType.TEACH_EXP:
			prefabRes = Resources.Load ("UI/Activities/ActivitiesRecommendSaleTeach") as GameObject; break;
		}

		if(prefabRes == null)
		{
			DataStore.player.RecommendSaleEvent = null;
			Util.LogError("could not Activities prefab");
			return;
		}

		GameObject panel = ShowAtActivityPanel(prefabRes);
		var link = panel.GetComponent<ActivitiesRecommendSale>();

		link.Init(ActivitiesRecommendSale.ActiveState.AfterFight, info, true);

		// A purchase removes the sale from the player's list, hides the activity panel and
		// destroys the popup.
		System.Action BuySuccess = () =>
		{
			DataStore.player.RecommendSaleList.Remove( info );
			NGUITools.SetActive( ActivityPanel.cachedGameObject, false );
			NGUITools.DestroyImmediate(panel);
		};

		switch(info.type)
		{
		case RecommendSaleType.SALE_ITEM:
			// Item and hero sales buy through BuyItem; tapping the icon hides the panel and opens
			// a detail hint whose exit shows the panel again.
			link.BtnBuyAct += () => { link.BuyItem(info, () => { BuySuccess(); } ); };
			link.IconAct += () =>
			{
				NGUITools.SetActive(ActivityPanel.gameObject, false);
				ShowSmallBtn(false);
				System.Action exit = () =>
				{
					NGUITools.SetActive(ActivityPanel.gameObject, true);
				};
				ItemHintView.CreateShowDataByID(info.Id, 1, 0, exit);
			};
			break;
		case RecommendSaleType.SALE_HERO:
			link.BtnBuyAct += () => { link.BuyItem(info, () => { BuySuccess(); } ); };
			link.IconAct += () =>
			{
				NGUITools.SetActive(ActivityPanel.gameObject, false);
				ShowSmallBtn(false);
				System.Action exit = () =>
				{
					NGUITools.SetActive(ActivityPanel.gameObject, true);
				};
				CardDetailHint.CreateShowDataByID(info.Id, 0, 1, exit);
			};
			break;
		case RecommendSaleType.TEACH_EXP:
			// Experience offers take a normal and a double claim, and both finish through
			// BuySuccess.
			link.BtnBuyAct += () => { link.GetExp(info, false, () => { BuySuccess(); } ); };
			link.BtnDoubleAct += () => { link.GetExp(info, true, () => { BuySuccess(); } ); };
			break;
		}

		// Yes closes and destroys the popup but leaves the sale in the list.
		link.BtnYesAct += () =>
		{
			NGUITools.SetActive( ActivityPanel.cachedGameObject, false );
			NGUITools.DestroyImmediate(panel);
		};
	}

	/// <summary>
	/// Activates ActivityPanel, adds the prefab under it and sets each nested panel one depth above
	/// it with the same sorting order so it draws on top.
	/// </summary>
	public GameObject ShowAtActivityPanel(GameObject prefab)
	{
		NGUITools.SetActive( ActivityPanel.cachedGameObject, true );
		var instPrefab = NGUITools.AddChild( ActivityPanel.cachedGameObject, prefab );
		var uipanels = instPrefab.GetComponentsInChildren<UIPanel>();
		for ( int i = 0 ; i < uipanels.Length ; i++ )
		{
			uipanels[i].depth = ActivityPanel.depth+1;
			uipanels[i].sortingOrder = ActivityPanel.sortingOrder;
		}
		return instPrefab;
	}

	public void CloseActivityPanel()
	{
		NGUITools.SetActive( ActivityPanel.cachedGameObject, false );
	}

	/// <summary>
	/// Each badge check hides its badge first and shows it again only when RemindManager reports
	/// something.
	/// </summary>
	void CheckRemind_Mail()
	{
		NGUITools.SetActive( RemindMail, false );
		if( RemindManager.instance.CheckMail(MailList) ) NGUITools.SetActive(RemindMail, true);
	}

	void CheckRemind_Recommend()
	{
		NGUITools.SetActive( RemindRecommend, false );
		if( RemindManager.instance.CheckRecommendSale() ) NGUITools.SetActive(RemindRecommend, true);
	}

	void CheckRemind_Present()
	{
		NGUITools.SetActive( RemindPresent, false );
		if( RemindManager.instance.CheckPresent() ) NGUITools.SetActive(RemindPresent, true);

	}

	/// <summary>
	/// Also returns whether the badge is shown, since the contest view calls it through
	/// OnUpdateContestBtn.
	/// </summary>
	bool CheckRemind_Contest()
	{
		NGUITools.SetActive(instance.RemindContest, false);
		if(RemindManager.instance.CheckPvpRemind())
		{
			NGUITools.SetActive(instance.RemindContest, true);
			return true;
		}
		return false;
	}

	void CheckRemind_Activity()
	{
		NGUITools.SetActive( instance.RemindActivity, false );
		if( RemindManager.instance.CheckAllActivitiesRemind() )
			NGUITools.SetActive( instance.RemindActivity, true );
	}
	#endregion
}
