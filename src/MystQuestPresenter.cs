/*
 * Shows the open mystery quests on a quest view. Init loads the adventure background behind a
 * loading icon, then fills the view from the repository and shows it. The view's pick, back and
 * show events, wired in the constructor, drive everything after that.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Drives the quest screen as the list of mystery quests (explore stages): picking one opens its stage
/// detail when the SP suffices (explore stages have no challenge count).
/// </summary>
public class MystQuestPresenter
{
	IQuestView mView;
	MystQuestRepository repository;

	public MystQuestPresenter(IQuestView view, MystQuestRepository repository)
	{
		mView = view;
		mView.OnPickQuest += PickQuest;
		mView.OnBack += Back;
		mView.OnShow += ShowQuests;
		this.repository = repository;
	}

	public IEnumerator Init()
	{
		LoadingTransition.ShowLoadingIcon(true, false);
		IEnumerator wait = AssetLoader.waitGroupComplete(new CallbackGroup().add<string, Texture2D>(AssetLoader.loadStageBackground, "UI_BG_ADVENTURE", t => t != null));
		while (wait.MoveNext())
			yield return wait.Current;
		yield return null;
		LoadingTransition.ShowLoadingIcon(false, false);

		mView.SetTitle(GlobalString.ExploreMystQuest);
		mView.SetBackground("UI_BG_ADVENTURE");
		mView.ShowGetRewardBtn(false);
		mView.ClearQuests();
		mView.AddQuests(QuestPageType.Explore, repository.GetQuestStageDatas());
		ShowQuests();
	}

	void ShowQuests()
	{
		mView.ShowPages(false);
		mView.ShowUIRoot(null);
		mView.ShowQuests(null);
	}

	void PickQuest(int stageID)
	{
		QuestStageData stageData = DataStore.GetQuestStageData(stageID);
		if (stageData == null)
			return;
		// With too little SP the recover dialog opens instead of the detail; for example, SP 4
		// against a cost of 5.
		if (DataStore.player.SP < stageData.Cost)
		{
			RecoverDialogView.CreateRecoerSp();
			return;
		}
		mView.HideBackTitle();
		mView.HideQuests(null);
		// The stage detail is created only after the UI root has finished hiding, through its
		// callback.
		mView.HideUIRoot(() => QuestStageDetailView.Create(stageID, QuestPageType.Explore));
	}

	void Back()
	{
		mView.SetFromBg();
		mView.Close();
	}
}
