/*
 * Each static Create method picks a Recover kind and passes it to Show, which instantiates the
 * dialog and wires both events to that repository before Start runs. Start builds the View, binds
 * the buttons and raises OnShowAct, which fills in the cost, the purchases left, the restored
 * amount and the OK state. OnOKAct checks the count and the coins again when clicked, then sends
 * the purchase. A successful server reply closes the dialog through the repository's
 * OnSendSuccess. Recover reads DataStore.player and the tables on every call, so each number
 * reflects the state at the moment it is asked for.
 */
using System;
using UnityEngine;

/// <summary>
/// Buys back stamina (SP), a stage's challenges, exploration points or PvP matches with store coins:
/// the price of the next purchase (RecoverData by the day's purchase count), the purchases left today
/// and what is restored. OK buys when purchases are left and the coins suffice.
/// </summary>
public class RecoverDialogView : MonoBehaviour, IRecoerDialogView
{
	public UILabel CostLbl;
	public UILabel ChargeCountLbl;
	public UILabel RecoverValueLbl;
	public GameObject OKBtn;
	public GameObject CancelBtn;

	public event Func<bool> OnOKAct;
	public event Action OnShowAct;

	IView view;

	public static void CreateRecoerSp()
	{
		Show(new Recover(Recover.Kind.SP, 0));
	}

	public static void CreateRecoverQuestCnt(int stageID)
	{
		Show(new Recover(Recover.Kind.QuestCount, stageID));
	}

	public static void CreateRecoerExplore()
	{
		Show(new Recover(Recover.Kind.Explore, 0));
	}

	public static void CreateRecoerPVP()
	{
		Show(new Recover(Recover.Kind.PVP, 0));
	}

	static void Show(IRecoverDialogRepository repository)
	{
		RecoverDialogView dialog = Util.createUI<RecoverDialogView>("UI/Common/RecoverDialogView");
		if (dialog == null)
			return;
		// The handlers are attached here, after instantiation, and Start runs only after this
		// method returns, so OnShowAct is already set when Start raises it.
		dialog.OnShowAct += () => {
			// left is read once, so the label and the OK button agree; with no purchases left, the
			// label shows the out-of-count text instead of the count.
			bool left = repository.GetChargeCount() > 0;
			dialog.SetCost(repository.GetCost());
			dialog.SetChargeCount(left ? repository.GetChargeCountStr() : repository.GetChargeCountOverStr());
			dialog.SetRecoverValue(repository.GetRecoverValueStr());
			dialog.SetOKBtnEnable(left);
		};
		dialog.OnOKAct += () => {
			// These checks are made again on each click against current data, independent of what
			// OnShowAct displayed.
			if (repository.GetChargeCount() <= 0)
			{
				CentralMsg.ShowMsg(repository.GetNoChargeCountMsg());
				return false;
			}
			// With too few store coins, a message box offers the store's charge page instead of
			// buying.
			if (DataStore.player.StoreCoin < repository.GetCost())
			{
				dialog.ShowMsg_GoToStore(repository.GetNoCoinMsg());
				return false;
			}
			repository.SendOK();
			return true;
		};
		// Only a successful purchase closes the dialog this way; a failed one leaves it open.
		repository.OnSendSuccess += dialog.CloseView;
	}

	void Start()
	{
		view = new View(gameObject);
		// The bool that OnOKAct returns is ignored here; closing is driven by OnSendSuccess.
		UIEventListener.Get(OKBtn).onClick = obj => {
			if (OnOKAct != null)
				OnOKAct();
		};
		UIEventListener.Get(CancelBtn).onClick = obj => CloseView();
		Util.trigger(OnShowAct);
	}

	public void SetCost(int num)
	{
		CostLbl.text = num.ToString();
	}

	public void SetChargeCount(string str)
	{
		ChargeCountLbl.text = str;
	}

	public void SetRecoverValue(string str)
	{
		RecoverValueLbl.text = str;
	}

	public void ShowMsg_GoToStore(string str)
	{
		SimpleMsgBox.ShowMsg(str, () => {
			CloseView();
			StoreView.CreateChargePage();
		}, null, SimpleMsgBox.eMsgStyle.MS_OK_CANCEL);
	}

	public void CloseView()
	{
		view.Close();
	}

	public void SetOKBtnEnable(bool isEnable)
	{
		Util.enableButton(OKBtn, isEnable);
	}

	/// <summary>
	/// What a kind restores and costs. The day's purchase counts are the player's charge counts (a
	/// stage's own buyTimes); the daily limit is the base constant plus the VIP level's addition.
	/// </summary>
	class Recover : IRecoverDialogRepository
	{
		public enum Kind { SP, QuestCount, Explore, PVP }

