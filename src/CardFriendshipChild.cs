/*
 * Fills one row's three labels, name, effect and condition, from the strings passed to SetData.
 */
using UnityEngine;

public class CardFriendshipChild : MonoBehaviour {
    public UILabel NameLbl;
    public UILabel EffectLbl;
    public UILabel ConditionLbl;
    
    public void SetData( string name, string effect, string condition )
    {
        NameLbl.text = name;
        EffectLbl.text = effect;
        ConditionLbl.text = condition;
    }
}
