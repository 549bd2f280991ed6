/// <summary>
/// Equipment slots of a card: the main slot, then the sub slots from Sub1 (EquipmentData.Kind of sub items).
/// </summary>
public enum eEquipPart
{
	Main = 0,
	Sub1 = 1,
}
