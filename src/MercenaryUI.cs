/*
 * Lists mercenary candidates for hire. CreateShowData only instantiates the prefab off-screen.
 * Start builds the View with the preload coroutine, which waits for the background texture and
 * then calls LoadMercenaryDatas. That method uses the cached StaticDatas.mercenaryDatas, or
 * fetches allies from the server when the cache is empty. It then builds one item per entry,
 * applies the default sort, slides the panel in, and after the grid repositions points newbie
 * guidance at the first item's hire button. Hiring stores the mercenary in PlayDataMgr and slides
 * the panel out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using BattlePlayCommonDefine;

public class MercenaryUI : MonoBehaviour {

	public GameObject	SortingBtn;
	public UILabel		SortingLbl;

	public UIGrid		myGrid;
	public UIScrollView mercenaryScrollView;
	public UITexture    BgTexture;
	private GameObject mercenaryItemPrefab;

	private View		myView;
	private NewbieObject _newbieObject;
	/// <summary>
	/// Holds the same MercenaryData objects given to the items; sorting matches items to entries by
	/// reference.
	/// </summary>
	private List<MercenaryData> SortDataList = new List<MercenaryData>();

	private void Start () {
		if (!_newbieObject) {
			_newbieObject	= gameObject.GetComponent<NewbieObject>();
		}
		UIEventListener.Get(SortingBtn).onClick = OnSorting;

		myView = new View(this.gameObject, GlobalString.Text_ChoiceMercenaryTitle, null, preload());
		myView.OnShow += this.OnShow;
		this.myView.OnBack += this.OnBack;
	}
	
	private IEnumerator preload()
	{
		// Set by the loader callback. The loop yields each frame until it is set, then waits one
		// more frame before the items are built.
		bool backgrooundLoaded = false;
		AssetLoader.loadUiBackground("catalog_BG", delegate(Texture2D texture) {
			BgTexture.mainTexture = texture;
			backgrooundLoaded = true;
		});
		
		while(!backgrooundLoaded) {
			yield return null;
		}
		
		yield return null;
		
		LoadMercenaryDatas();
	}

	private void OnShow()
	{
		TweenUI();
	}

	private void OnBack()
	{
		TweenParms parms = new TweenParms().Prop("localPosition", new Vector3(0, 1280, 0)).Ease(EaseType.EaseOutQuart).OnComplete (delegate {
			this.myView.Close();
		});
		HOTween.To(this.transform, 0.5f, parms);
	}
	static public void CreateShowData()
	{
		GameObject UIRoot	= GameObject.Find("UI Root");
		GameObject obj		= Resources.Load("UI/Mercenary/MercenaryUI") as GameObject;
		
		if(obj == null) {
			Util.LogError("could not load MercenaryUI prefab");
			return;
		}
		
		GameObject ui	= NGUITools.AddChild(UIRoot, obj);
		
		if(ui == null) {
			Util.LogError("could not instantiate MercenaryUI");
			return;
		}

		// No tween runs here; the slide-in happens in TweenUI once the data has loaded.
		ui.transform.localPosition = new Vector3 (0f, 1280f, 0f);
	}

	public void LoadMercenaryDatas()
	{
		if (mercenaryItemPrefab == null) {
			mercenaryItemPrefab = Resources.Load<GameObject>("UI/Mercenary/MercenaryItem");
		}
		
		// An empty cache triggers a server fetch; the success path then reads
		// StaticDatas.mercenaryDatas just like the cached branch, and a failed fetch builds
		// nothing.
		if(MapPlayCommonDefine.StaticDatas.mercenaryDatas.Count <= 0)
		{
			ServerProxy.getAllies(result => {
				if(result == Result.ERR_SUCCEED)
				{
					SetGuideNewbieTarget();
					OnSortingSelect(0);
					TweenUI(()=>
					        {
						mercenaryScrollView.ResetPosition();
						// One-shot handler: it removes itself before SetNewbie, so later
						// repositions, such as the one after re-sorting, do not restart guidance.
						myGrid.onReposition = delegate
						{
							myGrid.onReposition = null;
							SetNewbie();
						};
						myGrid.repositionNow = true;
					});
				}
			});
		}
		else
		{
			SetGuideNewbieTarget();
			OnSortingSelect(0);
			TweenUI(()=>
			        {
				mercenaryScrollView.ResetPosition();
				myGrid.onReposition = delegate
				{
					myGrid.onReposition = null;
					SetNewbie();
				};
				myGrid.repositionNow = true;
			});
		}
	}

	private void SetNewbie()
	{
		if (!_newbieObject) {
			_newbieObject	= gameObject.GetComponent<NewbieObject>();
		}
		// Guidance starts only if the grid has a first child that carries a MercenaryItem. The
		// check itself is deferred to the next frame.
		Transform item = myGrid.GetChild(0);
		if (item != null) {
			MercenaryItem it = item.gameObject.GetComponent<MercenaryItem>();
			if(it == null)
			{
				return;
			}
			_newbieObject.SetObj(0, it.hireBtn);
			App.runAtNextFrame(() => {
				NewbieView.RunAndCheckNewbie(NewbieUIKind.MercenaryUI,_newbieObject);
			});
		}
	}

	/// <summary>
	/// Slides the panel to the origin and then invokes the optional action.
	/// </summary>
	private void TweenUI(System.Action act = null)
	{
		TweenParms parms = new TweenParms().Prop("localPosition", Vector3.zero).Ease(EaseType.EaseOutQuart).OnComplete (
			delegate {
				if(act != null)
					act();
			});
		HOTween.To (this.gameObject.transform, 0.5f, parms);

	}

	private void SetGuideNewbieTarget()
	{
		// Cleared so the list holds only the entries for the items created in this pass.
		SortDataList.Clear();

		for (int i = 0; i < MapPlayCommonDefine.StaticDatas.mercenaryDatas.Count; i++)
		{
			AddMercenaryItem(MapPlayCommonDefine.StaticDatas.mercenaryDatas[i],i==0);
		}
	}

	void AddMercenaryItem (MercenaryData data, bool IsNewbieTarget = false) {
		GameObject mercenary	= NGUITools.AddChild(myGrid.gameObject, mercenaryItemPrefab);
		MercenaryItem mercenaryItem = mercenary.GetComponent<MercenaryItem>();
		// Each item's hire event is routed to OnHire.
		mercenaryItem.OnHireMercenary += OnHire;
		mercenaryItem.SetData (data);
		SortDataList.Add (data);
	}

	private void OnHire(MercenaryData data)
	{
		App.playSound( AudioBox.instance.Btn04Sound);
		// The role data created here is what BattlePrepareUI.LoadDatas later reads through
		// GetMercenaryRoleData.
		PlayDataMgr.Instance.CreateMercenaryRoleData(data);
		this.OnBack ();
	}

	private void OnSorting(GameObject obj)
	{
		App.playSound( AudioBox.instance.Btn04Sound);
		// The sort popup reports the chosen index back through OnSortingSelect.
		SortOptionUI sortUI = SortOptionUI.CreateShowData(this.gameObject);
		sortUI.onSortTypeChanged += OnSortingSelect;
	}

	private void OnSortingSelect(int selectIdx)
	{
		// The index is cast to the enum. An index with no case keeps the current order and label,
		// but the items are still renamed below.
		switch ((SortOptionUI.eSortDataType)selectIdx)
		{
		case SortOptionUI.eSortDataType.SDT_LAST_ONLINE_TIME:
			SortDataList.Sort (new MercenaryLastOnlineTimeComparer ());
			SortingLbl.text = GlobalString.Text_LastOnlineTime;
			break;
		case SortOptionUI.eSortDataType.SDT_LEVEL:
			SortDataList.Sort (new MercenaryLevelComparer ());
			SortingLbl.text = GlobalString.Button_Level;
			break;
		case SortOptionUI.eSortDataType.SDT_HP:
			SortDataList.Sort (new MercenaryHPComparer ());
			SortingLbl.text = GlobalString.Text_EffectHP;
			break;
		case SortOptionUI.eSortDataType.SDT_STR:
			SortDataList.Sort (new MercenarySTRComparer ());
			SortingLbl.text = GlobalString.Text_EffectStr;
			break;
		case SortOptionUI.eSortDataType.SDT_INT:
			SortDataList.Sort (new MercenaryINTComparer ());
			SortingLbl.text = GlobalString.Text_EffectInt;
			break;
		case SortOptionUI.eSortDataType.SDT_AGI:
			SortDataList.Sort (new MercenaryAGIComparer ());
			SortingLbl.text = GlobalString.Text_EffectSP14;
			break;
		}
		// Every item is hidden and renamed first; then each sorted entry re-enables its own item
		// under a zero-padded index. For example, with 12 entries the width is 2 and the names run
		// "00" to "11", so string order matches numeric order. Items without a matching entry stay
		// hidden.
		MercenaryItem[] items = myGrid.GetComponentsInChildren<MercenaryItem>();
		foreach (MercenaryItem item in items) {
			item.name = "none";
			NGUITools.SetActive (item.gameObject, false);
		}

		for (int i = 0; i < SortDataList.Count; i ++)
		{
			foreach (MercenaryItem item in items) {
				if(item.mercenaryData != SortDataList[i])
					continue;
				item.name = i.ToString().PadLeft(SortDataList.Count.ToString().Length, '0');
				NGUITools.SetActive (item.gameObject, true);
				break;
			}
		}
		myGrid.Reposition ();
	}
}
