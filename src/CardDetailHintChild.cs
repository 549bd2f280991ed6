/*
 * MonoBehaviour exposing one UITexture slot, CardPic, set from outside.
 */
using UnityEngine;

public class CardDetailHintChild : MonoBehaviour
{
    public UITexture CardPic;
}
