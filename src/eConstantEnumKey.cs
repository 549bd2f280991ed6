/// <summary>
/// Named keys of game constants; only the player's level cap appears.
/// </summary>
public enum eConstantEnumKey
{
	PLAYER_MAX_LEVEL = 3,
}
