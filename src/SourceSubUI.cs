/*
 * A popup that lists item sources from a BetterList of hint data, with one ItemHintSourceObj row
 * per entry. Each row shows its name and a button whose enabled and visible states come from the
 * entry. Pressing a row's button runs its action, if any, then destroys the popup; the close
 * controls only destroy it.
 */
using UnityEngine;

public class SourceSubUI : MonoBehaviour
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

    static SourceSubUI mInstance = null;

    public static void Create(BetterList<sItemHintData> list)
    {
        var uiroot = GameObject.Find("UI Root");

        var res = Resources.Load("UI/CardDetail/SourceSubUI") as GameObject;
        if (res == null)
        {
            Util.LogError("could not load SourceSubUI prefab");
            return;
        }
        var go = NGUITools.AddChild(uiroot, res);
        if (go == null)
        {
            Util.LogError("could not instantiate SourceSubUI view");
            return;
        }
        mInstance = go.GetComponent<SourceSubUI>();

        mInstance.SetData(list);

    }

    void SetData(BetterList<sItemHintData> list)
    {
        ScrollView.ResetPosition();
        for (int i = 0; i < list.size; i++)
        {
            var child = NGUITools.AddChild(Grid.gameObject, SubChildObj);
            child.name = i.ToString();
            ItemHintSourceObj comp = child.GetComponent<ItemHintSourceObj>();
            comp.NameLbl.text = list[i].NameStr;
            // The action is copied to a local because the loop variable i is shared by all the
            // closures, so reading list[i] inside would use its final value.
            System.Action act = list[i].Act;
            comp.BtnAct = () =>
                {

                    if (act != null)
                    {
                        act();
                    }
                    // The popup is destroyed after the action runs, whether or not an action was
                    // set.
                    DestroyUI();
                    
                };
            Util.enableButton(comp.BtnComp.gameObject, list[i].BtnEnable);
            comp.BtnComp.gameObject.SetActive(list[i].BtnActive);
        }

        Grid.Reposition();
        ScrollView.ResetPosition();
    }

    void CloseSubUI(GameObject obj)
    {
        App.playSound(AudioBox.instance.Close01Sound);
        DestroyUI();

    }

    void DestroyUI()
    {
        // Each row is destroyed first, then the popup root.
        var lst = Grid.GetChildList();

        for (int i = 0; i < lst.Count; i++)
        {
            GameObject.Destroy(lst[i].gameObject);
            lst[i] = null;
        }

        GameObject.Destroy(this.gameObject);
    }
}
