/*
 * Shows a stage detail panel over the UI root with the stage's name, AP cost, remaining
 * challenges, description, player EXP reward and reward items, plus sweep, enter and close
 * buttons. Create builds the prefab and sets QuestType before SetData, because SetData uses
 * QuestType to decide whether the sweep button shows. Awake wires the buttons and a View whose
 * OnShow refreshes the count and slides the panel from y 1280 down to centre. Both action buttons
 * run CheckCanGo first; sweep clears the stage on the server and shows the result, while the other
 * slides the panel away and starts map play.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Holoville.HOTween;

	public class QuestStageDetailView : MonoBehaviour
	{
		public GameObject SweepBtn;
		public GameObject MercenaryBtn;
		public GameObject CloseBtn;
		public List<ClearRewardItem> rewardItems;
		public List<UISprite> StarSprites;
		public UILabel StageNameLabel;
		public UILabel ChallengeCountLabel;
		public UILabel CostLabel;
		public UILabel PrestigeLabel;
		public UILabel DescriptionLabel;
		/// <summary>
		/// Logs and returns without a panel if the UI root or the prefab is missing; SetData
		/// ignores a null stage.
		/// </summary>
		public static void Create(int stageID, QuestPageType questType = QuestPageType.Story)
		{
			GameObject root = GameObject.Find ("UI Root");
			if (root == null) {
				Util.LogError("UI Root not found.");
				return;
			}

			GameObject prefab = Resources.Load ("UI/Quest/QuestStageDetailPanel") as GameObject;
			if (prefab == null) {
				Util.LogError("could not load QuestStageDetailPanel prefab");
				return;
			}

			GameObject obj = NGUITools.AddChild(root, prefab);
			var v = obj.GetComponent<QuestStageDetailView> ();
			if (v) {
				v.QuestType = questType;
				v.SetData(DataStore.GetQuestStageData(stageID));
			}
		}

		void Awake()
		{
			// Bind Event Handler
			_newbieObject = gameObject.GetComponent<NewbieObject>();
			
			UIEventListener.Get(SweepBtn).onClick += ClickSweep;
			UIEventListener.Get(MercenaryBtn).onClick += ClickMercenary;
			UIEventListener.Get(CloseBtn).onClick += ClickClose;

			// OnShow is hooked to the view so the count refresh and slide-in also run when the
			// view is shown again.
			view = new View(gameObject, String.Empty, null, null);
			view.OnShow += OnShow;
		}
		
		// Use this for initialization
		void Start ()
		{
			// Puts the panel 1280 units up before OnShow tweens it down to the origin.
			transform.localPosition = new Vector3(0.0f, 1280.0f, 0.0f);
			OnShow ();
		}

		void OnShow()
		{
			UpdateData();

			TweenParms parms = new TweenParms()
				.Prop("localPosition", Vector3.zero)
				.Ease(EaseType.EaseInOutBack)
				.OnComplete(()=>{
					// Once the slide-in finishes, the tutorial check runs one frame later unless
					// the player's newbie value is 99.
					if( DataStore.player.newbie != 99){
						App.runAtNextFrame(()=>{
						NewbieView.RunAndCheckNewbie(NewbieUIKind.QuestDetailView, _newbieObject);
					});}
				});				
			HOTween.To (transform, 0.5f, parms);
		}

		bool CheckCanGo()
		{
			if (stageData == null) {
				return false;
			}

			// Explore stages skip the daily count check. Otherwise, no remaining tries or too
			// little SP opens the matching recovery dialog and blocks the action.
			if (QuestType != QuestPageType.Explore && GetChallengeCount() <= 0) {
				RecoverDialogView.CreateRecoverQuestCnt(stageData.ID);
				return false;
			}

			if (DataStore.player.SP < stageData.Cost) {
				RecoverDialogView.CreateRecoerSp();
				return false;
			}

			return true;
		}
		
		void ClickSweep(GameObject g)
		{
			App.playSound(AudioBox.instance.Btn04Sound);
			// STEP "Raids Mode"
			if (!CheckCanGo()) {
				return;
			}

			// Level and SP are saved before the request so the level-up popup can show the values
			// before and after.
			uint OldLv = DataStore.player.Level;
			uint OldAp = DataStore.player.SP;

			ServerProxy.clearQuestInstantly (stageData.ID, (Result result, object data) => {
				if (result == Result.SUCCEED) {
					object objresponse;
					var response = data as Dictionary<string, object>;

					if (response.TryGetValue("exitStageAckData", out objresponse)) {
						var exitStageAckData = Util.convertObject<ExitStageAckData>(objresponse);
						
						// Refreshes the challenge count label after the server has applied the
						// clear.
						UpdateData ();
						
						//show result;
						SweepRewardView.Create(stageData.ID, exitStageAckData);
						//LevelUp UI
						uint newLv = DataStore.player.Level;
						uint maxAp = DataStore.player.MaxSP;
						if(newLv > OldLv)
						{
							LevelUpUI levelUpUI = LevelUpUI.Create (null);
							
							if (levelUpUI)
							{
								levelUpUI.ShowLevelUp (OldLv, newLv, OldAp, maxAp);
								// Places the level-up popup 10 depth units above this panel so it
								// draws in front.
								levelUpUI.GetComponent<UIPanel>().depth = gameObject.GetComponent<UIPanel>().depth+10;
							}
							DataStore.player.notifyChanged();
						}
					}
					PlayDataMgr.Instance.rquireRecommendSale(()=>{
						MainUI.instance.ShowActivitiesRecommendSale();
					});
				} else if (result != Result.ERR_HANDLED) {
					SimpleMsgBox.ShowMsg(result);
				}
			});
		}

		void ClickMercenary(GameObject g)
		{
			App.playSound(AudioBox.instance.Btn04Sound);
			if (!CheckCanGo()) {
				return;
			}

			// A full card bag blocks entry and shows a two-button box; one button jumps to the
			// Team page and runs auto partner.
			if (DataStore.player.Cards.Count >= DataStore.GetCardMaxNum ()) {
				var msg = string.Format (GlobalString.Msg_CardFull, DataStore.player.Cards.Count, DataStore.GetCardMaxNum ());
				SimpleMsgBox.ShowMsg (msg, () => { }, () => {
					MainUI.ChangePage(MainFuncKind.Team);
					TeamMenu.instance.DoAutoPartner();
				}, SimpleMsgBox.eMsgStyle.MS_OK_CANCEL, GlobalString.Button_CharacterView, GlobalString.Ok,false);
				return;
			}

			// The item bag check works the same way, but that button runs the bag action instead.
			if (DataStore.player.Items.Count >= DataStore.GetItemMaxNum ()) {
				var msg = string.Format (GlobalString.Msg_CardFull, DataStore.player.Items.Count, DataStore.GetItemMaxNum ());
				SimpleMsgBox.ShowMsg (msg, () => { }, () => {
					MainUI.ChangePage(MainFuncKind.Team);
					TeamMenu.instance.DoAutoBag();
				}, SimpleMsgBox.eMsgStyle.MS_OK_CANCEL, GlobalString.Button_ItemBackpack, GlobalString.Ok, false);
				return;
			}
			
			// Slides the panel back off screen first, and only then starts map play, clears
			// mercenary data and opens battle preparation.
			HOTween.To (transform, 0.5f, new TweenParms ().Prop ("localPosition", new Vector3(0.0f, 1280.0f, 0.0f)).Ease (EaseType.EaseInOutBack).OnComplete (() => {
				MapPlayDataManager.StartMapPlay(stageData.ID);
				PlayDataMgr.Instance.ClearMercenaryData();
				BattlePrepareUI.CreateShowData();
			}));
		}
		
		void ClickClose(GameObject g)
		{
			App.playSound(AudioBox.instance.Close01Sound);
			view.Close ();
		}

		void UpdateData()
		{
			switch (QuestType) {
			case QuestPageType.Explore:
				// Explore hides the count label, but its text is still updated below.
				NGUITools.SetActive(ChallengeCountLabel.cachedGameObject, false);
				break;
			}
			ChallengeCountLabel.text = string.Format (GlobalString.QuestStageChallengeCount, GetChallengeCount ());
		}

		int GetChallengeCount()
		{
			return DataStore.player.GetStageChallengeCount (stageData.ID);
		}

		public void SetData(QuestStageData stageData)
		{
			if (stageData == null) {
				return;
			}
			this.stageData = stageData;
			
			StageNameLabel.text = stageData.Name;
			CostLabel.text = string.Format (GlobalString.QuestStageAP, stageData.Cost);
			ChallengeCountLabel.text = string.Format (GlobalString.QuestStageChallengeCount, GetChallengeCount ());
			DescriptionLabel.text = stageData.Description;
			PrestigeLabel.text = GlobalString.Text_RewardPlrEXP + stageData.RewardPlrExp.ToString();

			if (stageData.Rewards != null) {
				for (int i = 0; i < stageData.Rewards.Length; ++i) {
					ItemData itemData = DataStore.GetItemData(stageData.Rewards[i]);
					// Rewards beyond the available slots, or with no item data, are skipped,
					// leaving those slots as they were.
					if (itemData != null && i < rewardItems.Count) {
						var v = rewardItems [i].GetComponent<ClearRewardItem> ();
						v.SetData(itemData);
						rewardItems[i].gameObject.SetActive(true);
						v.HintAct = (int ItemID) => {
							ItemHintView.CreateShowDataByID(ItemID, 1, 0, null, false);
						};
					}
				}
			}
			// Activity and Explore stages hide sweep; otherwise sweep is enabled only with the VIP
			// raids function and a rank of 3 on this stage.
			if (QuestType == QuestPageType.Activity || QuestType == QuestPageType.Explore) {
				NGUITools.SetActive(SweepBtn, false);
			} else {
				var uiButton = SweepBtn.GetComponent<UIButton>();
				
				QuestInfo questInfo = DataStore.player.GetQuestInfo(stageData.ID);
				if (questInfo != null) {
					bool isVIP = DataStore.HasVIPFunction(DataStore.VipFuncType.RaidsFunction);
					if (isVIP && questInfo.rank == 3) {
						uiButton.isEnabled = true;
					} else {
						uiButton.isEnabled = false;
					}
				} else {
					uiButton.isEnabled = false;
				}
			}
		}

		void OnRewardItemClick(GameObject g)
		{
			// Objects without a ClearRewardItem component are ignored.
			var _clearRewardItem = g.GetComponent<ClearRewardItem>();
			if( _clearRewardItem != null)
			{
				ItemHintView.CreateShowDataByID(_clearRewardItem.ItemID, 1, 0, null, false);
			}
		}
		
		private IView view;
		private NewbieObject _newbieObject;
		/// <summary>
		/// Set by Create before SetData so the sweep button and count label follow the page kind.
		/// </summary>
		private QuestPageType QuestType;
		private QuestStageData stageData;
	}
