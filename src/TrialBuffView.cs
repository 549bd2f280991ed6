/*
 * Runs the trial buff shop panel. Create instantiates the panel prefab under "UI Root" and builds
 * a TrialBuffPresenter on it, which fills the grid through AddDatas. A card click travels from
 * TrialBuffObject.OnBuyBuff through BuyBuff to OnSelectBuff and into the presenter. While the
 * panel exists, it listens to DataStore.player.onChanged to refresh the crystal count and the four
 * stat bonuses.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TrialBuffView : MonoBehaviour, ITrialBuffView
{
    public UIGrid grid;
    public UnityEngine.GameObject BuffPrefab;
    public UnityEngine.GameObject CloseBtn;
    public UILabel CrystalLabel;
    public UILabel HpLabel;//体力
    public UILabel StrLabel;//力
    public UILabel IntLabel;//知力
    public UILabel AgiLabel;//速さ

    public event Action<int> OnSelectBuff;

    IView view;



    public static void Create()
    {
        // Each failed step logs an error and returns, so no presenter is built.
        GameObject uiRoot = GameObject.Find("UI Root");
        if (uiRoot == null)
        {
            Util.LogError("UI Root not found.");
            return;
        }

        GameObject prefab = Resources.Load("UI/Trial/TrialBuffPanel") as GameObject;
        if (prefab == null)
        {
            Util.LogError("could not load TrialBuffPanel prefab");
            return;
        }

        GameObject gObj = NGUITools.AddChild(uiRoot, prefab);
        if (gObj == null)
        {
            Util.LogError("could not instantiate TrialBuffPanel");
            return;
        }

        // The view is looked up through its interface, the type the presenter's constructor takes.
        ITrialBuffView view = gObj.GetComponent(typeof(ITrialBuffView)) as ITrialBuffView;
        TrialBuffPresenter presenter = new TrialBuffPresenter(view);
    }

    void Awake()
    {
        UIEventListener.Get(CloseBtn).onClick += OnClose;
        // The View wrapper is kept so that OnClose and Close can close this panel through it.
        view = new View(gameObject, String.Empty, null, null);

        // Paired with the removal in OnDestroy, so the destroyed panel stops receiving player
        // updates.
        DataStore.player.onChanged += UpdateData;

        UpdateData();
    }

    void OnDestroy()
    {
        DataStore.player.onChanged -= UpdateData;

    }

    void UpdateData()
    { 
        SetCrystalCount(DataStore.player.Crystal);

        HpLabel.text = string.Format("+{0}%", DataStore.player.InfiniteBattleBuffEffect.HP);
        StrLabel.text = string.Format("+{0}%", DataStore.player.InfiniteBattleBuffEffect.STR);
        IntLabel.text = string.Format("+{0}%", DataStore.player.InfiniteBattleBuffEffect.INT);
        AgiLabel.text = string.Format("+{0}%", DataStore.player.InfiniteBattleBuffEffect.AGI);
    }

	void Start () 
	{
        SetCrystalCount(DataStore.player.Crystal);
	}

    void OnClose(GameObject g)
    {
        App.playSound(AudioBox.instance.Close01Sound);
        view.Close();
    }

    public void SetCrystalCount(int count)
    {
        // Formats twice: the count goes into EffectCrystial, and that text then fills
        // CrystialCount.
        string strCarlyCrystial = string.Format(GlobalString.EffectCrystial, count);
        CrystalLabel.text = string.Format(GlobalString.CrystialCount, strCarlyCrystial);
    }

    public void AddDatas(Dictionary<int, TrialBuffData> datas)
    {
        // Cards are appended to the grid without clearing it first.
        foreach (KeyValuePair<int, TrialBuffData> item in datas)
        {
            GameObject gObj = NGUITools.AddChild(grid.gameObject, BuffPrefab);
            TrialBuffObject buffObj = gObj.GetComponent<TrialBuffObject>();
            buffObj.SetData(item.Value);

            buffObj.OnBuyBuff += BuyBuff;
        }
        // Reposition lays out the newly added children in the grid.
        grid.Reposition();
    }

    public void ShowMessage(string s)
    {
        CentralMsg.ShowMsg(s);        
    }

    private void BuyBuff(int buffID)
    {
        if (null != OnSelectBuff)
        {
            OnSelectBuff(buffID);
        }
    }

    public void Close()
    {
        view.Close();
    }
}
