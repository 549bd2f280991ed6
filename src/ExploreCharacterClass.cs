/*
 * Shows a localized class name on a child label for the CharacterClassKind set in the inspector,
 * and lets callers recolor that label. Awake finds the label if none was assigned, so Start can
 * fill it in.
 */
using UnityEngine;

public class ExploreCharacterClass : MonoBehaviour
{
    public CharacterClassKind	characterClassKind;
    public UILabel				CharacterClassName;


    private void Awake()
    {
        if (CharacterClassName == null)
        {
            // Takes the first UILabel found on this object or its children.
            CharacterClassName = GetComponentInChildren<UILabel>();
        }
    }

    private void Start ()
    {
        SetCharacterClassName (characterClassKind);
    }

    private void SetCharacterClassName (CharacterClassKind	kind)
    {
        if (CharacterClassName == null)
        {
            return;
        }

        // Only the four listed kinds set text; any other kind leaves the label as the prefab had
        // it.
        switch(kind)
        {
            case CharacterClassKind.Warrior:
                CharacterClassName.text = GlobalString.Text_Job1;
                break;
            case CharacterClassKind.Fighter:
                CharacterClassName.text = GlobalString.Text_Job2;
                break;
            case CharacterClassKind.Mage:
                CharacterClassName.text = GlobalString.Text_Job3;
                break;
            case CharacterClassKind.Thief:
                CharacterClassName.text = GlobalString.Text_Job4;
                break;
            default:
                break;
        }
    }

    public Color LabelColor
    {
        set
        {
            // Unity's bool test on the label is false when it is missing or destroyed, so the
            // color is then dropped.
            if (CharacterClassName)
            {
                CharacterClassName.color = value;
            }
        }
    }
}
