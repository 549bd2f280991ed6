/*
 * Presenter for the catalog screen. Init waits for the background texture, then sets the title and
 * background and schedules OnShow. OnShow fills the point label, checks the update reminder and
 * shows the current tab's cards. mCurTabKind is static, so reopening the screen shows the last
 * chosen tab, with 1 as the default.
 */
using UnityEngine;
using System.Collections;

public class IllustrationsPresenter
{
	public static int mCurTabKind = 1;

	private IIllustrationsRepository repository;
	private IIllustrationsView view;

	/// <summary>
	/// Uses a new IllustrationsRepository when none is supplied.
	/// </summary>
	public IllustrationsPresenter(IIllustrationsView view) : 
	this(view, new IllustrationsRepository()){}

	public IllustrationsPresenter(IIllustrationsView view, IIllustrationsRepository repository){
		this.view = view;
		this.repository = repository;
	}

	public IEnumerator Init(){
		bool backgroundLoaded = false;
		AssetLoader.loadUiBackground("catalog_BG", (Texture2D texture) => {
			backgroundLoaded = true;
		});
		
		// Wait for background image load.
		while (!backgroundLoaded) {
			yield return null;
		}
		// One more frame passes after the texture arrives before the view is updated.
		yield return null;
		
		view.SetTitle (GlobalString.Button_Dictionary);
		view.ChangeBackground ("catalog_BG");
		App.runAtNextFrame (OnShow);
	}

	public void OnShow(){		
		view.SetCurPointLbl (repository.GetAllPointNum().ToString());
		view.CheckUpdateRemind ();
		ShowCurTabPage ();
	}

	public void OnTabChange(int star){
		mCurTabKind = star;
		ShowCurTabPage ();
	}

	public void OnRewardPointUI(){
		view.SetUIActive (false);
		IllustrationsRewardView.CreateRewardView ();
	}

	public void ShowCurTabPage(){
		view.SetTabInfo (mCurTabKind);
		view.ShowSubChild (repository.GetRankCardData (mCurTabKind));
	}
}
