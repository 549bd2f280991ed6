/// <summary>
/// A product as the app store lists it.
/// </summary>
public class IapProduct
{
	public string id;
	public string title;
	public string price;
}
