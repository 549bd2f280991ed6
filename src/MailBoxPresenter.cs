/*
 * Sits between an IMailBoxView and an IMailBoxRepository. SetMailList asks the view for one row
 * per mail and fills each one through SetChildData. Row buttons call the repository, whose
 * continuations remove the row from the view and from mMailList, which keeps the two in step. Init
 * is a coroutine run by the view: it waits for the background texture before setting the title and
 * background.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class MailBoxPresenter
{
	private IMailBoxView view;
	private IMailBoxRepository repository;

	/// <summary>
	/// With no repository given, the presenter uses the server-backed MailBoxRepository.
	/// </summary>
	public MailBoxPresenter(IMailBoxView view) : this(view, new MailBoxRepository()) { }

	private List<MailInfo> mMailList = new List<MailInfo>();

	public MailBoxPresenter(IMailBoxView view, IMailBoxRepository repository)
	{
		this.view = view;
		this.repository = repository;
	}

	public IEnumerator Init()
	{
		bool backgroundLoaded = false;
		AssetLoader.loadUiBackground("UI_bg_player", (texture) => {
			backgroundLoaded = true;
		});

		// Polls once per frame until the loader callback fires. One more frame then passes before
		// the view is updated.
		while (!backgroundLoaded) { 
			yield return null; 
		}

		yield return null;

		view.SetTitle(GlobalString.Title_MailBox);
		view.ChangeBackground("UI_bg_player");
	}

	public void SetMailList(List<MailInfo> mails)
	{
		// The given list object itself is kept, so the removals below act on it.
		mMailList = mails;
		// A null or empty list disables Claim All and creates no rows.
		if (mails == null || mails.Count == 0)
		{
			view.SetClaimAllBtnEnable(false);
			return;
		}

		for (int MailIdx = 0; MailIdx < mails.Count; MailIdx++)
		{
			view.CreateMailChild(MailIdx, mails[MailIdx], SetChildData);
		}
	}

	private void SetChildData(MailBoxChild child, MailInfo mailInfo)
	{
		child.mailInfo = mailInfo;
		child.TitleLbl.text = mailInfo.Title;
		child.DescLbl.text = mailInfo.Desc;
		DateTime time = Util.longToDateTime(mailInfo.SendTime);
		// The month and day are zero-padded to two digits, so month 3 and day 7 show as "03" and
		// "07".
		child.DateTimeLbl.text = string.Format("{0}/{1:d2}/{2:d2}", time.Year, time.Month, time.Day);
		// Content 0 means no attached item, so the button deletes the mail. Any other value is an
		// item id, and the button claims it.
		if (mailInfo.Content == 0)
		{
			child.ClaimBtnLbl.text = GlobalString.Button_Delete;
			child.BtnAct += OnDeleteClick;

			child.ItemNameLbl.text = string.Empty;
			ResourceMgr.SetEmptyIcon(child.IconSp);
			CardDataController.SetFrame(eFrameSpKind.item, 0, child.IconFrame);
		}
		else
		{
			child.ClaimBtnLbl.text = GlobalString.Text_Claim;
			child.BtnAct += OnClaimClick;

			ItemData itemData = DataStore.GetItemData(mailInfo.Content);
			// An item id with no data still shows its count, such as " x5", with an empty icon and
			// no hint handler.
			if (itemData == null)
			{
				child.ItemNameLbl.text = " x" + mailInfo.Num;
				CardDataController.SetFrame(eFrameSpKind.item, 0, child.IconFrame);
				ResourceMgr.SetEmptyIcon(child.IconSp);
			}
			else
			{
				child.ItemNameLbl.text = itemData.Name + " x" + mailInfo.Num;
				CardDataController.SetItemTextureWithFrame(itemData, child.IconSp, child.IconFrame);
				child.ItemID = itemData.ID;
				child.HintAct = (ItemID) => 
				{
					CardDataController.ShowItemHint(ItemID, 1, 0);
				};
			}
		}
	}

	private void OnClaimClick(MailInfo mailInfo)
	{
		repository.SendClainMail(mailInfo._id, () => {
			view.DelTargetChild(mailInfo._id);
			mMailList.Remove(mailInfo);
			// Claim All stays enabled only while mails remain. Deleting a mail does not update it.
			view.SetClaimAllBtnEnable(mMailList.Count > 0);
			if (mailInfo.Kind == eMailType.MT_SMALL_MONTH_CARD)
			{
				int days = RemindManager.instance.GetMonthCardReminderDays(DataStore.player.SmallMonthCardInfo);
				// After a month-card mail is claimed, a purchase reminder opens when the remaining
				// days are 1 to 3.
				if (days > 0 && days <= 3)
				{
					MonthCardRemindBuyUI.Create(eMonthCardKind.MC_SMALL);
				}
			}
			else if (mailInfo.Kind == eMailType.MT_BIG_MONTH_CARD)
			{
				int days = RemindManager.instance.GetMonthCardReminderDays(DataStore.player.HugeMonthCardInfo);
				if (days > 0 && days <= 3)
				{
					MonthCardRemindBuyUI.Create(eMonthCardKind.MC_BIG);
				}
			}
		});
	}

	private void OnDeleteClick(MailInfo mailInfo)
	{
		repository.SendDeleteMail(mailInfo._id, () => {
			view.DelTargetChild(mailInfo._id);
			mMailList.Remove(mailInfo);
		});
	}

	public void OnClaimAllClick()
	{
		repository.SendClainAll(() => {
			// All rows and list entries are cleared only after the server confirms. The Claim All
			// button state is left as it is.
			view.DelAllChild();
			mMailList.Clear();
		});
	}
}
