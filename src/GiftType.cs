/// <summary>
/// Gift type codes zero to four, Accessories through Special.
/// </summary>
public enum GiftType : int {
    Accessories = 0,
    Weapon = 1,
    Food = 2,
    Antique = 3,
    Special = 4,
}
