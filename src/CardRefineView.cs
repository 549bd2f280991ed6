/*
 * A Unity view for card refining, created once from a prefab through the Instance property.
 * CreateShowData builds a presenter and binds the view's events to its handlers. Start wires the
 * clicks, creates a View around presenter.Init and forwards View show events to OnShow. SetData
 * fills the stats, texture and exp bar, and then shows either the special panel or the next rank
 * values with cost and material. While a material is set, SwitchValue swaps the before and after
 * groups every second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CardRefineView : MonoBehaviour, ICardRefineView
{
	public UITexture		BgTexture;
	public GameObject		RefineNObj;
	public GameObject		RefineSpObj;
	public UIButton			RefineBtnComp;
	public UILabel			LimitLvLbl;
	public UITexture		IconSp;
	public UILabel			CostLbl;
	public UISprite[]		RankValueSp;
	public UILabel[]		ValueLblBef;
	public UILabel[]		ValueLblAf;
	public GameObject		MaterialBtnObj;
	public UITexture		MaterialIcon;
	public GameObject		MaterialRedObj;
	public UISprite			MaterialFrame;
	public UILabel			MatrialIconLv;
	public BoxCollider		MaterialCollider;
	public GameObject		RefineSpBtnObj;
	public UILabel			RefineSpInfoLbl;
	public LongPress		IconLongPress;
	public GameObject		BeforeValueGroup;
	public GameObject		AfterValueGroup;
	public GameObject		ValueGroup;
	public UIProgressBar	ExpBar;

	/// <summary>
	/// Copied by SetData for SwitchValue.
	/// </summary>
	byte rankValue;
	byte rankLimit;
	/// <summary>
	/// Selects the group that SwitchValue shows next.
	/// </summary>
	bool valueGroupActive = true;

	NewbieObject _newbieObject;

	IView view;

    private CardRefinePresenter presenter;

	void OnDestroy()
	{
		// The string form matches StartCoroutine("SwitchValue"); clearing mInstance makes the next
		// Instance access create a new view.
		StopCoroutine("SwitchValue");
		mInstance = null;
	}

	void Start()
    {
		UIEventListener.Get(RefineSpBtnObj).onClick = DoRefineSp;
		UIEventListener.Get(MaterialBtnObj).onClick = DoSelectMaterial;
		IconLongPress.Action = DoLongPress;

		_newbieObject = gameObject.GetComponent<NewbieObject>();

		// presenter must be set by CreateShowData before Start runs, because Init is built from it
		// here.
		view = new View(this.gameObject, string.Empty, null, presenter.Init());
		view.OnShow += () =>
		{
			// Reactivates the object that SetUIActive(false) hid, and then lets the presenter
			// refresh.
			gameObject.SetActive(true);
			if(OnShow != null)
			{
				OnShow();
			}
		};

    }

	public void SetNewbie()
	{
		// Values 16 and 17 match the guide steps the presenter checks for normal and special
		// refine.
		if(DataStore.player.newbie == 16 || DataStore.player.newbie == 17)
		{
			NewbieView.RunAndCheckNewbie(NewbieUIKind.CardRefine, _newbieObject, false, false);
		}
	}

	private static CardRefineView mInstance;
	/// <summary>
	/// Created on first access under UI Root; it logs and returns null if the root, the prefab or
	/// the instance is missing.
	/// </summary>
	private static CardRefineView Instance
	{
		get
		{
			if (mInstance == null)
			{
				var UIRootObj = GameObject.Find("UI Root");
				if (UIRootObj == null)
				{
					Util.LogError(UIRootObj + " not found.");
					return null;
				}
				var resource = Resources.Load("UI/Card/CardRefine") as GameObject;
				if (resource == null)
				{
					Util.LogError("could not load IllustrationsRewardView prefab");
					return null;
				}
				var go = NGUITools.AddChild(UIRootObj, resource);
				if (go == null)
				{
					Util.LogError("could not instantiate IllustrationsRewardView");
					return null;
				}

				mInstance = go.GetComponent<CardRefineView>();
			}
			return mInstance;
		}
	}

	/// <summary>
	/// Sets presenter right after the instance is created, before Unity calls Start, which needs
	/// it.
	/// </summary>
	public static void CreateShowData(int serial)
	{
		CardRefineView CreateShowData = Instance;
		CreateShowData.presenter = new CardRefinePresenter(CreateShowData, serial);
		CreateShowData.OnShow += CreateShowData.presenter.OnShow;
		CreateShowData.OnLongPressHint += CreateShowData.presenter.OnHint;
		CreateShowData.OnSelectMaterial += CreateShowData.presenter.OnSelectMaterial;
		CreateShowData.OnRefine += CreateShowData.presenter.OnRefine;
		CreateShowData.OnRefineSp += CreateShowData.presenter.OnRefineSp;
	}

	public event System.Action OnShow;
	public event System.Action OnSelectMaterial;
	public event System.Action OnRefine;
	public event System.Action OnRefineSp;
	public event System.Action OnLongPressHint;

	public void ChangeBackground(string filename)
	{
		BgTexture.mainTexture = AssetLoader.getCachedUiBackground(filename);
	}

	public void SetCharacterTexture(string textureName)
	{
		AssetLoader.loadCardTexture(textureName, (texture) => 
		{ 
            if(IconSp)
            {
                IconSp.mainTexture = texture;
            }
        });
	}

	public void SetTitle(string title)
	{
		// The old title is hidden first, and the new one is shown in the hide callback.
		view.HideBackTitle(() =>
		{
			view.ShowBackTitle(title);
		});

	}

	public void PopView()
	{
		view.Close();
	}

	public void SetUIActive(bool isShow)
	{
		if(gameObject)
		{
			if(!isShow)
			{
				// A string-named stop is needed to end the loop started by name.
				StopCoroutine("SwitchValue");
			}
			gameObject.SetActive(isShow);
		}
	}

	/// <summary>
	/// Loops until stopped. For example, with valueGroupActive true it shows the before group with
	/// plain stars; one second later it shows the after group with the last SetRankValueSp argument
	/// set to true.
	/// </summary>
	private IEnumerator SwitchValue()
	{
		while(true)
		{
			BeforeValueGroup.SetActive(valueGroupActive);
			AfterValueGroup.SetActive(!valueGroupActive);
			if(valueGroupActive)
			{
				CardDataController.SetRankValueSp(rankLimit, rankValue, RankValueSp, false);
			}
			else
			{
				CardDataController.SetRankValueSp(rankLimit, rankValue, RankValueSp, !valueGroupActive);
			}
			valueGroupActive = !valueGroupActive;
			yield return new WaitForSeconds(1);
		}
		
	}

	/// <summary>
	/// For example, with a rank limit of 5 and RankValue 5, the special panel shows, and RefineSp
	/// only has a button when RankUpIdx &gt; 0. With RankValue 3, the after values are computed for
	/// rank 4.
	/// </summary>
	public void SetData(CardInfo info, int materialSerial)
	{
		CardDataController.SetCardLimitLvInfo(info, LimitLvLbl);
		//星等
		CardDataController.SetRankValueSp(CardDataController.RankValueLimit(info.data), info.RankValue, RankValueSp, false);
		
		rankValue = info.RankValue;
		rankLimit = CardDataController.RankValueLimit(info.data);
	
		//角色數值
		var values = info.TotalValues;
        ValueLblBef[0].text = values.iStr.ToString();
        ValueLblBef[1].text = values.iHP.ToString();
        ValueLblBef[2].text = values.iInt.ToString();
        ValueLblBef[3].text = values.iMP.ToString();
        ValueLblBef[4].text = values.iAgi.ToString();

		//角色立繪
		SetCharacterTexture(info.data.RoleTextureName);

		//經驗值
		SetExp(info);


		//是否為進化等級
		if(info.RankValue >= CardDataController.RankValueLimit(info.data))
		{
			if(info.data.RankUpIdx > 0)
			{
				//特殊
				RefineSpInfoLbl.text = GlobalString.CardBreakUpgradeMsg;
				SetSpActive(true, true);
			}
			else
			{
				RefineSpInfoLbl.text = GlobalString.CardBreakLimitMsg;
				//一般
				SetSpActive(true);
			}
		}
		else
		{
			SetSpActive(false);
			// A clone is used so the next rank's stats are computed without changing info.
			CardInfo clone = info.clone();
			clone.RankValue = (byte)(info.RankValue + 1);
			clone.ResetTotalValues();
			var afterValues = clone.TotalValues;
			ValueLblAf[0].text = afterValues.iStr.ToString();
			ValueLblAf[1].text = afterValues.iHP.ToString();
			ValueLblAf[2].text = afterValues.iInt.ToString();
			ValueLblAf[3].text = afterValues.iMP.ToString();
			ValueLblAf[4].text = afterValues.iAgi.ToString();

			BeforeValueGroup.SetActive(true);
			AfterValueGroup.SetActive(false);

			// The material icon first shows the card itself; SetMaterialInfo replaces it when a
			// material is found.
			ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, info.data.RoleTextureName, MaterialIcon);
			CardDataController.SetFrame(eFrameSpKind.card, info.data.Rank, MaterialFrame);
			
			SetCoinInfo(info);
			SetMaterialInfo(info, materialSerial);
		}

	}

	private void SetExp(CardInfo info)
	{
		var needexp = DataStore.GetCardExpNeed(info.data.ExpModel, info.Lv);
		// For example, ExpValue 30 with 120 needed gives a bar value of 0.25.
		ExpBar.value = (float)info.ExpValue / needexp;
	}

	private void SetCoinInfo(CardInfo info)
	{
		int cost = DataStore.GetCardRefineCost(info.data.Rank, info.RankValue);
		if(DataStore.player.GameCoin < cost)
		{
			// An NGUI color tag shows the cost in red when GameCoin is short.
			CostLbl.text = string.Format("[ff0000]{0}[-]" ,cost);
		}
		else
		{
			CostLbl.text = cost.ToString();
		}
	}

	private void SetMaterialInfo(CardInfo info, int materialSerial)
	{
		// The value swap starts even if the material card is not found. With -1, the swap stops
		// and the level label clears, but the icon keeps the card's own image.
		if(materialSerial > -1)
		{
			var materialinfo = DataStore.player.GetCardInfo(materialSerial);
			if(materialinfo != null)
			{
				//等級+
				MatrialIconLv.text = string.Format("+{0}", materialinfo.RankValue);
				//圖片
				ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, materialinfo.data.RoleTextureName, MaterialIcon);
				CardDataController.SetFrame(eFrameSpKind.card, materialinfo.data.Rank, MaterialFrame);
			}

			StartCoroutine("SwitchValue");
		}
		else
		{
			StopCoroutine("SwitchValue");
			MatrialIconLv.text = string.Empty;
		}
	}

	public void SetMaterialEnable(bool isEnable)
	{
		MaterialCollider.enabled = isEnable;
		// The red marker shows when no material is available.
		MaterialRedObj.SetActive(!isEnable);
	}

	private void SetSpActive(bool isSp, bool spBtnActive = false)
	{
		
		RefineNObj.SetActive(!isSp);
		RefineSpObj.SetActive(isSp);
		// ValueGroup is only changed in special mode, where it is hidden.
		if(!isSp) { return; }
		RefineSpBtnObj.SetActive(spBtnActive);
		ValueGroup.SetActive(!isSp);

	}

	//點擊材料
	void DoSelectMaterial(GameObject obj)
	{
		if(OnSelectMaterial != null)
		{
			OnSelectMaterial();
		}
	}

	//點擊Ok
	public void DoRefine()
	{
		if(OnRefine != null)
		{
			OnRefine();
		}
	}

	//點特殊升級
	void DoRefineSp(GameObject obj)
	{
		App.playSound(AudioBox.instance.Btn04Sound);
		//進入介面
		if(OnRefineSp != null)
		{
			OnRefineSp();
		}
	}

	private void DoLongPress()
	{
		if(OnLongPressHint != null)
		{
			OnLongPressHint();
		}
	}


}
