/// <summary>
/// Gift box tabs: LoginReward is zero and LevelReward is one.
/// </summary>
public enum GiftBoxTabKind : int {
    LoginReward = 0,
    LevelReward = 1,
}
