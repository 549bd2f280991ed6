/*
 * Displays the cards from a gacha draw as a scrollable grid of character icons. CreateShowData
 * instantiates the prefab under "UI Root", runs the newbie check for this screen and passes the
 * card ids to SetData. SetData resolves each id and builds one icon per valid card. The newbie
 * object sits in a static field, set in Awake and cleared in OnDestroy, so the static factory can
 * reach it.
 */
using System.Collections.Generic;
using UnityEngine;

public class GachaResultMsg : MonoBehaviour
{
    private List<CardData> mRewardList = new List<CardData>();
    public UIGrid GridComp;
    public UIScrollView ScrollViewComp;
    public GameObject IconChildObj;
    private IView view;
    private static NewbieObject _newbieObject;

    private void Awake()
    {
        view = new View(this.gameObject, string.Empty, null, null);
        _newbieObject = gameObject.GetComponent<NewbieObject>();
    }

    private void OnDestroy()
    {
        _newbieObject = null;
    }

    public static void CreateShowData(int[] cards)
    {
        GameObject uiRoot = GameObject.Find("UI Root");
        GameObject uiPrefab = Resources.Load("UI/Gacha/GachaResultMsg") as GameObject;
        
        if (uiPrefab == null)
        {
            Util.LogError("could not load card info prefab");
            return;
        }
        
        GameObject uiObj = NGUITools.AddChild(uiRoot, uiPrefab);
        
        if (uiObj == null)
        {
            Util.LogError("could not instantiate card info view");
            return;
        }
        
        GachaResultMsg comp = uiObj.GetComponent<GachaResultMsg>();
        
        if (comp == null)
        {
            Util.LogError("could not get card info view from object");
            return;
        }
        
        // Must run after AddChild, because it reads the static _newbieObject that the new
        // instance's Awake stores.
        SetNewbie();
        comp.SetData(cards);
    }

    static void SetNewbie()
    {
        NewbieView.RunAndCheckNewbie(NewbieUIKind.GachaResultMsg, _newbieObject);
    }

    /// <summary>
    /// Card data is resolved in the order given, so icons follow the order of the cards array.
    /// </summary>
    private void SetData(int[] cards)
    {
        for (int i = 0; i < cards.Length; i++)
        {            
            CardData data = DataStore.GetCardData(cards[i]);
            mRewardList.Add(data);
        }

        CreateChild();
    }

    private void CreateChild()
    {
        ScrollViewComp.ResetPosition();

        if (GridComp != null && IconChildObj != null)
        {
            for (int i = 0; i < mRewardList.Count; i++)
            {
                // Ids that resolve to CardData.Null are logged and skipped. Children keep their
                // original index as a name, so if only cards 0 and 2 are valid the children are
                // named "0" and "2".
                if (mRewardList[i] == CardData.Null)
                {
                    Util.LogError("Gacha Reward Error ! i = " + i);
                    continue;
                }
                var child = NGUITools.AddChild(GridComp.gameObject, IconChildObj);
                child.name = i.ToString();
                // Lets a drag that starts on an icon scroll the surrounding scroll view.
                child.AddComponent<UIDragScrollView>();
                IconSet icon = child.GetComponent<IconSet>();
                icon.SetData(mRewardList[i].RoleTextureName, string.Empty, string.Empty, mRewardList[i].Rank, ResourceMgr.IconKind.IK_CHARACTER);
            }

            GridComp.Reposition();
        }

        ScrollViewComp.ResetPosition();
    }

    public void DoClose() 
    {
        view.Close();
    }
}
