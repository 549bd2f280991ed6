/*
 * Fills the month-card reminder popup for either the small or the big card. The constructor runs
 * Init immediately, so the view shows the simple message with text chosen by card kind, including
 * the remaining reminder days. The handlers then switch to the detail group, switch back, or open
 * the store's charge page.
 */
using UnityEngine;

public class MonthCardRemindBuyPresenter
{
	IMonthCardRemindBuyUI view;
	IStoreRepository repository;
	eMonthCardKind monthCardKind;
	public MonthCardRemindBuyPresenter(IMonthCardRemindBuyUI view, eMonthCardKind monthCardKind)
	{
		this.view = view;
		this.monthCardKind = monthCardKind;
		repository = new StoreRepository ();
		Init ();

	}
	void Init()
	{
        view.SetDetailGroupActive(false);
        // Stays 0 for a card kind not listed below, so the message then shows zero days.
        int reminder = 0;
		switch (monthCardKind) 
		{
		case eMonthCardKind.MC_SMALL:
			view.SetDetailInfoLabel (GlobalString.Text_MonthDetailIntro1);
			reminder = RemindManager.instance.GetMonthCardReminderDays (DataStore.player.SmallMonthCardInfo);
			view.SetSimpleRBtnLable(GlobalString.Button_JumpTo);
			break;
		case eMonthCardKind.MC_BIG:
            view.SetDetailInfoLabel(GlobalString.Text_MonthDetailIntro2);
            reminder = RemindManager.instance.GetMonthCardReminderDays(DataStore.player.HugeMonthCardInfo);
            view.SetSimpleRBtnLable(GlobalString.Button_JumpTo);
            break;
		}
        view.SetSimpleMsgLabel(string.Format(GlobalString.Text_OpenMonthCardDetailInfo, reminder));
    }
    public void OnShowDetailInfo()
    {
        view.SetDetailGroupActive(true);
    }
    public void OnCloseDetailInfo()
    {
        view.SetDetailGroupActive(false);
    }
    public void OnBuyMonthCard()
    {
		// Only opens the charge page. The popup closes itself after raising the buy event.
		StoreView.CreateChargePage (false, false);
    }

}
