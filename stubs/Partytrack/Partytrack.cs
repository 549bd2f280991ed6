// Stand-in for the Partytrack SDK (install and event tracking): sends nothing and logs each call.
using UnityEngine;

public static class Partytrack {
	public static void start(int appId, string appKey) {
		Debug.Log("Partytrack start " + appId);
	}

	public static void sendEvent(int eventId) {
		Debug.Log("Partytrack event " + eventId);
	}

	public static void sendPayment(string itemName, int quantity, string currency, int price) {
		Debug.Log("Partytrack payment " + itemName + " x" + quantity + " " + price + " " + currency);
	}
}
