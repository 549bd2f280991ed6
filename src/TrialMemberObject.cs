/*
 * Displays one team member: SetData writes the level and name labels and loads the icon for the
 * member's character ID into the texture.
 */
using UnityEngine;

public class TrialMemberObject : MonoBehaviour
{
    public ParseStringLabel level;
    public UILabel MemberName;
    public UITexture Icon;

    public void SetData(TrialMemberData data)
    {
        level.SetData(data.LV);
        MemberName.text = data.Name;
        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_CHARACTER, data.ID, Icon);
    }

    void Start()
    {

    }
}
