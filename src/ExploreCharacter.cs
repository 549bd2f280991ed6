/*
 * Holds inspector-set references for one character entry; it runs no logic of its own.
 */
using UnityEngine;

public class ExploreCharacter : MonoBehaviour
{
    public int				CharacterID;
    public UISprite	FrameSp;//界面上的角色边框
    public UISprite	ButtonBackground;//界面上的角色背景
    public GameObject	CharacterSprite;
    public GameObject	Price;
    private void Start()
    {

    }
}
