/*
 * Fills one icon slot, made of an icon texture, a frame, a rank label and a name, or clears it to
 * an empty frame.
 */
#define ENABLE_LOG


using UnityEngine;

public class IconSet : MonoBehaviour
{   
    public UILabel  RankValue;
    public UITexture IconSp;
    public UILabel Name;
    public UISprite FrameSp;

    public int ID = -1;
    /// <summary>
    /// Character icons get card frames and prop icons get item frames. Any other kind leaves the
    /// texture and frame as they were but still sets both labels. SetData never changes ID.
    /// </summary>
    public void SetData(string iconName, string name, string num, byte category = 0, ResourceMgr.IconKind kind = ResourceMgr.IconKind.IK_PROP)
    {
        IconSp.gameObject.SetActive(true);

        if (kind == ResourceMgr.IconKind.IK_CHARACTER)
        {
            ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, iconName, IconSp);
            CardDataController.SetFrame(eFrameSpKind.card, category, FrameSp);
        }
        else if (kind == ResourceMgr.IconKind.IK_PROP)
        {
            ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, iconName, IconSp);
            CardDataController.SetFrame(eFrameSpKind.item, category, FrameSp);
        }
        RankValue.text = num;
        Name.text = name;
    }

    /// <summary>
    /// The icon is hidden and the frame is drawn with category 0. ID returns to -1.
    /// </summary>
    public void SetEmptyData(eFrameSpKind kind = eFrameSpKind.item)
    {
        ID = -1;
        this.IconSp.gameObject.SetActive(false);
        CardDataController.SetFrame(kind, 0, FrameSp);
        RankValue.text = string.Empty;
        Name.text = string.Empty;
    }

}
