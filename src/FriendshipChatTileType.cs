/// <summary>
/// The gift kind argument of DataStore.GetGiftStoryIdx for the story after a friendship stage.
/// </summary>
public enum FriendshipChatTileType
{
	FriendStageDone = 6,
}
