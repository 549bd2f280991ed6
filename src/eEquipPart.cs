/// <summary>
/// Equipment slots of a card (0..5): up to Main the slots of kinds 0..2, from Sub1 the sub slots (EquipmentData.Kind 3 items).
/// </summary>
public enum eEquipPart
{
	Main = 2,
	Sub1 = 3,
}
