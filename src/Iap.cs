/*
 * Wraps a platform store behind static calls that allow one product-list request and one purchase
 * at a time, each answered through a single stored callback. The store implementation raises
 * events. Purchases awaiting verification, and transactions returned with the product list, are
 * passed to the externally set verifier. Only a Valid or Paid result finishes a transaction and
 * removes it from the pending table. Pending transactions are verified one by one before the
 * product-list callback fires.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 内购业务封装，对平台支付方式进行封装，屏蔽底层实现。
/// </summary>
public class Iap {
	/// <summary>
	/// Gets the verification data, a flag that is true when resuming a pending transaction and
	/// false for a new purchase, and a continuation; the resume chain moves on only when the
	/// continuation is called.
	/// </summary>
	public static Action<Dictionary<string, string>, bool, Action<ReceiptVerifyResult>> verifier;

	static Impl impl;
	/// <summary>
	/// Keyed by transaction id, so a transaction reported more than once is stored once.
	/// </summary>
	static Dictionary<string, IapTransaction> unfinishedTransaction;

	static Action<List<IapProduct>> getProductListCallback;
	static Action<PurchaseResult> purchaseProductCallback;

	/// <summary>
	/// Runs on first use of the class, so the handlers are attached before any request reaches the
	/// implementation.
	/// </summary>
	static Iap() {
		unfinishedTransaction = new Dictionary<string, IapTransaction>();
		createImpl();
		impl.productListReceivedEvent += onProductListReceived;
		impl.purchaseAwaitingVerificationEvent += onPurchaseAwaitingVerification;
		impl.purchaseFailedEvent += onPurchaseFailed;
		impl.purchaseCancelledEvent += onPurchaseCancelled;
	}

	static void createImpl() {
		impl = new GooglePlayIap();		
	}

	public static void release() {
		impl.release();
	}

	public static void getProductList(string[] productIds, Action<List<IapProduct>> callback) {
		setCallback(ref getProductListCallback, callback);
		impl.getProductList(productIds);
	}

	public static void purchaseProduct(string productId, Action<PurchaseResult> callback) {
		setCallback(ref purchaseProductCallback, callback);
		impl.purchaseProduct(productId);
	}
	
	/// <summary>
	/// A callback slot is cleared only after its handler invokes it, so a second request before the
	/// first is answered throws here.
	/// </summary>
	static void setCallback<T>(ref T action, T callback) 
		where T: class {
		if (action != null)
			throw new InvalidOperationException("operation is in exection");
		if (verifier == null)
			throw new InvalidOperationException("verifier is null");
		action = callback;
	}

	static void onProductListReceived(List<IapTransaction> purchasedList, List<IapProduct> products) {
		if (purchasedList != null && purchasedList.Count > 0) {
			purchasedList.ForEach(delegate(IapTransaction t) {
				if (!unfinishedTransaction.ContainsKey(t.id))
					unfinishedTransaction.Add(t.id, t);
			});
		}
		// Keys are copied first because the verification results remove entries from the
		// dictionary while the walk is still running.
		if (unfinishedTransaction.Count > 0) {
			var keys = new string[unfinishedTransaction.Count];
			unfinishedTransaction.Keys.CopyTo(keys, 0);
			processUnfinishedTransactions(keys, 0,  products);
		}
		else {
			if (getProductListCallback != null) {
				getProductListCallback(products);
				getProductListCallback = null;
			}
		}
	}

	/// <summary>
	/// Verifies the keys in order, each one after the previous result arrives; for example, with
	/// keys [a, b], a is verified, then b, and index 2 ends the walk and delivers the products.
	/// </summary>
	static void processUnfinishedTransactions(string[] keys, int index, List<IapProduct> products) {
		if (index >= keys.Length) {
			if (getProductListCallback != null) {
				getProductListCallback(products);
				getProductListCallback = null;
			}
			return;
		}
		var t = unfinishedTransaction[keys[index]];
		verifier(t.verificationData,
		         true,
		         delegate (ReceiptVerifyResult result) {
			onPurchaseVerified(t, result);
			if (result == ReceiptVerifyResult.Paid) {
				// On Paid, the next key waits until the message box is dismissed.
				SimpleMsgBox.ShowMsg(GlobalString.PurchaseResumed, () => {
					processUnfinishedTransactions(keys, ++index, products);
				});	
			}
			else
				processUnfinishedTransactions(keys, ++index, products);
		});
	}

	/// <summary>
	/// Error and Invalid results leave the transaction pending, so it is tried again with the next
	/// product list.
	/// </summary>
	static void onPurchaseVerified(IapTransaction transaction, ReceiptVerifyResult result) {
		switch (result) {
		case ReceiptVerifyResult.Valid:
		case ReceiptVerifyResult.Paid:
			impl.finishPurchase(transaction);
			unfinishedTransaction.Remove(transaction.id);
			break;

		default:
			break;
		}
	}

	static void onPurchaseAwaitingVerification(IapTransaction transaction) {
		if (!unfinishedTransaction.ContainsKey(transaction.id))
			unfinishedTransaction.Add(transaction.id, transaction);

		verifier(transaction.verificationData, 
         	     false,
		       	 delegate(ReceiptVerifyResult result) {
			onPurchaseVerified(transaction, result);
			
			if (purchaseProductCallback != null) {
				// Any result not matched below is reported as Error.
				var r = PurchaseResult.Error;
				switch (result) {
				case ReceiptVerifyResult.Valid:
					r = PurchaseResult.Success;
					break;
				case ReceiptVerifyResult.Error:
					r = PurchaseResult.Error;
					break;
				case ReceiptVerifyResult.Invalid:
					r = PurchaseResult.Invalid;
					break;
				case ReceiptVerifyResult.Paid:
					r = PurchaseResult.Paid;
					break;
				}
				purchaseProductCallback.Invoke(r);
				purchaseProductCallback = null;
			}
		});
	}

	/// <summary>
	/// Failure and cancellation leave the pending table unchanged.
	/// </summary>
	static void onPurchaseFailed(string error) {
		Debug.Log("purchase failed : " + error);
		if (purchaseProductCallback != null) {
			purchaseProductCallback(PurchaseResult.Failed);
			purchaseProductCallback = null;
		}
	}

	static void onPurchaseCancelled(string error) {
		Debug.Log("purchase cancelled : " + error);
		if (purchaseProductCallback != null) {
			purchaseProductCallback(PurchaseResult.Cancelled);
			purchaseProductCallback = null;
		}
	}

	/// <summary>
	/// Contract that a platform store implements: the events carry its results back to the handlers
	/// above.
	/// </summary>
	public interface Impl {
		event Action<List<IapTransaction>, List<IapProduct>> productListReceivedEvent;
		event Action<IapTransaction> purchaseAwaitingVerificationEvent;
		event Action<string> purchaseFailedEvent;
		event Action<string> purchaseCancelledEvent;

		void release();
		void getProductList(string[] productIds);
		void purchaseProduct(string productId);
		void finishPurchase(IapTransaction transaction);
	}
}
