using UnityEngine;

/// <summary>
/// The price button of a tavern or vendor row: what it buys and how the price is shown. Setting the
/// price writes the label, setting the currency picks its coin sprite.
/// </summary>
public class PriceComponent : MonoBehaviour
{
	public UILabel PriceLabel;
	public UISprite CurrencySprite;
	public int Index;
	public int ItemID;

	int price;
	CurrencyKind currency;

	public int Price
	{
		get { return price; }
		set
		{
			price = value;
			PriceLabel.text = value.ToString();
		}
	}

	public CurrencyKind Currency
	{
		get { return currency; }
		set
		{
			currency = value;
			CurrencySprite.spriteName = value == CurrencyKind.Game ? "T_COIN" : value == CurrencyKind.Store ? "market_coin" : "PIRATE_COIN";
		}
	}
}
