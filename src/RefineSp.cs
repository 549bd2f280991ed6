/*
 * CreateShowData instantiates the prefab, builds a card or equipment presenter that drives it
 * through IRefineSp, and stores the presenter's Init coroutine, the enable flag and the exit
 * callback on the component. Start runs after that setup, so the button state, the click handler
 * and the View built with the init coroutine all pick up those values. A button click reaches the
 * presenter through OnRefineSpAct. The back button closes the view and then calls exitAct.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The special refine (a card's upgrade or an equipment's god refine) of one card or equipment: its
/// icon, name and cost, and the button that carries it out, enabled when the materials are there.
/// </summary>
public class RefineSp : MonoBehaviour, IRefineSp
{
	public UITexture BgTexture;
	public UITexture Icon;
	public UISprite IconBg;
	public UISprite IconFrame;
	public GameObject IconBtnPic;
	public UILabel NameLbl;
	public UILabel CostLbl;
	public GameObject RefineSpBtnObj;
	public UILabel RefineSpBtnLbl;

	public event Action OnRefineSpAct;

	IView view;
	IEnumerator init;
	bool enable;
	Action exitAct;
	NewbieObject _newbieObject;

	public static void CreateShowData(int serial, bool isCard, bool enable, Action<int> refineSpAct, Action exitAct = null)
	{
		RefineSp refineSp = Util.createUI<RefineSp>("UI/Card/RefineSp");
		if (refineSp == null)
			return;
		if (isCard)
		{
			CardRefineSpPresenter presenter = new CardRefineSpPresenter(refineSp, serial, refineSpAct);
			refineSp.OnRefineSpAct += presenter.OnRefineSpAct;
			refineSp.init = presenter.Init();
		}
		else
		{
			EquipmentRefineSpPresenter presenter = new EquipmentRefineSpPresenter(refineSp, serial, refineSpAct);
			refineSp.OnRefineSpAct += presenter.OnRefineSpAct;
			refineSp.init = presenter.Init();
		}
		refineSp.enable = enable;
		refineSp.exitAct = exitAct;
	}

	void Start()
	{
		_newbieObject = GetComponent<NewbieObject>();
		Util.enableButton(RefineSpBtnObj, enable);
		UIEventListener.Get(RefineSpBtnObj).onClick = obj => Util.trigger(OnRefineSpAct);
		// SetTitle needs this View, which exists only once Start has run.
		view = new View(gameObject, string.Empty, null, init);
		view.OnBack += () => {
			view.Close();
			Util.trigger(exitAct);
		};
	}

	public void SetTitle(string title)
	{
		view.ShowBackTitle(title);
	}

	public void SetNewbie(NewbieUIKind kind)
	{
		NewbieView.RunAndCheckNewbie(kind, _newbieObject, false, false);
	}

	public void ChangeBackground(string filename)
	{
		BgTexture.mainTexture = AssetLoader.getCachedUiBackground(filename);
	}

	public void SetIconBg(string spName)
	{
		IconBg.spriteName = spName;
	}

	public void SetIconBtnPic(bool IsActive)
	{
		IconBtnPic.SetActive(IsActive);
	}

	public void SetRefineSpBtnLbl(string str)
	{
		RefineSpBtnLbl.text = str;
	}

	public void SetEquipmentData(ItemInfo CurInfo)
	{
		CardDataController.SetItemTextureWithFrame(CurInfo.ID, Icon, IconFrame);
		CardDataController.SetItemNameLabel(CurInfo, NameLbl);
		// The cost is the equipment refine cost for the base rank with 9 as the second argument,
		// the same argument SetCardData passes for cards.
		CostLbl.text = DataStore.GetEquipRefineCost(CurInfo.equipmentData.BaseRank, 9).ToString();
	}

	public void SetCardData(CardInfo CurInfo)
	{
		// The texture arrives asynchronously; the Icon check skips the assignment if the view was
		// destroyed before it arrived.
		AssetLoader.loadCardTexture(CurInfo.data.RoleTextureName, texture => {
			if (Icon)
				Icon.mainTexture = texture;
		});
		CardDataController.SetFrame(eFrameSpKind.card, CurInfo.data.Rank, IconFrame);
		CardDataController.SetCardNameLabel(CurInfo, NameLbl);
		CostLbl.text = DataStore.GetCardRefineCost(CurInfo.data.Rank, 9).ToString();
	}
}
