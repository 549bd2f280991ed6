/*
 * Shows the localized name for the ExploreFuncKind set in the inspector on a child label;
 * ExploreView reads explore from this component when its button is clicked, to choose the screen
 * to open.
 */
using UnityEngine;

public class ExploreType : MonoBehaviour
{
    public ExploreFuncKind      explore;
    public UILabel              exploreTypeName;
    
    void Awake()
    {
        if (exploreTypeName == null)
        {
            exploreTypeName = GetComponentInChildren<UILabel>();
        }
    }
    
    void Start ()
    {
        SetExploreName (explore);
    }
    
    void SetExploreName (ExploreFuncKind   eType)
    {
        if (exploreTypeName == null)
        {
            return;
        }

        // Kinds outside the four listed leave the label unchanged.
        switch (eType)
        {
            case ExploreFuncKind.Tavern:
                exploreTypeName.text = GlobalString.Tavern;
                break;
            case ExploreFuncKind.EquipmentVendor:
                exploreTypeName.text = GlobalString.EquipmentVendor;
                break;
            case ExploreFuncKind.Myst:
                exploreTypeName.text = GlobalString.ExploreMystQuest;
                break;
            case ExploreFuncKind.Explore:
                exploreTypeName.text = GlobalString.Explore;
                break;
            default:
                break;
        }
    }
}
