/*
 * An NGUI popup that lists reward rows. CreateShowData builds a presenter around a lazily created
 * instance. The presenter calls back into CreateChild, which adds one prefab child per row to the
 * grid and lays it out. DoClose destroys the popup, and OnDestroy clears the cached instance so
 * the next call builds a new one.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RewardHintUI : MonoBehaviour,IRewardHint
{
    public GameObject CloseBtnObj;
    public UIGrid GridComp;
    public UIScrollView ScrollViewComp;
    public GameObject IconChildObj;


    private static RewardHintUI mInstance;

    private static RewardHintUI Instance
    {
        get
        {
            // On first use the prefab is loaded from Resources and parented under the object named
            // "UI Root". Any failed step logs and returns null without caching anything, so the
            // next access tries again.
            if (mInstance == null)
            {
                GameObject otherRoot = GameObject.Find("UI Root");
                GameObject prefab = Resources.Load("UI/Equip/RewardHintUI") as GameObject;  
                if (prefab == null)
                {
                    Util.LogError("could not load card info prefab");
                    return null;
                }

                GameObject backChild = NGUITools.AddChild(otherRoot, prefab);
                if (backChild == null)
                {
                    Util.LogError("could not instantiate card info view");
                    return null;
                }

                RewardHintUI component = backChild.GetComponent<RewardHintUI>();
                if (component == null)
                {
                    Util.LogError("could not get card info view from object");
                    return null;
                }

                mInstance = component;
            }

            return mInstance;
        }
    }

    void OnDestroy()
    {
        // Clears the static reference so a destroyed popup is never handed out again.
        mInstance = null;
    }

    public static void CreateShowData(List<ItemGroup> data)
    {
        RewardHintPresenter presenter = new RewardHintPresenter (Instance);
        presenter.SetListData(data);
    }

    public void CreateChild(List<RewardHintData> data)
    {
        if (GridComp == null || IconChildObj == null)
        {
            return;
        }

        ScrollViewComp.ResetPosition();

        for (int i = 0; i < data.Count; i++)
        {
            // Children are added without removing existing ones, so each call appends rows. Each
            // child is named by its index and gets UIDragScrollView, so dragging on a row moves
            // the scroll view.
            GameObject Child = NGUITools.AddChild(GridComp.gameObject, IconChildObj);
            Child.name = i.ToString();
            Child.AddComponent<UIDragScrollView>();
            IconSet iconset = Child.GetComponent<IconSet>();
            iconset.SetData(data[i].Icon, data[i].Name, data[i].Num, data[i].FrameCategory, data[i].IconKind);
        }
        // Reposition lays the grid out once all children exist. The scroll view is then reset
        // again to match the new content size.
        GridComp.Reposition();
        ScrollViewComp.ResetPosition();

    }

    public void DoClose()
    {
        // The sound is played before the object is destroyed, and destroying it triggers
        // OnDestroy.
        App.playSound(AudioBox.instance.Sure01Sound);
        Destroy(gameObject);
    }
}
