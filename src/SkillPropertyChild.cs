/*
 * Holds the icon and labels of one skill property row.
 */
using UnityEngine;

public class SkillPropertyChild : MonoBehaviour
{
    public UISprite PropertyIcon;
    public UILabel PropertyNameLbl;
    public UILabel PropertyValueLbl;
}
