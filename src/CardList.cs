/*
 * Shows a scrollable grid of cards, one CardMaterialChild row per card, as a lazily created
 * singleton placed under the NGUI "UI Root". CreateShowData wires a CardListPresenter and the row
 * callbacks onto the instance. Unity then runs Start, which hands the presenter's preload
 * coroutine to a View, and that coroutine calls back into ChangeBackground and CreateChild. The
 * func predicate decides, per card serial, whether its row gets disabletext or enabletext.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class CardList : MonoBehaviour, ICardList {

	public UITexture BgTexture;
	public UIScrollView ScrollViewComp;
	public UIGrid GridComp;
	public GameObject ListChildObj;
	
	private BetterList<CardMaterialChild> mChildGroup = new BetterList<CardMaterialChild>();
	
	private Action<int> mBtnAct;
	private Action mExitAct;
	
	private Func<int, bool> func;
	private string disabletext;
	private string enabletext;

	private CardListPresenter presenter;
	private NewbieObject _newbieObject=null;
	
	
	void Start()
	{
		_newbieObject = this.gameObject.GetComponent<NewbieObject>();
		var preload = presenter.preload();
		new View(transform.gameObject, GlobalString.CardList, null, preload);
  }

	/// <summary>
	/// Cleared in OnDestroy so that the next Instance access loads and parents a fresh copy of the
	/// prefab.
	/// </summary>
	static CardList mInstance = null;
	void OnDestroy()
	{
		mInstance = null;
	}
	
	static CardList Instance
	{
		get
		{
			if (mInstance == null)
			{
				GameObject root = GameObject.Find ("UI Root");
				
				GameObject prefab = Resources.Load("UI/Card/CardList") as GameObject;
				if (prefab == null)
				{
					Util.LogError("could not load CardList prefab");
					return null;
				}
				
				GameObject obj = NGUITools.AddChild(root, prefab);
				if (obj == null) 
				{
					Util.LogError("could not instantiate CardList view");
					return null;
				}
				
				mInstance = obj.GetComponent<CardList>();
			}
			return mInstance;
		}
	}

	/// <summary>
	/// presenter must be set here, before Start runs on the new object, because Start calls
	/// presenter.preload() and would fail without it.
	/// </summary>
	public static void CreateShowData(List<CardInfo> datalist, Action<int> btnAct, Action exitAct, bool showBelowBtn, int parameter, System.Func<int, bool> func, string disabletext, string enabletext)
	{

		var c = Instance;
		c.presenter = new CardListPresenter(c, datalist);

		c.mBtnAct = btnAct;
		c.mExitAct = exitAct;
		
		c.func = func;
		c.disabletext = disabletext;
		c.enabletext = enabletext;
  }

	public void ChangeBackground(string filename)
	{
		BgTexture.mainTexture = AssetLoader.getCachedUiBackground(filename);
	}

	public void CreateChild(List<CardInfo> list)
	{
		if (GridComp == null || ListChildObj == null)
			return;

		ScrollViewComp.ResetPosition();

		for (int i = 0; i < list.Count; ++i)
		{
			GameObject obj = NGUITools.AddChild(GridComp.gameObject, ListChildObj);
			obj.name = list[i].Serial.ToString();
			
			CardMaterialChild child = obj.GetComponent<CardMaterialChild>();
			// A true result marks the row disabled, passing disabletext and false to SetData;
			// otherwise the row gets enabletext and true.
			if (func((list[i].Serial) ))
			{
				child.SetData(list[i], disabletext, false, mBtnAct, mExitAct);
			}
			else
			{
				child.SetData(list[i], enabletext, true, mBtnAct, mExitAct);
			}

			mChildGroup.Add(child);

			// The fourth row's button (i == 3) is registered with the tutorial object so the
			// newbie guide can point at it.
			if (i == 3 && _newbieObject)
				_newbieObject.SetObj(0, child.BtnObj.gameObject);
		}
		
		ScrollViewComp.ResetPosition();
		
		// The handler removes itself on its first call, so the tutorial check runs once, one frame
		// after the grid has laid out the rows.
		GridComp.onReposition += delegate ()
		{
			GridComp.onReposition = null;

			App.runAtNextFrame(() => {
				NewbieView.RunAndCheckNewbie( NewbieUIKind.CardList, _newbieObject, false, false );
			});
		};
		GridComp.Reposition();
		
	}
}
