/// <summary>
/// EquipmentData.Kind of the items that are not levelled up: Fashion (refine only) and SpItem (no effect).
/// </summary>
public enum EquipmentKind
{
	Fashion = 3,
	SpItem = 4,
}
