/*
 * Opens a popup that lists every friendship-point tier in DataStore.friendEffectTab with its buff
 * percent. Rows whose percent equals the one earned by the given point total are shown in yellow.
 * Create loads the prefab under "UI Root" and fills it. Either close control destroys the rows and
 * then the popup itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendshipPointDetailUI : MonoBehaviour
{

    public GameObject BgCloseObj;
    public UIGrid Grid;
    public UIScrollView ScrollView;
    public GameObject SubChildObj;
    public GameObject CloseBtnObj;
    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(CloseBtnObj).onClick = CloseSubUI;
        UIEventListener.Get(BgCloseObj).onClick = CloseSubUI;
    }

    /// <summary>
    /// Holds the popup made by the latest Create call; an earlier popup is not removed when a new
    /// one is created.
    /// </summary>
    static FriendshipPointDetailUI mInstance = null;

    public static void Create(int friendshipPoint)
    {
        var uiroot = GameObject.Find("UI Root");
        var res = Resources.Load("UI/CardDetail/FriendshipPointDetailUI") as GameObject;
        if (res == null)
        {
            Util.LogError("could not load FriendshipPointDetailUI prefab");
            return;
        }
        var go = NGUITools.AddChild(uiroot, res);
        if (go == null)
        {
            Util.LogError("could not instantiate FriendshipPointDetailUI view");
            return;
        }
        mInstance = go.GetComponent<FriendshipPointDetailUI>();
        mInstance.SetData(friendshipPoint);
    }

    void SetData(int friendshipPoint)
    {
        ScrollView.ResetPosition();
        // Rows are matched by percent, not by key, so several tiers sharing the player's percent
        // are all highlighted.
        int maxBuffPercent = DataStore.getFriendBuffPercent(friendshipPoint);

        foreach (KeyValuePair<int, FriendEffectData> data in DataStore.friendEffectTab)
        {
            var child = NGUITools.AddChild(Grid.gameObject, SubChildObj);
            // Each row is named after its tier key.
            child.name = data.Key.ToString();
            FriendshipPointSubChild comp = child.GetComponent<FriendshipPointSubChild>();
            comp.NumLbl.text = data.Key.ToString();
            comp.PercentLbl.text = string.Format("{0}%", data.Value.BuffPercent);
            if (maxBuffPercent == data.Value.BuffPercent)
            {
                comp.NumLbl.color = Color.yellow;
                comp.PercentLbl.color = Color.yellow;
            }
        }

        // The grid lays out the new rows first, and then the scroll view is reset again so it
        // measures the filled grid.
        Grid.Reposition();
        ScrollView.ResetPosition();
    }


    void CloseSubUI(GameObject obj)
    {
        // Plays the close sound and destroys each row before destroying the popup root.
        App.playSound(AudioBox.instance.Close01Sound);
        var lst = Grid.GetChildList();

        for (int i = 0; i < lst.Count; i++)
        {
            GameObject.Destroy(lst[i].gameObject);
            lst[i] = null;
        }

        GameObject.Destroy(this.gameObject);

    }


}
