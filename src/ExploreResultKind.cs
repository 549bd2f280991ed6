/// <summary>
/// Explore result grades coded zero to three, Regular through SuperBig.
/// </summary>
public enum ExploreResultKind : int {
    Regular = 0,
    Big = 1,
    Super = 2,
    SuperBig = 3,
}
