/*
 * Holds one vendor offer's data and the UI parts of its slot, which EquipVendorView fills and
 * reads.
 */
using UnityEngine;

public class EquipVendorItemType
{
	public int ID;
	public CurrencyKind Currency;
	public int Price;
	public bool Bought;
}

public class EquipVendorItem : MonoBehaviour
{
	public EquipVendorItemType Item;
	public UITexture ItemSprite;
	public UISprite FrameSp;
	public UISprite IconBackground;
	public GameObject PriceObject;
	public UISprite ButtonBackground;

	void Start()
	{

	}

}
