/*
 * Shows one reusable, scrollable list of materials to pick from, with one MaterialListChild row
 * per ItemInfo, named by its serial. CreateShowData builds the panel on first use and reactivates
 * it on later calls, then stores the selection callback and adds rows. Picking a row deletes all
 * rows, hides the panel, passes the serial to the stored callback and closes the view. The static
 * materialList is the shared instance; it is cleared in OnDestroy, so the next call builds the
 * panel again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class MaterialList : MonoBehaviour
{
    public UITexture BgTexture;
    public GameObject ListChildObj;
    public UIGrid GridComp;
    public UIScrollView ScrollViewComp;

    List<GameObject> mChildGroup = new List<GameObject>();
    List<ItemInfo> mMaterialList = new List<ItemInfo>();
    System.Action<int> mSelectMaterialAct;
    IView view;

    void Awake()
    {
        // The view wrapper gets this panel's object and the select-material title.
        view = new View(this.gameObject, GlobalString.SelectMaterial, null, null);
    }

    void OnDestroy()
    {
        materialList = null;
    }

    /// <summary>
    /// A coroutine that yields one frame at a time until the "UI_bg_items" background has loaded
    /// into BgTexture.
    /// </summary>
    IEnumerator preload()
    {
        bool backgroundLoaded = false;
        AssetLoader.loadUiBackground("UI_bg_items", (texture) =>
            {
                BgTexture.mainTexture = texture;
                backgroundLoaded = true;
            });
        while (!backgroundLoaded)
        {
            yield return null;
        }
    }

    /// <summary>
    /// The shared panel instance, or null when none exists.
    /// </summary>
    static MaterialList materialList = null;

    public static void CreateShowData(List<ItemInfo> list, System.Action<int> selectMateialAct, System.Action exitact)
    {
        if (materialList == null)
        {

            var uiroot = GameObject.Find("UI Root");
            var res = Resources.Load("UI/Equip/MaterialList") as GameObject;
            if (res == null)
            {
                Util.LogError("could not load card info prefab");
                return;
            }
            var go = NGUITools.AddChild(uiroot, res);
            if (go == null)
            {
                Util.LogError("could not instantiate card info view");
                return;
            }
            materialList = go.GetComponent<MaterialList>();
            if (materialList == null)
            {
                Util.LogError("could not get card info view from object");
                return;
            }
        }

        else
        {
            // Rows from an earlier call are kept, because SetData only appends; SelectMaterialAct
            // and ClearData are the calls that remove them.
            SetUIActive(true);
        }
        materialList.mSelectMaterialAct = selectMateialAct;
        materialList.SetData(list);
    }

    public static void SetUIActive(bool isShow)
    {
        materialList.gameObject.SetActive(isShow);
    }

    public static void ClearData()
    {
        if (materialList != null)
        {
            materialList.DeleteChildObj();
        }
    }

    public void SetData(List<ItemInfo> list)
    {
        mMaterialList = list;
        ScrollViewComp.ResetPosition();
        CreateChildObj();
        ScrollViewComp.ResetPosition();
        GridComp.Reposition();
    }

    public void DelTargetChild(int serial)
    {
        // Rows are found by name, which CreateChildObj sets to the item serial as text.
        int index = mChildGroup.FindIndex(t => t.name == serial.ToString());
        if (index == -1 || mChildGroup[index] == null)
        {
            return;
        }
        GameObject.Destroy(mChildGroup[index]);
        mChildGroup.RemoveAt(index);
    }

    void CreateChildObj()
    {
        // If the grid or the row prefab is unset, no rows are made and the list stays empty.
        if (GridComp != null && ListChildObj != null)
        {
            int cnt = mMaterialList.Count;
            for (int i = 0; i < cnt; i++)
            {
                GameObject child = NGUITools.AddChild(GridComp.gameObject, ListChildObj);
                child.name = mMaterialList[i].Serial.ToString();
                MaterialListChild comp = child.GetComponent<MaterialListChild>();
                // Each row gets its serial, with this panel's SelectMaterialAct as its click
                // callback.
                comp.SetData(mMaterialList[i].Serial, SelectMaterialAct);
                mChildGroup.Add(child);
            }
            GridComp.Reposition();
        }
    }

    void SelectMaterialAct(int serial)
    {
		App.playSound(AudioBox.instance.Btn03Sound);
        // Rows are deleted and the panel is hidden before the callback runs, so the callback can
        // reopen the list without finding old rows.
        DeleteChildObj();
        SetUIActive(false);
        if (mSelectMaterialAct != null)
        {
            mSelectMaterialAct(serial);
        }
        view.Close();
    }

    public void DeleteChildObj()
    {
        if (mChildGroup.Count == 0)
        {
            return;
        }
        // Walks backwards so that RemoveAt does not shift entries not yet visited. Null entries
        // are skipped and stay in the list.
        for (int i = mChildGroup.Count - 1; i >= 0; i--)
        {
            if (mChildGroup[i] == null)
            {
                continue;
            }
            GameObject.Destroy(mChildGroup[i]);
            mChildGroup.RemoveAt(i);
        }
        ScrollViewComp.ResetPosition();
    }
}
