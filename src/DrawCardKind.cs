/// <summary>
/// Card draw kinds; GEM, at one, is the only member.
/// </summary>
public enum DrawCardKind : int {
    GEM = 1,
}
