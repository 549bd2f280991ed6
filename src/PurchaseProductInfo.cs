/// <summary>
/// A store product as /store/info sends it (keyed by productId); iapProduct is the app store's entry.
/// </summary>
public class PurchaseProductInfo
{
	public string productId;
	public int Price;
	public int NTCoin;
	public int FreeNTCoin;
	public IapProduct iapProduct;
}
