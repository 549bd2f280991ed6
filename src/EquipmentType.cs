/// <summary>
/// Equipment type codes zero to four, Weapon through Material.
/// </summary>
public enum EquipmentType : int {
    Weapon = 0,
    Armor = 1,
    Ring = 2,
    Treasure = 3,
    Material = 4,
}
