/*
 * Builds the battle item panel. Create instantiates the prefab under UI Root. Start fills a grid
 * with one BattleItemObj row per entry in PlayDataMgr's player item list, then slides the panel in
 * from above. Showing and going back are driven by the View events registered in Awake; both tween
 * the panel's local position over half a second, and only the closing tween's completion closes
 * the view.
 */
using UnityEngine;
using Holoville.HOTween;


/// <summary>
/// 戦闘中に使われるアイテム情報を表示する
/// </summary>
public class BattleItemUI : MonoBehaviour
{
    private GameObject ItemPrefab;
    private IView view;
    public UIGrid itemGrid;

    public static void Create()
    {
        GameObject uiRoot = GameObject.Find("UI Root");

        Object obj = Resources.Load("UI/Mercenary/BattleItemUI");
        GameObject go = obj as GameObject;
        if (go == null)
        {
            Util.LogError("could not load BattleItemUI prefab");
            return;
        }

        GameObject child = NGUITools.AddChild(uiRoot, go);
        if (child == null)
        {
            Util.LogError("could not instantiate BattleItemUI");
            return;
        }
    }


    void Awake()
    {
        // The View wraps this object, and its OnShow and OnBack events drive the slide tweens
        // below.
        view = new View(gameObject, GlobalString.Button_ItemBackpack, null, null);

        view.OnShow += OnShow;
        view.OnBack += OnBack;
    }

    void Start()
    {
        LoadData();
        // Places the panel 1280 units above its resting point so that OnShow can tween it down to
        // zero.
        transform.localPosition = new Vector3(0, 1280, 0);
        OnShow();
    }

    void OnShow()
    {
        TweenParms parms = new TweenParms()
                                .Prop("localPosition", Vector3.zero)
                                .Ease(EaseType.EaseInOutBack)
                                .OnComplete(OnShowComplete);

        HOTween.To(gameObject.transform, 0.5f, parms);
    }

    void OnBack()
    {
        TweenParms parms = new TweenParms()
                                .Prop("localPosition", new Vector3(0, 1280, 0))
                                .Ease(EaseType.EaseInOutBack)
                                .OnComplete(OnCloseComplete);

        HOTween.To(transform, 0.5f, parms);
    }

    private void OnShowComplete()
    {
        // Requests a grid layout again once the panel has arrived at zero.
        itemGrid.repositionNow = true;
    }

    private void OnCloseComplete()
    {
        view.Close();
    }


    /// <summary>
    /// 전투에 사용할수 있는 아이템 정보를 가져옴
    /// </summary>
    private void LoadData()
    {
        System.Collections.Generic.List<BattlePlayCommonDefine.UseItemData> list =
             PlayDataMgr.Instance.playerItems;

        for (int i = 0; i < list.Count; i++)
        {
            BattlePlayCommonDefine.UseItemData data = list[i];
            AddItemData(data);
        }

        // Rows whose canUseNum is zero destroy themselves, so the grid is asked to lay out
        // whatever rows remain.
        itemGrid.repositionNow = true;
    }

    /// <summary>
    /// 아이템 정보를 불러옴
    /// </summary>
    /// <param name="data"></param>
    private void AddItemData(BattlePlayCommonDefine.UseItemData data)
    {
        // The row prefab is loaded on first use and reused for every later row.
        if (ItemPrefab == null)
            ItemPrefab = Resources.Load<GameObject>("UI/Mercenary/BattleItemObj");

        GameObject obj = NGUITools.AddChild(itemGrid.gameObject, ItemPrefab);

        BattleItemObj itemobj = obj.GetComponent<BattleItemObj>();
        // The row fills its labels from the data and may remove itself if no uses remain.
        itemobj.SetItemData(data);
       
    }
}