		public event Action OnSendSuccess;
		Kind kind;
		int stageID;

		public Recover(Kind kind, int stageID)
		{
			this.kind = kind;
			this.stageID = stageID;
		}

		/// <summary>
		/// For a stage, buyTimes counts only when lastBuyTime falls on today's server date, so
		/// purchases from an earlier day read 0.
		/// </summary>
		int Bought()
		{
			PlayerInfo player = DataStore.player;
			switch (kind)
			{
				case Kind.SP: return player.EnergyChargeCount;
				case Kind.Explore: return player.ExploreChargeCount;
				case Kind.PVP: return player.PvpChargeCount;
			}
			QuestInfo quest = player.GetQuestInfo(stageID);
			return quest != null && Util.equalServerDate(quest.lastBuyTime) ? quest.buyTimes : 0;
		}

		/// <summary>
		/// For a stage the limit is int.MaxValue, so GetChargeCount is int.MaxValue minus buyTimes
		/// (2 bought leaves 2147483645) and never reaches zero.
		/// </summary>
		int Limit()
		{
			switch (kind)
			{
				case Kind.SP: return DataStore.GetVIPFuncNum(DataStore.GetConstantTabData(Constant.BUY_RECOVER_AP_BASE), (int)FuncVIPKind.APBUY);
				case Kind.Explore: return DataStore.GetVIPFuncNum(DataStore.GetConstantTabData(Constant.BUY_RECOVER_EP_BASE), (int)FuncVIPKind.EPBUY);
				case Kind.PVP: return DataStore.GetVIPFuncNum(DataStore.GetConstantTabData(Constant.BUY_RECOVER_PVP_BASE), (int)FuncVIPKind.PVPBUY);
			}
			return int.MaxValue;
		}

		public int GetChargeCount()
		{
			// Clamped at 0, so a count above the limit (limit 5, 7 bought) reads 0 rather than -2.
			return Math.Max(0, Limit() - Bought());
		}

		public string GetChargeCountStr()
		{
			// A stage shows only what it bought today, since its limit is int.MaxValue; other
			// kinds show left/limit, e.g. limit 5 with 2 bought gives "3/5".
			return kind == Kind.QuestCount ? Bought().ToString() : string.Format("{0}/{1}", GetChargeCount(), Limit());
		}

		public string GetChargeCountOverStr()
		{
			return GlobalString.OutOfChallengeCount;
		}

		public int GetRecoverValue()
		{
			PlayerInfo player = DataStore.player;
			switch (kind)
			{
				case Kind.SP: return (int)player.MaxSP;
				case Kind.Explore: return (int)player.MaxEP;
				case Kind.QuestCount:
					QuestStageData stage = DataStore.GetQuestStageData(stageID);
					return stage != null ? stage.DailyCount : 0;
			}
			// Only PVP reaches this line; its restored amount comes from the constant table.
			return DataStore.GetConstantTabData(30);
		}

		public string GetRecoverValueStr()
		{
			return "+" + GetRecoverValue();
		}

		public int GetCost()
		{
			// The price row is the next purchase's ordinal, so with 2 bought today the row for 3
			// is used; when there is no such row, the row GetRecoverDataMax returns is used.
			RecoverData data = DataStore.GetRecoverData(Bought() + 1) ?? DataStore.GetRecoverDataMax();
			switch (kind)
			{
				case Kind.SP: return data.SP;
				case Kind.Explore: return data.EP;
				case Kind.PVP: return data.PVP;
			}
			// QuestCount prices come from the Stage column.
			return data.Stage;
		}

		public void SendOK()
		{
			// A non-OK result raises nothing and leaves the dialog open.
			Action<Result> done = result => {
				if (result == Result.OK && OnSendSuccess != null)
					OnSendSuccess();
			};
			switch (kind)
			{
				case Kind.SP: ServerProxy.buySP(done); break;
				case Kind.Explore: ServerProxy.buyExploreTimes(done); break;
				case Kind.PVP: ServerProxy.buyPVPTimes(done); break;
				// QuestCount takes this branch and sends its stageID.
				default: ServerProxy.buyQuestRemainTimes(stageID, done); break;
			}
		}

		public string GetNoCoinMsg()
		{
			return GlobalString.Text_JumpToSavePoint;
		}

		public string GetNoChargeCountMsg()
		{
			return GlobalString.OutOfChallengeCount;
		}

		public bool HasOpenVip()
		{
			return DataStore.OpenVIP;
		}
	}
}
