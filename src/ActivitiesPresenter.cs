/*
 * Builds and wires the activities screen. Init queues background music and texture loads in a
 * CallbackGroup, waits for them, then has the view create one child per activity tab, with
 * SetBelowChildObj as the per-child setup callback. SetBelowChildObj switches on the tab's
 * Function code to pick a component type and a Set*Child method, which fills labels and textures
 * and attaches button handlers. The handlers send requests through the repository or ServerProxy;
 * their success callbacks refresh the affected widgets and usually invoke the caller's
 * UpdateRemindAct. List-style tabs also build grid rows from DataStore tables and, one frame
 * later, center the scroll view on the first row whose reward can be claimed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActivitiesPresenter
{
	/// <summary>
	/// Creates the child objects and grid rows, shows detail popups and toggles the whole UI; every
	/// Set*SubChild method builds its rows through it.
	/// </summary>
	private IActivitiesView view;

	/// <summary>
	/// Supplies the tab list, player progress checks and all Send_* requests; every state check in
	/// the *RenewInfo methods goes through it.
	/// </summary>
	private IActivitiesRepository repository;

	/// <summary>
	/// Chains to the two-argument constructor with a new ActivitiesRepository, so a different
	/// IActivitiesRepository can only be supplied through the other overload.
	/// </summary>
	public ActivitiesPresenter(IActivitiesView view) : this(view, new ActivitiesRepository())
	{
	}

	public ActivitiesPresenter(IActivitiesView view, IActivitiesRepository repository)
	{
		this.view = view;
		this.repository = repository;
	}

	/// <summary>
	/// Exposes the same repository instance the presenter uses, so outside code reads the same
	/// state.
	/// </summary>
	public IActivitiesRepository Repository
	{
		get
		{
			return this.repository;
		}
	}

	/// <summary>
	/// Coroutine, so it must be driven by a coroutine runner. The loading icon is shown first and
	/// hidden only after the view has created its children, which happens once every queued asset
	/// request has completed.
	/// </summary>
	public IEnumerator Init()
	{
		LoadingTransition.ShowLoadingIcon(true, false);
		CallbackGroup group = new CallbackGroup();
		List<SaleEventTabData> activities = this.repository.GetActivitiesKindList();
		string bgmStr = "UI_Level_Events";
		// The music load joins the group only when App.CheckMusic returns false for this name;
		// otherwise the group holds only textures.
		if (!App.CheckMusic(bgmStr))
		{
			// Each callback given to group.add returns whether its load produced an asset; this
			// one also plays the clip as soon as it arrives.
			group.add(new Action<string, Action<AudioClip>>(AssetLoader.loadMusic), bgmStr, delegate (AudioClip clip)
			{
				if (null != clip)
				{
					App.playMusic(clip);
				}
				return clip != null;
			});
		}
		// Queues one background per tab, keyed by data.BG. The Set*Child methods later read these
		// back with AssetLoader.getCachedActivityBackground, which is why children are created
		// only after the wait below.
		activities.ForEach(delegate (SaleEventTabData data)
		{
			group.add(new Action<string, Action<Texture2D>>(AssetLoader.loadActivityBackground), data.BG, (Texture2D t) => t != null);
		});
		// Read back by SetInviteCodeChild through getCachedUiBackground("catalog_BG").
		group.add(new Action<string, Action<Texture2D>>(AssetLoader.loadUiBackground), "catalog_BG", (Texture2D t) => t != null);
		// Drains the wait enumerator by hand and re-yields each of its values, so Init itself
		// stays suspended until the whole group finishes.
		IEnumerator wait = AssetLoader.waitGroupComplete(group);
		while (wait.MoveNext())
		{
			yield return wait.Current;
		}
		// The kind list is fetched from the repository a second time here rather than reusing
		// activities; SetBelowChildObj is handed to the view as the setup callback for each
		// created child.
		this.view.CreateChild(this.repository.GetActivitiesKindList(), new Action<SaleEventTabData, GameObject, ActivitiesBelowData>(this.SetBelowChildObj));
		LoadingTransition.ShowLoadingIcon(false, false);
		yield break;
	}

	/// <summary>
	/// Picks the component and setup method from data.Function. Codes 1, 3, 10 and 11 each have
	/// their own component; 8 is the invite page; 2, 4, 5, 6, 7 and 9 share ActivitiesListObj. Any
	/// other code leaves obj unconfigured. obj must carry the component matching its code, or
	/// GetComponent returns null and the setup method fails.
	/// </summary>
	public void SetBelowChildObj(SaleEventTabData data, GameObject obj, ActivitiesBelowData belowData)
	{
		switch (data.Function)
		{
		case 1:
		{
			ActivitiesMonthCardObj child = obj.GetComponent<ActivitiesMonthCardObj>();
			this.SetMonthCardChild(data, child, belowData.UpdateRemindAct);
			break;
		}
		case 3:
		{
			ActivitiesExchangeObj child2 = obj.GetComponent<ActivitiesExchangeObj>();
			this.SetExchangeChild(data, child2, belowData.UpdateRemindAct);
			break;
		}
		case 8:
		{
			ActivitiesInviteCodeObj inviteChild = obj.GetComponent<ActivitiesInviteCodeObj>();
			// Drags on the invite page are forwarded to the outer scroll view that all pages
			// share, and pageSelectAct resets the page's own scroll position whenever a page is
			// selected.
			inviteChild.DragScrollViewComp.scrollView = belowData.BelowScrollViewComp;
			belowData.pageSelectAct += delegate
			{
				inviteChild.ScrollViewComp.ResetPosition();
			};
			this.SetInviteCodeChild(data, inviteChild, belowData.UpdateRemindAct);
			break;
		}
		// All six list-style codes share ActivitiesListObj; CreateListSubChild later picks the row
		// table by the same Function code.
		case 2:
		case 4:
		case 5:
		case 6:
		case 7:
		case 9:
		{
			ActivitiesListObj listChild = obj.GetComponent<ActivitiesListObj>();
			listChild.DragScrollViewComp.scrollView = belowData.BelowScrollViewComp;
			belowData.pageSelectAct += delegate
			{
				listChild.ScrollViewComp.ResetPosition();
			};
			// The filter overlay starts hidden; the timer handler in SetListChild shows it once
			// the end time has passed.
			listChild.BgFilterObj.SetActive(false);
			listChild.BgFilterDragComp.scrollView = belowData.BelowScrollViewComp;
			this.SetListChild(data, listChild, belowData);
			break;
		}
		case 10:
		{
			ActivitiesAddEnergyObj child3 = obj.GetComponent<ActivitiesAddEnergyObj>();
			this.SetAddEnergyChild(data, child3, belowData.UpdateRemindAct);
			break;
		}
		case 11:
		{
			ActivitiesGiftCodeObj child4 = obj.GetComponent<ActivitiesGiftCodeObj>();
			this.SetGiftCodeChild(data, child4, belowData.UpdateRemindAct);
			break;
		}
		}
	}

	/// <summary>
	/// Fills the static month-card labels from constant-table entries 22 and 23, then sets up both
	/// card sections. The detail handlers are appended with +=, so each call adds one more
	/// subscription to the same child.
	/// </summary>
	private void SetMonthCardChild(SaleEventTabData data, ActivitiesMonthCardObj child, Action UpdateRemindAct)
	{
		child.TitleLbl.text = data.Name;
		child.BgTexture.mainTexture = AssetLoader.getCachedActivityBackground(data.BG);
		child.DailyGetNumLbl1.text = DataStore.GetConstantTabData(22).ToString();
		child.DailyGetNumLbl2.text = DataStore.GetConstantTabData(23).ToString();
		this.SetSmallMonthCardDynamicInfo(child, UpdateRemindAct);
		this.SetHugeMonthCardDynamicInfo(child, UpdateRemindAct);
		child.DetailBtnAct1 += delegate
		{
			this.view.DoOpenDetailIntro(GlobalString.Text_MonthDetailIntro1);
		};
		child.DetailBtnAct2 += delegate
		{
			this.view.DoOpenDetailIntro(GlobalString.Text_MonthDetailIntro2);
		};
	}

	/// <summary>
	/// Sets the small-card widgets from its state. BUYABLE enables the button, clears the
	/// remaining-days text and makes a click send a purchase. ALREADY_BUY enables the button, shows
	/// remaining days and makes a click do nothing. TAKE_REWARD disables the button, shows the
	/// bought text and remaining days and clears the click action. Any other state leaves the
	/// widgets untouched.
	/// </summary>
	private void SetSmallMonthCardDynamicInfo(ActivitiesMonthCardObj child, Action UpdateRemindAct)
	{
		eMonthCardState monthCardState = this.repository.GetMonthCardState(DataStore.player.SmallMonthCardInfo);
		if (monthCardState != eMonthCardState.BUYABLE)
		{
			if (monthCardState != eMonthCardState.ALREADY_BUY)
			{
				if (monthCardState == eMonthCardState.TAKE_REWARD)
				{
					child.BuyBtn1Comp.isEnabled = false;
					child.BuyCostLbl1.text = GlobalString.Text_MonthCardBought;
					child.ReminderDays1.text = string.Format(GlobalString.Text_RemainderOfDays, this.repository.GetMonthCardReminderDays(DataStore.player.SmallMonthCardInfo));
					child.BuyCostAct1 = null;
				}
			}
			else
			{
				child.BuyBtn1Comp.isEnabled = true;
				child.BuyCostLbl1.text = string.Empty;
				child.ReminderDays1.text = string.Format(GlobalString.Text_RemainderOfDays, this.repository.GetMonthCardReminderDays(DataStore.player.SmallMonthCardInfo));
				child.BuyCostAct1 = delegate()
				{
				};
			}
		}
		else
		{
			child.BuyBtn1Comp.isEnabled = true;
			child.BuyCostLbl1.text = string.Empty;
			child.ReminderDays1.text = string.Empty;
			child.BuyCostAct1 = delegate()
			{
				this.repository.Send_BuyMonthCard(eMonthCardKind.MC_SMALL, delegate
				{
					// Re-runs this method on success, so the card reads its state fresh from
					// DataStore.player and moves out of BUYABLE.
					this.SetSmallMonthCardDynamicInfo(child, UpdateRemindAct);
					if (UpdateRemindAct != null)
					{
						UpdateRemindAct();
					}
				});
			};
		}
	}

	/// <summary>
	/// Same three-state handling as SetSmallMonthCardDynamicInfo, applied to the second set of
	/// widgets with HugeMonthCardInfo and eMonthCardKind.MC_BIG.
	/// </summary>
	private void SetHugeMonthCardDynamicInfo(ActivitiesMonthCardObj child, Action UpdateRemindAct)
	{
		eMonthCardState monthCardState = this.repository.GetMonthCardState(DataStore.player.HugeMonthCardInfo);
		if (monthCardState != eMonthCardState.BUYABLE)
		{
			if (monthCardState != eMonthCardState.ALREADY_BUY)
			{
				if (monthCardState == eMonthCardState.TAKE_REWARD)
				{
					child.BuyBtn2Comp.isEnabled = false;
					child.BuyCostLbl2.text = GlobalString.Text_MonthCardBought;
					child.ReminderDays2.text = string.Format(GlobalString.Text_RemainderOfDays, this.repository.GetMonthCardReminderDays(DataStore.player.HugeMonthCardInfo));
					child.BuyCostAct2 = null;
				}
			}
			else
			{
				child.BuyBtn2Comp.isEnabled = true;
				child.BuyCostLbl2.text = string.Empty;
				child.ReminderDays2.text = string.Format(GlobalString.Text_RemainderOfDays, this.repository.GetMonthCardReminderDays(DataStore.player.HugeMonthCardInfo));
				child.BuyCostAct2 = delegate()
				{
				};
			}
		}
		else
		{
			child.BuyBtn2Comp.isEnabled = true;
			child.BuyCostLbl2.text = string.Empty;
			child.ReminderDays2.text = string.Empty;
			child.BuyCostAct2 = delegate()
			{
				this.repository.Send_BuyMonthCard(eMonthCardKind.MC_BIG, delegate
				{
					this.SetHugeMonthCardDynamicInfo(child, UpdateRemindAct);
					if (UpdateRemindAct != null)
					{
						UpdateRemindAct();
					}
				});
			};
		}
	}

	/// <summary>
	/// Refreshes the exchange cost, the level-based payout and the daily counter. Remaining
	/// exchanges are max minus used: max 5 and used 2 give 3 and keep the button enabled; used 5
	/// gives 0 and disables it. A used count above max gives a negative value, which also disables
	/// it.
	/// </summary>
	private void SetExchangeRenewInfo(ActivitiesExchangeObj child)
	{
		int exchangeCoinNum = this.repository.GetExchangeCoinNum();
		child.CostLbl.text = exchangeCoinNum.ToString();
		int maxChargeDailyExchangeNum = this.repository.GetMaxChargeDailyExchangeNum();
		int remainExchangeNum = maxChargeDailyExchangeNum - this.repository.GetChargeDailyExchangeNum();
		child.ExchangeNumLbl.text = DataStore.GetGameCoinExchangeNum(DataStore.player.Level).ToString();
		child.DailyExchangeInfoLbl.text = string.Format(GlobalString.Text_DailyExchangeNum, remainExchangeNum, maxChargeDailyExchangeNum);
		Util.enableButton(child.DailyExchangeBtnComp.gameObject, remainExchangeNum > 0);
	}

	/// <summary>
	/// Fills the exchange page and attaches the charge and exchange handlers. Called once per page;
	/// the handlers are appended with +=.
	/// </summary>
	private void SetExchangeChild(SaleEventTabData data, ActivitiesExchangeObj child, Action UpdateRemindAct)
	{
		child.TitleLbl.text = data.Name;
		child.BgTexture.mainTexture = AssetLoader.getCachedActivityBackground(data.BG);
		// Captured into a local so the async texture callback can test it; Unity's bool conversion
		// on the component is false once it has been destroyed, so a late texture is then dropped.
		UITexture characterTexture = child.CharacterTexture;
		AssetLoader.loadCardTexture("Star1_09_v3", delegate(Texture2D texture)
		{
			if (characterTexture)
			{
				characterTexture.mainTexture = texture;
			}
		});
		// The charge button is shown only while DataStore.OpenVIP is true.
		if (DataStore.OpenVIP)
		{
			child.ChargeBtnObj.SetActive(true);
		}
		else
		{
			child.ChargeBtnObj.SetActive(false);
		}
		this.SetExchangeRenewInfo(child);
		// Opens the store on its charge tab and then hides this UI through the view.
		child.ChargeAct += delegate
		{
			StoreView.CreateChargePage(false, false);
			App.playSound(AudioBox.instance.Btn04Sound);
			StoreView.Create(false);
			StoreView.Instance.DoChargeTab();
			this.view.SetUIActive(false);
		};
		// The coin balance is checked on the client before any request. With cost 10 and StoreCoin
		// 9, only the error sound and message play; with StoreCoin 10 the request is sent, and its
		// success callback refreshes the counters and the remind state.
		child.ExchangeAct += delegate()
		{
			int exchangeCoinNum = this.repository.GetExchangeCoinNum();
			if (DataStore.player.StoreCoin < exchangeCoinNum)
			{
				App.playSound(AudioBox.instance.Error01Sound);
				CentralMsg.ShowMsg(GlobalString.Text_GameCoinNotEnough, null);
			}
			else
			{
				App.playSound(AudioBox.instance.Buy01Sound);
				this.repository.Send_ExchangeCoin(delegate()
				{
					CentralMsg.ShowMsg(GlobalString.Text_SuccessExchange, null);
					this.SetExchangeRenewInfo(child);
					if (UpdateRemindAct != null)
					{
						UpdateRemindAct();
					}
				});
			}
		};
	}

	/// <summary>
	/// Fills the invite page: the player's own code, the invite count and the reward rows. The
	/// code-entry sub-UI starts hidden and is opened only by a condition-1 row in
	/// SetInviteCodeSubChild.
	/// </summary>
	private void SetInviteCodeChild(SaleEventTabData data, ActivitiesInviteCodeObj child, Action UpdateReimindAct)
	{
		child.TitleLbl.text = data.Name;
		child.BgTexture.mainTexture = AssetLoader.getCachedActivityBackground(data.BG);
		child.UpperBgTexture.mainTexture = AssetLoader.getCachedUiBackground("catalog_BG");
		child.SetSubUIActive(false);
		child.InviteCodeLbl.text = this.repository.GetMyInviteCode();
		child.InviteInfoLbl.text = string.Format(GlobalString.Text_CurInviteNum, this.repository.GetInviteCodeNum());
		// A null or empty code is dropped with no request and no message.
		child.CodeOkAct += delegate(string code)
		{
			if (string.IsNullOrEmpty(code))
			{
				return;
			}
			this.repository.Send_InputInviteCode(code, delegate
			{
				CentralMsg.ShowMsg(GlobalString.Text_SuccessEnter, null);
				child.SetSubUIActive(false);
				// RenewAct runs whatever the child stored; the condition-1 row handler registers
				// RenewInviteChildData through SetRenewAct before opening this sub-UI.
				child.RenewAct();
			});
		};
		child.CodeCancelAct += delegate
		{
			child.SetSubUIActive(false);
		};
		this.SetInviteCodeSubChild(this.repository.GetInviteDataList(), child, UpdateReimindAct);
	}

	/// <summary>
	/// Fills a list page and its countdown. An EndTime of 0 marks an endless activity and sets the
	/// label once. Otherwise a handler is added to belowData.act that recomputes the label from
	/// DataStore.serverTime each time act is invoked with a tab.
	/// </summary>
	private void SetListChild(SaleEventTabData data, ActivitiesListObj child, ActivitiesBelowData belowData)
	{
		child.TitleLbl.text = data.Name;
		child.IntroLbl.text = data.Text;
		child.BgTexture.mainTexture = AssetLoader.getCachedActivityBackground(data.BG);
		if (data.EndTime != 0L)
		{
			belowData.act += delegate(SaleEventTabData saleData)
			{
				// serverTime is compared with StartTime as raw longs, then converted with
				// Util.longToDateTime before subtracting from GetEndTime().
				if (DataStore.serverTime >= saleData.StartTime)
				{
					DateTime dateTime = Util.longToDateTime(DataStore.serverTime);
					TimeSpan timeSpan;
					timeSpan = saleData.GetEndTime().Subtract(dateTime);
					if (timeSpan.TotalSeconds <= 0.0)
					{
						// Once the time is up, the label switches, the scroll resets and the
						// filter overlay appears. Assigning null to belowData.act removes every
						// handler subscribed to it, not only this one, so the countdown stops.
						child.TimeLbl.text = GlobalString.Text_ActivityIsTimeUp;
						child.ScrollViewComp.ResetPosition();
						child.BgFilterObj.SetActive(true);
						belowData.act = null;
					}
					else
					{
						// Example: a span of 1 day 2:03:04 passes 1, 2, 3, 4. Days carries whole
						// days, so the hours argument stays below 24.
						child.TimeLbl.text = string.Format(GlobalString.Text_TimeCounter, new object[]
						{
							timeSpan.Days,
							timeSpan.Hours,
							timeSpan.Minutes,
							timeSpan.Seconds
						});
					}
				}
				else
				{
					child.TimeLbl.text = GlobalString.Text_ActivityNotOpen;
				}
			};
		}
		else
		{
			child.TimeLbl.text = GlobalString.Text_ActivityEndless;
		}
		this.CreateListSubChild(data, child, belowData.UpdateRemindAct);
	}

	/// <summary>
	/// ResetUI disables the OK button while Util.equalServerDate reports LastGotChickenTime on the
	/// current server date, and enables it otherwise. It runs on setup and again after a successful
	/// claim. Results other than SUCCEEDED change nothing.
	/// </summary>
	private void SetAddEnergyChild(SaleEventTabData data, ActivitiesAddEnergyObj child, Action UpdateRemindAct)
	{
		Action ResetUI = delegate()
		{
			if (Util.equalServerDate(DataStore.player.LastGotChickenTime))
			{
				Util.enableButton(child.OKBtn, false);
			}
			else
			{
				Util.enableButton(child.OKBtn, true);
			}
		};
		AssetLoader.loadCardTexture("Role_03_v3", delegate(Texture2D texture)
		{
			child.CharacterTexture.mainTexture = texture;
		});
		ResetUI();
		child.BgTexture.mainTexture = AssetLoader.getCachedActivityBackground(data.BG);
		// The explanation text is formatted with constant-table entry 49.
		child.ExplainLbl.text = string.Format(GlobalString.Text_ExplainAddEnergy, DataStore.GetConstantTabData(49));
		child.OnOKBtnClick += delegate()
		{
			App.playSound(AudioBox.instance.Sure01Sound);
			ServerProxy.eatChicken(delegate(Result result)
			{
				if (result == Result.SUCCEEDED)
				{
					ResetUI();
					DataStore.player.notifyChanged();
					if (UpdateRemindAct != null)
					{
						UpdateRemindAct();
					}
				}
			});
		};
	}

	/// <summary>
	/// Validates on submit, in order: an EndTime of 0 shows the endless-activity message; a server
	/// time before StartTime shows the not-open message; an empty code does nothing silently. Only
	/// then is the code sent. End time is not checked on the client; a server reason of -4 reports
	/// that case.
	/// </summary>
	private void SetGiftCodeChild(SaleEventTabData data, ActivitiesGiftCodeObj child, Action UpdateRemindAct)
	{
		AssetLoader.loadCardTexture("Star3_36_v1", delegate(Texture2D texture)
		{
			child.CharacterTexture.mainTexture = texture;
		});
		child.TitleLbl.text = data.Name;
		child.BgTexture.mainTexture = AssetLoader.getCachedActivityBackground(data.BG);
		child.CodeSubmitAct += delegate()
		{
			if (data.EndTime != 0L)
			{
				if (DataStore.serverTime >= data.StartTime)
				{
					if (child.GiftCode.value.Length > 0)
					{
						ServerProxy.getGiftCodePresents(child.GiftCode.value, delegate(Result result, object res)
						{
							if (result == Result.SUCCEEDED)
							{
								// On success, the reward hint is shown only when the response
								// holds a GotItems list; the player-changed notice and done
								// message appear either way.
								Dictionary<string, object> dictionary = res as Dictionary<string, object>;
								object obj;
								if (dictionary.TryGetValue("GotItems", out obj))
								{
									List<ItemGroup> list = Util.toList<ItemGroup>(obj as List<object>);
									RewardHintUI.CreateShowData(list);
								}
								DataStore.player.notifyChanged();
								CentralMsg.ShowMsg(GlobalString.getString("Msg_GiftCodeDone"), null);
							}
							else if (result == Result.ERR_REQUEST_FAILED)
							{
								Dictionary<string, object> failure = res as Dictionary<string, object>;
								App.playSound(AudioBox.instance.Error01Sound);
								object reason;
								if (failure.TryGetValue("reason", out reason))
								{
									// Convert.ToInt32 converts whatever boxed numeric type the
									// response holds. Reason codes outside -4 to -1 show no
									// message, only the error sound played above.
									switch (Convert.ToInt32(reason))
									{
									case -4:
										CentralMsg.ShowMsg(GlobalString.getString("Text_ActivityNotOpen"), null);
										break;
									case -3:
										CentralMsg.ShowMsg(GlobalString.getString("Msg_ExpireCode"), null);
										break;
									case -2:
										CentralMsg.ShowMsg(GlobalString.getString("Msg_WrongCode"), null);
										break;
									case -1:
										CentralMsg.ShowMsg(GlobalString.getString("Msg_HadGot"), null);
										break;
									}
								}
							}
						});
					}
				}
				else
				{
					App.playSound(AudioBox.instance.Error01Sound);
					CentralMsg.ShowMsg(GlobalString.getString("Text_ActivityNotOpen"), null);
				}
			}
			else
			{
				App.playSound(AudioBox.instance.Error01Sound);
				CentralMsg.ShowMsg(GlobalString.getString("Text_ActivityEndless"), null);
			}
		};
	}

	/// <summary>
	/// Each list-style Function code reads its own DataStore table keyed by EventIdx. A null table
	/// returns before any rows are built, leaving the page with its header but no rows. Other codes
	/// are ignored.
	/// </summary>
	private void CreateListSubChild(SaleEventTabData data, ActivitiesListObj child, Action UpdateRemindAct)
	{
		switch (data.Function)
		{
		case 2:
		{
			AccumulationDaysChargeSubData[] accumulationDaysChargeTabData = DataStore.GetAccumulationDaysChargeTabData(data.EventIdx);
			if (accumulationDaysChargeTabData == null)
			{
				return;
			}
			this.SetAccumulationDaysChargeSubChild(data.EventIdx, accumulationDaysChargeTabData, child, UpdateRemindAct);
			break;
		}
		case 4:
		{
			LimitedSaleSubData[] limitedSaleTabData = DataStore.GetLimitedSaleTabData(data.EventIdx);
			if (limitedSaleTabData == null)
			{
				return;
			}
			this.SetLimitSaleSubChild(data.EventIdx, limitedSaleTabData, child, UpdateRemindAct);
			break;
		}
		case 5:
		{
			AccumulationChargeSubData[] accumulationChargeTabData = DataStore.GetAccumulationChargeTabData(data.EventIdx);
			if (accumulationChargeTabData == null)
			{
				return;
			}
			this.SetAccumulationChargeSubChild(data.EventIdx, accumulationChargeTabData, child, UpdateRemindAct);
			break;
		}
		case 6:
		{
			ChargeAmountSubData[] chargeAmountTabData = DataStore.GetChargeAmountTabData(data.EventIdx);
			if (chargeAmountTabData == null)
			{
				return;
			}
			this.SetChargeAmountSubChild(data.EventIdx, chargeAmountTabData, child, UpdateRemindAct);
			break;
		}
		case 7:
		{
			ConsumeSubData[] consumeTabData = DataStore.GetConsumeTabData(data.EventIdx);
			if (consumeTabData == null)
			{
				return;
			}
			this.SetConsumeSubChild(data.EventIdx, consumeTabData, child, UpdateRemindAct);
			break;
		}
		case 9:
		{
			AccumulationLoginSubData[] accumulationLoginTabData = DataStore.GetAccumulationLoginTabData(data.EventIdx);
			if (accumulationLoginTabData == null)
			{
				return;
			}
			this.SetAccumulationLoginSubChild(data.EventIdx, accumulationLoginTabData, child, UpdateRemindAct);
			break;
		}
		}
	}

	/// <summary>
	/// Remaining = Quota minus times used, unless Reset is 1 and the repository reports the quota
	/// as reset, which restores the full Quota. Example: Quota 3, used 3 gives 0, so the count
	/// shows red and the button is disabled. When the count is positive but the cost items are
	/// short, the price turns red instead.
	/// </summary>
	private void SetLimitSaleRenewInfo(int eventIdx, LimitedSaleSubData data, ActivitiesSaleChildObj saleChild)
	{
		int num = data.Quota - this.repository.GetLimitedSaleExchangeNum(eventIdx, data.Num);
		if (data.Reset == 1 && this.repository.CheckLimitedSaleResetQuota(eventIdx, data.Num))
		{
			num = data.Quota;
		}
		if (num > 0)
		{
			if (this.repository.CheckLimitedExchangeItemEnough(data))
			{
				saleChild.NumInfoLbl.text = string.Format(GlobalString.Text_ReminderExchangeNum, num);
				Util.enableButton(saleChild.BtnComp.gameObject, true);
				saleChild.TargetNumLbl.text = data.Price.ToString();
			}
			else
			{
				saleChild.NumInfoLbl.text = string.Format(GlobalString.Text_ReminderExchangeNum, num);
				Util.enableButton(saleChild.BtnComp.gameObject, false);
				// NGUI colour markup that renders the price in red.
				saleChild.TargetNumLbl.text = string.Format("[ff0000]{0}[-]", data.Price);
				// This method clears BtnAct when it disables a row but never assigns it;
				// SetLimitSaleSubChild sets the handler after its first call.
				saleChild.BtnAct = null;
			}
		}
		else
		{
			saleChild.NumInfoLbl.text = string.Format(GlobalString.Text_ReminderExchangeNum, string.Format("[ff0000]{0}[-]", num));
			Util.enableButton(saleChild.BtnComp.gameObject, false);
			saleChild.TargetNumLbl.text = data.Price.ToString();
			saleChild.BtnAct = null;
		}
	}

	/// <summary>
	/// Builds the limited-sale rows. The cell height must be set before the view creates the rows.
	/// For each row, the view's callback names the object after Num, links two-way drag to the
	/// outer and inner scroll views, adds the slide sound, and fills the rewards, the cost and the
	/// purchase handler.
	/// </summary>
	private void SetLimitSaleSubChild(int eventIdx, LimitedSaleSubData[] subData, ActivitiesListObj child, Action UpdateRemindAct)
	{
		if (child.GridComp == null)
		{
			return;
		}
		child.GridComp.cellHeight = this.GRID_SALE_HEIGHT;
		child.DaysLbl.text = string.Empty;
		this.view.CreateSaleSubChild<LimitedSaleSubData>(subData, child, delegate(LimitedSaleSubData data, GameObject obj)
		{
			ActivitiesSaleChildObj saleChild = obj.GetComponent<ActivitiesSaleChildObj>();
			obj.name = data.Num.ToString();
			saleChild.BgFrameSp.spriteName = "frame_thin";
			DragTwoWayScrollView component = obj.AddComponent<DragTwoWayScrollView>();
			component.horizontalScrollView = child.DragScrollViewComp.scrollView;
			component.verticalScrollView = child.ScrollViewComp;
			obj.AddComponent<SlideSound>().Init(child.DragScrollViewComp.scrollView, null, AudioBox.instance.Slide03Sound);
			saleChild.ID = data.Num;
			saleChild.NameLbl.text = data.Name;
			saleChild.BtnLbl.text = GlobalString.Button_Exchange;
			this.SetRewardIcons(data.SaleItem, saleChild.ResIconObj, saleChild.ResIconSp, saleChild.ResNumLbl, saleChild.ResNameLbl, saleChild.ResFrameSp);
			int targetID = 0;
			// CoinType 0, 1 and 2 select built-in currencies by fixed prop IDs. Any other value is
			// treated as an item ID; if DataStore has no such item, targetID stays 0 and the cost
			// icon and name are left untouched.
			switch (data.CoinType)
			{
			case 0:
				targetID = 10011001;
				ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, 10011001, saleChild.TargetIconSp);
				saleChild.TargetNameLbl.text = GlobalString.GameCoin;
				break;
			case 1:
				targetID = 10011101;
				ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, 10011101, saleChild.TargetIconSp);
				saleChild.TargetNameLbl.text = GlobalString.StoreCoin;
				break;
			case 2:
				targetID = 10011201;
				ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, 10011201, saleChild.TargetIconSp);
				saleChild.TargetNameLbl.text = GlobalString.PirateCoin;
				break;
			default:
			{
				ItemData itemData = DataStore.GetItemData(data.CoinType);
				if (itemData != ItemData.Null)
				{
					targetID = data.CoinType;
					CardDataController.SetItemTextureWithFrame(itemData, saleChild.TargetIconSp, saleChild.TargetFrameSp, saleChild.TargetNameLbl);
				}
				break;
			}
			}
			this.SetLimitSaleRenewInfo(eventIdx, data, saleChild);
			saleChild.TargetIconAct = delegate()
			{
				CardDataController.ShowItemHint(targetID, 1, 0, null, false);
			};
			saleChild.ResIconAct = delegate(int idx)
			{
				CardDataController.ShowItemHint(data.SaleItem[idx].ID, 1, 0, null, false);
			};
			saleChild.BtnAct = delegate(int ID)
			{
				App.playSound(AudioBox.instance.Buy01Sound);
				this.repository.Send_LimitedSaleExchange(eventIdx, ID, delegate
				{
					this.ShowRewardHintUI(data.SaleItem);
					this.SetLimitSaleRenewInfo(eventIdx, data, saleChild);
					if (UpdateRemindAct != null)
					{
						UpdateRemindAct();
					}
					// After a purchase every row is refreshed, since spending cost items can
					// change whether other rows are affordable. Grid child i is paired with
					// subData[i], so the grid's child order and count must match subData.
					List<Transform> childList = child.GridComp.GetChildList();
					for (int i = 0; i < childList.Count; i++)
					{
						ActivitiesSaleChildObj rowChild = childList[i].GetComponent<ActivitiesSaleChildObj>();
						this.SetLimitSaleRenewInfo(eventIdx, subData[i], rowChild);
					}
				});
			};
		});
	}

	/// <summary>
	/// Loops over the icon slots, not the items. With 4 slots and 2 items, slots 0 and 1 are shown
	/// and 2 and 3 hidden; items beyond the slot count are not shown. A slot whose item ID is
	/// unknown stays active with its count but keeps its old texture. All slot arrays must be at
	/// least sprite.Length long.
	/// </summary>
	private void SetRewardIcons(ItemGroup[] itemGroup, GameObject[] iconObj, UITexture[] sprite, UILabel[] num, UILabel[] name, UISprite[] frame)
	{
		for (int i = 0; i < sprite.Length; i++)
		{
			if (i < itemGroup.Length)
			{
				iconObj[i].SetActive(true);
				num[i].text = itemGroup[i].Num.ToString();
				ItemData itemData = DataStore.GetItemData(itemGroup[i].ID);
				if (itemData != ItemData.Null)
				{
					CardDataController.SetItemTextureWithFrame(itemData, sprite[i], frame[i], name[i]);
				}
			}
			else
			{
				iconObj[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Three states: not reached, with the button disabled; reached and claimable, enabled; reached
	/// and already taken, disabled with the greyed text. Returns true only for the claimable state,
	/// which callers use to choose the row to center on.
	/// </summary>
	private bool SetAccumulationDaysRenewInfo(int eventIdx, AccumulationDaysChargeSubData data, GiftRewardChild rewardChild)
	{
		if (this.repository.CheckAccumulationDayEnough(eventIdx, data.Days))
		{
			if (this.repository.CheckAccumulationDaysReward(eventIdx, data.Days))
			{
				Util.enableButton(rewardChild.BtnComp.gameObject, true);
				rewardChild.BtnLbl.text = GlobalString.Text_GetReward;
				return true;
			}
			Util.enableButton(rewardChild.BtnComp.gameObject, false);
			rewardChild.BtnLbl.text = GlobalString.Text_GotRewardWithGreyColor;
		}
		else
		{
			Util.enableButton(rewardChild.BtnComp.gameObject, false);
			rewardChild.BtnLbl.text = GlobalString.Text_GetReward;
		}
		return false;
	}

	/// <summary>
	/// Builds the accumulated-days rows and shows the current day count. centerOnTrans is set only
	/// if the view runs the row callback before CreateRewardSubChild returns, because
	/// SetScrollCenterOn reads it right after.
	/// </summary>
	private void SetAccumulationDaysChargeSubChild(int eventIdx, AccumulationDaysChargeSubData[] subData, ActivitiesListObj child, Action UpdateRemindAct)
	{
		if (child.GridComp == null)
		{
			return;
		}
		child.GridComp.cellHeight = this.GRID_REWARD_HEIGHT;
		child.DaysLbl.text = string.Format(GlobalString.Text_CurAccumulationDays, this.repository.GetAccumulationDaysNum(eventIdx));
		Transform centerOnTrans = null;
		this.view.CreateRewardSubChild<AccumulationDaysChargeSubData>(subData, child, delegate(AccumulationDaysChargeSubData data, GameObject obj)
		{
			GiftRewardChild rewardChild = obj.GetComponent<GiftRewardChild>();
			obj.name = data.Days.ToString();
			rewardChild.BgFrameSp.spriteName = "frame_thin";
			DragTwoWayScrollView component = obj.AddComponent<DragTwoWayScrollView>();
			component.horizontalScrollView = child.DragScrollViewComp.scrollView;
			component.verticalScrollView = child.ScrollViewComp;
			obj.AddComponent<SlideSound>().Init(child.DragScrollViewComp.scrollView, null, AudioBox.instance.Slide03Sound);
			rewardChild.ID = data.Days;
			rewardChild.Title.text = data.Name;
			rewardChild.NumInfo.text = string.Format(GlobalString.Text_AccumulationDays, data.Days);
			this.SetRewardIcons(data.Reward, rewardChild.IconObj, rewardChild.IconSp, rewardChild.IconNum, rewardChild.IconName, rewardChild.IconFrame);
			// The null check keeps the first claimable row, so with rows for 1, 3 and 7 days where
			// 3 and 7 are claimable, the 3-day row is centered.
			if (this.SetAccumulationDaysRenewInfo(eventIdx, data, rewardChild) && centerOnTrans == null)
			{
				centerOnTrans = obj.transform;
			}
			rewardChild.HintAct = delegate(int idx)
			{
				CardDataController.ShowItemHint(data.Reward[idx].ID, 1, 0, null, false);
			};
			rewardChild.Act = delegate(int ID, GiftRewardChild rewardData)
			{
				App.playSound(AudioBox.instance.Take01Sound);
				this.repository.Send_GetAccumulationDaysReward(eventIdx, ID, delegate
				{
					this.ShowRewardHintUI(data.Reward);
					this.SetAccumulationDaysRenewInfo(eventIdx, data, rewardChild);
					if (UpdateRemindAct != null)
					{
						UpdateRemindAct();
					}
				});
			};
		});
		this.SetScrollCenterOn(child.GridComp.gameObject, centerOnTrans);
	}

	/// <summary>
	/// Same three-state logic as SetAccumulationDaysRenewInfo, keyed by the row's Charge threshold.
	/// </summary>
	private bool SetAccumulatioChargeRenewInfo(int eventIdx, AccumulationChargeSubData data, GiftRewardChild rewardChild)
	{
		if (this.repository.CheckAccumulationChargeEnough(eventIdx, data.Charge))
		{
			if (this.repository.CheckAccumulationChargeReward(eventIdx, data.Charge))
			{
				Util.enableButton(rewardChild.BtnComp.gameObject, true);
				rewardChild.BtnLbl.text = GlobalString.Text_GetReward;
				return true;
			}
			Util.enableButton(rewardChild.BtnComp.gameObject, false);
			rewardChild.BtnLbl.text = GlobalString.Text_GotRewardWithGreyColor;
		}
		else
		{
			Util.enableButton(rewardChild.BtnComp.gameObject, false);
			rewardChild.BtnLbl.text = GlobalString.Text_GetReward;
		}
		return false;
	}

	/// <summary>
	/// Mirrors SetAccumulationDaysChargeSubChild for charge totals. Here Act is appended with +=,
	/// whereas the days and login lists assign it with =.
	/// </summary>
	private void SetAccumulationChargeSubChild(int eventId, AccumulationChargeSubData[] subData, ActivitiesListObj child, Action UpdateRemindAct)
	{
		if (child.GridComp == null)
		{
			return;
		}
		child.GridComp.cellHeight = this.GRID_REWARD_HEIGHT;
		child.DaysLbl.text = string.Format(GlobalString.Text_CurAccumulationCharge, this.repository.GetAccumulationChargeNum(eventId));
		Transform centerOnTrans = null;
		this.view.CreateRewardSubChild<AccumulationChargeSubData>(subData, child, delegate(AccumulationChargeSubData data, GameObject obj)
		{
			GiftRewardChild rewardChild = obj.GetComponent<GiftRewardChild>();
			obj.name = data.Charge.ToString();
			rewardChild.BgFrameSp.spriteName = "frame_thin";
			DragTwoWayScrollView component = obj.AddComponent<DragTwoWayScrollView>();
			component.horizontalScrollView = child.DragScrollViewComp.scrollView;
			component.verticalScrollView = child.ScrollViewComp;
			obj.AddComponent<SlideSound>().Init(child.DragScrollViewComp.scrollView, null, AudioBox.instance.Slide03Sound);
			rewardChild.ID = data.Charge;
			rewardChild.Title.text = data.Name;
			rewardChild.NumInfo.text = string.Format(GlobalString.Text_AccumulationCharge, data.Charge);
			this.SetRewardIcons(data.Reward, rewardChild.IconObj, rewardChild.IconSp, rewardChild.IconNum, rewardChild.IconName, rewardChild.IconFrame);
			if (this.SetAccumulatioChargeRenewInfo(eventId, data, rewardChild) && centerOnTrans == null)
			{
				centerOnTrans = obj.transform;
			}
			rewardChild.HintAct = delegate(int idx)
			{
				CardDataController.ShowItemHint(data.Reward[idx].ID, 1, 0, null, false);
			};
			rewardChild.Act += delegate(int ID, GiftRewardChild rewardData)
			{
				App.playSound(AudioBox.instance.Take01Sound);
				this.repository.Send_AccumulationCharge(eventId, ID, delegate
				{
					this.ShowRewardHintUI(data.Reward);
					this.SetAccumulatioChargeRenewInfo(eventId, data, rewardChild);
					if (UpdateRemindAct != null)
					{
						UpdateRemindAct();
					}
				});
			};
		});
		this.SetScrollCenterOn(child.GridComp.gameObject, centerOnTrans);
	}

	/// <summary>
	/// Same three-state logic, keyed by login Days.
	/// </summary>
	private bool SetAccumulationLoginRenewInfo(int eventid, AccumulationLoginSubData data, GiftRewardChild rewardChild)
	{
		if (this.repository.CheckAccumulationLoginEnough(eventid, data.Days))
		{
			if (this.repository.CheckAccumulationLoginReward(eventid, data.Days))
			{
				Util.enableButton(rewardChild.BtnComp.gameObject, true);
				rewardChild.BtnLbl.text = GlobalString.Text_GetReward;
				return true;
			}
			Util.enableButton(rewardChild.BtnComp.gameObject, false);
			rewardChild.BtnLbl.text = GlobalString.Text_GotRewardWithGreyColor;
		}
		else
		{
			Util.enableButton(rewardChild.BtnComp.gameObject, false);
			rewardChild.BtnLbl.text = GlobalString.Text_GetReward;
		}
		return false;
	}

	/// <summary>
	/// Mirrors SetAccumulationDaysChargeSubChild for login days, using GetAccumulationLoginNum for
	/// the header count.
	/// </summary>
	private void SetAccumulationLoginSubChild(int eventId, AccumulationLoginSubData[] subData, ActivitiesListObj child, Action UpdateRemindAct)
	{
		if (child.GridComp == null)
		{
			return;
		}
		child.GridComp.cellHeight = this.GRID_REWARD_HEIGHT;
		child.DaysLbl.text = string.Format(GlobalString.Text_CurAccumulationDays, this.repository.GetAccumulationLoginNum(eventId));
		Transform centerOnTrans = null;
		this.view.CreateRewardSubChild<AccumulationLoginSubData>(subData, child, delegate(AccumulationLoginSubData data, GameObject obj)
		{
			GiftRewardChild rewardChild = obj.GetComponent<GiftRewardChild>();
			obj.name = data.Days.ToString();
			rewardChild.BgFrameSp.spriteName = "frame_thin";
			DragTwoWayScrollView component = obj.AddComponent<DragTwoWayScrollView>();
			component.horizontalScrollView = child.DragScrollViewComp.scrollView;
			component.verticalScrollView = child.ScrollViewComp;
			obj.AddComponent<SlideSound>().Init(child.DragScrollViewComp.scrollView, null, AudioBox.instance.Slide03Sound);
			rewardChild.ID = data.Days;
			rewardChild.Title.text = data.Name;
			rewardChild.NumInfo.text = string.Format(GlobalString.Text_AccumulationDays, data.Days);
			this.SetRewardIcons(data.Reward, rewardChild.IconObj, rewardChild.IconSp, rewardChild.IconNum, rewardChild.IconName, rewardChild.IconFrame);
			if (this.SetAccumulationLoginRenewInfo(eventId, data, rewardChild) && centerOnTrans == null)
			{
				centerOnTrans = obj.transform;
			}
			rewardChild.HintAct = delegate(int idx)
			{
				CardDataController.ShowItemHint(data.Reward[idx].ID, 1, 0, null, false);
			};
			rewardChild.Act = delegate(int ID, GiftRewardChild rewardData)
			{
				App.playSound(AudioBox.instance.Take01Sound);
				this.repository.Send_AccumulationLogin(eventId, ID, delegate
				{
					this.ShowRewardHintUI(data.Reward);
					this.SetAccumulationLoginRenewInfo(eventId, data, rewardChild);
					if (UpdateRemindAct != null)
					{
						UpdateRemindAct();
					}
				});
			};
		});
		this.SetScrollCenterOn(child.GridComp.gameObject, centerOnTrans);
	}

	/// <summary>
	/// Remaining = Quota minus times claimed; "/{1}" is appended to the format so the label shows
	/// the remainder over Quota. Quota 3 with 1 claimed gives 2 out of 3. The button is enabled
	/// only when that is positive and the repository also reports remaining times above 0. The
	/// label always reads get-reward, never the greyed text.
	/// </summary>
	private bool SetChargeAmountRenewInfo(int eventId, GiftRewardChild rewardChild, ChargeAmountSubData data)
	{
		int num = data.Quota - this.repository.GetChargeAmountGotTimes(eventId, data.Charge);
		rewardChild.NumInfo.text = string.Format(GlobalString.Text_ReminderExchangeNum + "/{1}", num, data.Quota);
		if (num > 0 && this.repository.GetChargeAmountRemainTimes(eventId, data.Charge) > 0)
		{
			Util.enableButton(rewardChild.BtnComp.gameObject, true);
			rewardChild.BtnLbl.text = GlobalString.Text_GetReward;
			return true;
		}
		Util.enableButton(rewardChild.BtnComp.gameObject, false);
		rewardChild.BtnLbl.text = GlobalString.Text_GetReward;
		return false;
	}

	/// <summary>
	/// The header label is cleared; these rows show their counts through SetChargeAmountRenewInfo
	/// instead of a running total.
	/// </summary>
	private void SetChargeAmountSubChild(int eventId, ChargeAmountSubData[] subData, ActivitiesListObj child, Action UpdateRemindAct)
	{
		if (child.GridComp == null)
		{
			return;
		}
		child.GridComp.cellHeight = this.GRID_REWARD_HEIGHT;
		child.DaysLbl.text = string.Empty;
		Transform centerOnTrans = null;
		this.view.CreateRewardSubChild<ChargeAmountSubData>(subData, child, delegate(ChargeAmountSubData data, GameObject obj)
		{
			GiftRewardChild rewardChild = obj.GetComponent<GiftRewardChild>();
			obj.name = data.Charge.ToString();
			rewardChild.BgFrameSp.spriteName = "frame_thin";
			DragTwoWayScrollView component = obj.AddComponent<DragTwoWayScrollView>();
			component.horizontalScrollView = child.DragScrollViewComp.scrollView;
			component.verticalScrollView = child.ScrollViewComp;
			obj.AddComponent<SlideSound>().Init(child.DragScrollViewComp.scrollView, null, AudioBox.instance.Slide03Sound);
			rewardChild.ID = data.Charge;
			rewardChild.Title.text = data.Name;
			this.SetRewardIcons(data.Reward, rewardChild.IconObj, rewardChild.IconSp, rewardChild.IconNum, rewardChild.IconName, rewardChild.IconFrame);
			if (this.SetChargeAmountRenewInfo(eventId, rewardChild, data) && centerOnTrans == null)
			{
				centerOnTrans = obj.transform;
			}
			rewardChild.HintAct = delegate(int idx)
			{
				CardDataController.ShowItemHint(data.Reward[idx].ID, 1, 0, null, false);
			};
			rewardChild.Act = delegate(int ID, GiftRewardChild rewardData)
			{
				App.playSound(AudioBox.instance.Take01Sound);
				this.repository.Send_ChargeAmount(eventId, ID, delegate
				{
					this.ShowRewardHintUI(data.Reward);
					this.SetChargeAmountRenewInfo(eventId, rewardChild, data);
					if (UpdateRemindAct != null)
					{
						UpdateRemindAct();
					}
				});
			};
		});
		this.SetScrollCenterOn(child.GridComp.gameObject, centerOnTrans);
	}

	/// <summary>
	/// Same three-state logic, keyed by the row's Consume threshold.
	/// </summary>
	private bool SetConsumeRenewInfo(int eventId, ConsumeSubData data, GiftRewardChild rewardChild)
	{
		if (this.repository.CheckAccumulationConsumeEnough(eventId, data.Consume))
		{
			if (this.repository.CheckAccumulationConsumeReward(eventId, data.Consume))
			{
				Util.enableButton(rewardChild.BtnComp.gameObject, true);
				rewardChild.BtnLbl.text = GlobalString.Text_GetReward;
				return true;
			}
			Util.enableButton(rewardChild.BtnComp.gameObject, false);
			rewardChild.BtnLbl.text = GlobalString.Text_GotRewardWithGreyColor;
		}
		else
		{
			Util.enableButton(rewardChild.BtnComp.gameObject, false);
			rewardChild.BtnLbl.text = GlobalString.Text_GetReward;
		}
		return false;
	}

	/// <summary>
	/// Mirrors the other reward lists for consumption totals. Act is appended with += here, as in
	/// the charge list.
	/// </summary>
	private void SetConsumeSubChild(int eventId, ConsumeSubData[] subData, ActivitiesListObj child, Action UpdateRemindAct)
	{
		if (child.GridComp == null)
		{
			return;
		}
		child.GridComp.cellHeight = this.GRID_REWARD_HEIGHT;
		child.DaysLbl.text = string.Format(GlobalString.Text_CurAccumulationConsume, this.repository.GetAccumulationConsumeNum(eventId));
		Transform centerOnTrans = null;
		this.view.CreateRewardSubChild<ConsumeSubData>(subData, child, delegate(ConsumeSubData data, GameObject obj)
		{
			GiftRewardChild rewardChild = obj.GetComponent<GiftRewardChild>();
			obj.name = data.Consume.ToString();
			rewardChild.BgFrameSp.spriteName = "frame_thin";
			DragTwoWayScrollView component = obj.AddComponent<DragTwoWayScrollView>();
			component.horizontalScrollView = child.DragScrollViewComp.scrollView;
			component.verticalScrollView = child.ScrollViewComp;
			obj.AddComponent<SlideSound>().Init(child.DragScrollViewComp.scrollView, null, AudioBox.instance.Slide03Sound);
			rewardChild.ID = data.Consume;
			rewardChild.Title.text = data.Name;
			rewardChild.NumInfo.text = string.Format(GlobalString.Text_AccumulationComsume, data.Consume);
			this.SetRewardIcons(data.Reward, rewardChild.IconObj, rewardChild.IconSp, rewardChild.IconNum, rewardChild.IconName, rewardChild.IconFrame);
			if (this.SetConsumeRenewInfo(eventId, data, rewardChild) && centerOnTrans == null)
			{
				centerOnTrans = obj.transform;
			}
			rewardChild.HintAct = delegate(int idx)
			{
				CardDataController.ShowItemHint(data.Reward[idx].ID, 1, 0, null, false);
			};
			rewardChild.Act += delegate(int ID, GiftRewardChild rewardData)
			{
				App.playSound(AudioBox.instance.Take01Sound);
				this.repository.Send_AccumulationConsume(eventId, ID, delegate
				{
					this.ShowRewardHintUI(data.Reward);
					this.SetConsumeRenewInfo(eventId, data, rewardChild);
					if (UpdateRemindAct != null)
					{
						UpdateRemindAct();
					}
				});
			};
		});
		this.SetScrollCenterOn(child.GridComp.gameObject, centerOnTrans);
	}

	/// <summary>
	/// Builds the invite reward rows. Condition 1 rows claim only after the player has entered an
	/// invite code; before that, a click opens the code-entry sub-UI with this row registered for
	/// refresh. Condition 2 rows claim directly, gated by invite count in RenewInviteChildData. A
	/// click on a row with any other Condition does nothing.
	/// </summary>
	private void SetInviteCodeSubChild(InviteTabData[] inviteData, ActivitiesInviteCodeObj child, Action UpdateReimindAct)
	{
		if (child.GridComp == null)
		{
			return;
		}
		this.view.CreateInviteCodeSubChild<InviteTabData>(inviteData, child, delegate(InviteTabData data, GameObject obj)
		{
			InviteCodeChild rewardChild = obj.GetComponent<InviteCodeChild>();
			obj.name = data.ID.ToString();
			DragTwoWayScrollView component = obj.AddComponent<DragTwoWayScrollView>();
			component.horizontalScrollView = child.DragScrollViewComp.scrollView;
			component.verticalScrollView = child.ScrollViewComp;
			obj.AddComponent<SlideSound>().Init(child.DragScrollViewComp.scrollView, null, AudioBox.instance.Slide03Sound);
			rewardChild.inviteData = data;
			rewardChild.NameLbl.text = data.Name;
			rewardChild.IconNum.text = data.RewardItemAmount.ToString();
			rewardChild.BtnAct += delegate(InviteTabData invite)
			{
				if (data.Condition == 1)
				{
					if (this.repository.HadEnteredInviteCode())
					{
						App.playSound(AudioBox.instance.Btn04Sound);
						this.InviteCodeGetReward(data, rewardChild, UpdateReimindAct);
					}
					else
					{
						App.playSound(AudioBox.instance.Take01Sound);
						child.SetRenewAct(data, rewardChild, new Action<InviteTabData, InviteCodeChild>(this.RenewInviteChildData));
						child.SetSubUIActive(true);
					}
				}
				else if (data.Condition == 2)
				{
					App.playSound(AudioBox.instance.Take01Sound);
					this.InviteCodeGetReward(data, rewardChild, UpdateReimindAct);
				}
			};
			ItemData itemData = DataStore.GetItemData(data.RewardItemID);
			if (itemData != ItemData.Null)
			{
				CardDataController.SetItemTextureWithFrame(itemData, rewardChild.IconSp, rewardChild.FrameSp, null);
				rewardChild.IconName.text = itemData.Name;
				rewardChild.ItemID = itemData.ID;
				// OnItemClick looks for InviteCodeChild on IconObj's parent, so IconObj must be a
				// direct child of the row object.
				UIEventListener.Get(rewardChild.IconObj).onClick = new UIEventListener.VoidDelegate(this.OnItemClick);
			}
			this.RenewInviteChildData(data, rewardChild);
		});
	}

	/// <summary>
	/// The request callback carries no item list, so the hint is built from the tab's own reward ID
	/// and amount as a single ItemGroup.
	/// </summary>
	private void InviteCodeGetReward(InviteTabData inviteData, InviteCodeChild child, Action UpdateReimindAct)
	{
		this.repository.Send_InviteGetReward(inviteData, delegate
		{
			ItemGroup itemGroup = new ItemGroup();
			itemGroup.ID = inviteData.RewardItemID;
			itemGroup.Num = inviteData.RewardItemAmount;
			this.ShowRewardHintUI(new ItemGroup[]
			{
				itemGroup
			});
			this.RenewInviteChildData(inviteData, child);
			if (UpdateReimindAct != null)
			{
				UpdateReimindAct();
			}
		});
	}

	/// <summary>
	/// Condition 1: without an entered code, the button stays enabled with the receive-invitation
	/// text; with one, the button is disabled if already claimed and enabled otherwise. Condition
	/// 2: disabled if claimed, else enabled only when Value is at most the invite count, so Value 3
	/// with 2 invites stays disabled.
	/// </summary>
	private void RenewInviteChildData(InviteTabData data, InviteCodeChild child)
	{
		if (data.Condition == 1)
		{
			if (this.repository.HadEnteredInviteCode())
			{
				if (this.repository.CheckInviteCodeReward(data.ID))
				{
					Util.enableButton(child.BtnComp.gameObject, false);
					child.BtnLbl.text = GlobalString.Text_GotRewardWithGreyColor;
				}
				else
				{
					Util.enableButton(child.BtnComp.gameObject, true);
					child.BtnLbl.text = GlobalString.Text_GetReward;
				}
			}
			else
			{
				Util.enableButton(child.BtnComp.gameObject, true);
				child.BtnLbl.text = GlobalString.Text_ReceiveInvitation;
			}
		}
		else if (data.Condition == 2)
		{
			if (this.repository.CheckInviteCodeReward(data.ID))
			{
				Util.enableButton(child.BtnComp.gameObject, false);
				child.BtnLbl.text = GlobalString.Text_GotRewardWithGreyColor;
			}
			else
			{
				Util.enableButton(child.BtnComp.gameObject, data.Value <= this.repository.GetInviteCodeNum());
				child.BtnLbl.text = GlobalString.Text_GetReward;
			}
		}
	}

	/// <summary>
	/// An empty params array returns without showing anything; otherwise the items are copied into
	/// a list in order for RewardHintUI.
	/// </summary>
	private void ShowRewardHintUI(params ItemGroup[] groupAy)
	{
		if (groupAy.Length == 0)
		{
			return;
		}
		List<ItemGroup> list = new List<ItemGroup>();
		for (int i = 0; i < groupAy.Length; i++)
		{
			list.Add(groupAy[i]);
		}
		RewardHintUI.CreateShowData(list);
	}

	/// <summary>
	/// Resolves the row from the clicked icon's parent and shows the hint for the stored ItemID; a
	/// parent without InviteCodeChild is ignored.
	/// </summary>
	private void OnItemClick(GameObject g)
	{
		GameObject gameObject = g.transform.parent.gameObject;
		InviteCodeChild component = gameObject.GetComponent<InviteCodeChild>();
		if (component != null)
		{
			ItemHintView.CreateShowDataByID(component.ItemID, 1, 0, null, false);
		}
	}

	/// <summary>
	/// A null target or null transform, such as a list with no claimable row, returns without
	/// centering. A UICenterOnChild is added when missing. Recenter and CenterOn run on the next
	/// frame rather than immediately, after the current frame's setup has finished.
	/// </summary>
	private void SetScrollCenterOn(GameObject target, Transform centerOnTrans)
	{
		if (target == null || centerOnTrans == null)
		{
			return;
		}
		UICenterOnChild link = target.GetComponent<UICenterOnChild>();
		if (link == null)
		{
			link = target.AddComponent<UICenterOnChild>();
		}
		App.runAtNextFrame(delegate
		{
			link.Recenter();
			link.CenterOn(centerOnTrans);
		});
	}

	/// <summary>
	/// Row heights given to the grid before rows are created; sale rows use 283, reward rows 233.
	/// </summary>
	private float GRID_SALE_HEIGHT = 283f;

	private float GRID_REWARD_HEIGHT = 233f;
}
