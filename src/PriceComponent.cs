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

	public int Price
	{
		set { PriceLabel.text = value.ToString(); }
	}

	public CurrencyKind Currency
	{
		set
		{
			CurrencySprite.spriteName = value == CurrencyKind.Game ? "T_COIN" : value == CurrencyKind.Store ? "market_coin" : "PIRATE_COIN";
		}
	}
}
