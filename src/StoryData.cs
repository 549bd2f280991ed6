/*
 * Holds one line of a story script. It resolves the speaker's ID, name and texture lazily from
 * DataStore and derives sprite names from the texture name. The fixed ID tested by IsRolePlayer
 * stands for the player's own character, so it is swapped for the player's name and main team
 * character.
 */
using System;
using UnityEngine;

public class StoryData
{
	public int Sequence;
	private int characterID;
	private string characterName;
	private string textureName;
	public string StoryText;
	public CharacterSide Side;
	public StoryEventKind EventKind;
	public StoryEventTarget EventTarget;
	public string Effect;
	public int ItemID;
	public int Emotion;

	public string BgBattle;
	public string BgStage;
	public string BgUI;

	public int CharacterID
	{
		get {
			// The role-player ID is mapped to the player's current main team character, so readers
			// of CharacterID never see the fixed ID.
			if (IsRolePlayer(characterID))
				return DataStore.player.GetMainPlayerIDinTeam();
			return characterID;
		}
		set { characterID = value; }
	}

	public string CharacterName
	{
		get
		{
			// The name is cached once it is non-empty; a missing card leaves it null, so the
			// lookup repeats on the next read.
			if (!String.IsNullOrEmpty(characterName))
				return characterName;

			if (IsRolePlayer(characterID))
			{
				characterName = DataStore.player.Name;
			}
			else
			{
				CardData cardData = DataStore.GetCardData(characterID);
				if (cardData != null)
					characterName = cardData.Name;
			}

			return characterName;
		}
	}

	public string TextureName
	{
		get
		{
			if (!String.IsNullOrEmpty(textureName))
				return textureName;

			int cardID = characterID;
			if (IsRolePlayer(characterID)) {
				cardID =  DataStore.player.GetMainPlayerIDinTeam();
			}

			var cardData = DataStore.GetCardData(cardID);
			if (cardData != null)
				textureName = cardData.RoleTextureName;

			return textureName;
		}
	}

	public string SpriteName
	{
		get { return (TextureName + "_1"); }
	}

	public string EmotionTextureName
	{
		// Emotion 2 gives "<TextureName>_2", and EmotionSpriteName then gives "<TextureName>_2_0".
		get { return (TextureName + "_" + Emotion); }
	}

	public string EmotionSpriteName
	{
		get { return EmotionTextureName + "_0"; }
	}

	public Vector2 EmotionPosition
	{
		get {
			// This uses the mapped CharacterID, so the role-player line takes its offset from the
			// main team card.
			var cardData = DataStore.GetCardData(CharacterID);
			if (cardData != null)
				return new Vector2(cardData.EmotionX, cardData.EmotionY);

			return Vector2.zero;
		}
	}

	private bool IsRolePlayer(int ID)
	{
		return (ID == 1015003);
	}
}
