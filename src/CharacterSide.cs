/// <summary>
/// Character side codes: Left is zero, Right one, None two.
/// </summary>
public enum CharacterSide : int {
    Left = 0,
    Right = 1,
    None = 2,
}
