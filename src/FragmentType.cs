/// <summary>
/// Fragment type codes zero to three: Character, Equipment, Prop, Stage.
/// </summary>
public enum FragmentType : int {
    Character = 0,
    Equipment = 1,
    Prop = 2,
    Stage = 3,
}
