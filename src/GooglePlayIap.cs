using System;
using System.Collections.Generic;

/// <summary>
/// The app store's billing service as a stand-in: it lists the requested products and answers every
/// purchase as cancelled. Only a test's own call to paid gives the next purchase a receipt, which then
/// waits for verification as an unfinished transaction until finishPurchase.
/// </summary>
public class GooglePlayIap : Iap.Impl
{
	public event Action<List<IapTransaction>, List<IapProduct>> productListReceivedEvent;
	public event Action<IapTransaction> purchaseAwaitingVerificationEvent;
	public event Action<string> purchaseFailedEvent;
	public event Action<string> purchaseCancelledEvent;

	static Dictionary<string, string> nextReceipt;
	static int orders;
	List<IapTransaction> unfinished = new List<IapTransaction>();

	/// <summary>
	/// For tests: the next purchase is paid and reports this receipt for verification.
	/// </summary>
	public static void paid(Dictionary<string, string> receipt)
	{
		nextReceipt = receipt;
	}

	/// <summary>
	/// The stand-in holds no connection to the service; unfinished transactions stay, as the store keeps them.
	/// </summary>
	public void release()
	{
	}

	public void getProductList(string[] productIds)
	{
		List<IapProduct> products = new List<IapProduct>();
		foreach (string id in productIds)
			products.Add(new IapProduct { id = id, title = id, price = string.Empty });
		if (productListReceivedEvent != null)
			productListReceivedEvent(new List<IapTransaction>(unfinished), products);
	}

	/// <summary>
	/// The service answers on a later frame, when its purchase screen closes.
	/// </summary>
	public void purchaseProduct(string productId)
	{
		Dictionary<string, string> receipt = nextReceipt;
		nextReceipt = null;
		App.runAtNextFrame(() => {
			if (receipt == null)
			{
				if (purchaseCancelledEvent != null)
					purchaseCancelledEvent("purchase of " + productId + " cancelled");
				return;
			}
			IapTransaction transaction = new IapTransaction { id = "order" + (++orders), verificationData = receipt };
			unfinished.Add(transaction);
			if (purchaseAwaitingVerificationEvent != null)
				purchaseAwaitingVerificationEvent(transaction);
		});
	}

	public void finishPurchase(IapTransaction transaction)
	{
		unfinished.Remove(transaction);
	}
}
