/*
 * Shows one item icon with a count label. CreateUI instantiates the prefab under a parent.
 * SetItemID stores the ID and sets the icon. A click opens ItemHintView for the stored ID.
 */
using UnityEngine;

public class ItemObjViewController : MonoBehaviour {
    public UITexture    iconTexture;
    public UILabel      iconLabel;

    /// <summary>
    /// Stays 0 until SetItemID is called, and the click handler uses whatever value is stored.
    /// </summary>
    int ItemID;

    void Start() {
        UIEventListener.Get(gameObject).onClick += OnItemClick;
    }

    void Update () {
        
    }


    void OnItemClick(GameObject g)
    {
        ItemHintView.CreateShowDataByID(ItemID, 1, 0, null, true);
    }

    /// <summary>
    /// Logs an error and returns null if there is no parent, the prefab fails to load, or the
    /// instance fails to be created.
    /// </summary>
    public static ItemObjViewController CreateUI(GameObject parent) {
        if (parent == null) {
            Util.LogError("Can't find parent when creating ItemObjView!");
            return null;
        }
        GameObject prefab = Resources.Load<GameObject>("UI/Common/ItemObjView");
        if (prefab == null) {
            Util.LogError("Can't load ItemObjView prefab!");
            return null;
        }
        GameObject obj = NGUITools.AddChild(parent, prefab);
        if (obj == null) {
            Util.LogError("Can't instantiate ItemObjView!");
            return null;
        }
        ItemObjViewController ret = obj.GetComponent<ItemObjViewController>();
        return ret;
    }

    public void SetItemID(int itemID)
    {
        ItemID = itemID;
        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, itemID, iconTexture);
    }

    public void SetItemNumber(int number)
    {
        iconLabel.text = number.ToString();
    }
}
