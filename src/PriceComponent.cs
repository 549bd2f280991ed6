using UnityEngine;

/// <summary>
/// The price button of a tavern or vendor row: what it buys and how the price is shown.
/// </summary>
public class PriceComponent : MonoBehaviour
{
	public UILabel PriceLabel;
	public UISprite CurrencySprite;
	public int Index;
	public int ItemID;
	public int Price;
	public CurrencyKind Currency;
}
