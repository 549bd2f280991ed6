/// <summary>
/// Friendship condition codes: Character is one and Equipment is two.
/// </summary>
public enum FriendshipConditionType : int {
    Character = 1,
    Equipment = 2,
}
