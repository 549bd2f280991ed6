/// <summary>
/// Card gacha kinds: FRIENDSHIP is one and GEM is two.
/// </summary>
public enum CardGachaKind : int {
    FRIENDSHIP = 1,
    GEM = 2,
}
