using UnityEngine;

/// <summary>
/// Scene-side settings for one class in the tavern: its NPC sprite, talk object and sprite scale.
/// </summary>
public class TavernAnchor : MonoBehaviour {

	
	public GameObject NpcSprite;
	public GameObject NpcTalk;
	public CharacterClassKind ClassKind;
	public float NpcSpriteScale = 1f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
