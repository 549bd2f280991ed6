/// <summary>
/// ItemData.Resource: where an item is obtained.
/// </summary>
public enum ItemResourceType
{
	None = 0,
	Stage = 1,
	Activity = 2,
	EquipmentStore = 3,
	FreeText = 4,
}
