// Stand-in for the Google Play in-app billing plugin (GoogleIAB, GoogleIABManager's events and
// GooglePurchase). Nobody pays on this machine: setup and the inventory answer at once, and a
// purchase ends cancelled, or failed when billing is not set up or the item is already owned.
// Only a test's own call to GoogleIAB.TestOnlyApproveNextPurchase makes the next purchase succeed.
using System;
using System.Collections.Generic;

public static class GoogleIAB
{
	private static bool bound;
	private static bool approve_next;
	private static readonly List<GooglePurchase> owned = new List<GooglePurchase>();

	public static void init(string publicKey)
	{
		bound = true;
		GoogleIABManager.billingSupportedEvent?.Invoke();
	}

	public static void unbindService()
	{
		bound = false;
	}

	public static bool areSubscriptionsSupported()
	{
		return bound;
	}

	public static void queryInventory(string[] skus)
	{
		if (!bound) {
			GoogleIABManager.queryInventoryFailedEvent?.Invoke("billing service is not set up");
			return;
		}
		GoogleIABManager.queryInventorySucceededEvent?.Invoke(owned.FindAll(p => Array.IndexOf(skus, p.productId) >= 0));
	}

	public static void purchaseProduct(string sku)
	{
		// Response codes as the store reports them: 1 user cancelled, 3 billing unavailable, 7 item already owned.
		if (!bound) {
			GoogleIABManager.purchaseFailedEvent?.Invoke("billing service is not set up", 3);
		} else if (owned.Exists(p => p.productId == sku)) {
			GoogleIABManager.purchaseFailedEvent?.Invoke("item already owned", 7);
		} else if (!approve_next) {
			GoogleIABManager.purchaseFailedEvent?.Invoke("user cancelled", 1);
		} else {
			approve_next = false;
			GooglePurchase purchase = new GooglePurchase(sku);
			owned.Add(purchase);
			GoogleIABManager.purchaseSucceededEvent?.Invoke(purchase);
		}
	}

	public static void consumeProduct(string sku)
	{
		owned.RemoveAll(p => p.productId == sku);
	}

	// For tests only; the game never calls it.
	public static void TestOnlyApproveNextPurchase()
	{
		approve_next = true;
	}
}

public static class GoogleIABManager
{
	public static Action billingSupportedEvent;
	public static Action<List<GooglePurchase>> queryInventorySucceededEvent;
	public static Action<string> queryInventoryFailedEvent;
	public static Action<GooglePurchase> purchaseSucceededEvent;
	public static Action<string, int> purchaseFailedEvent;
}

public class GooglePurchase
{
	public readonly string productId;
	public readonly string orderId;
	public readonly string purchaseToken;
	public readonly string originalJson;

	public GooglePurchase(string sku)
	{
		productId = sku;
		orderId = Guid.NewGuid().ToString("N");
		purchaseToken = Guid.NewGuid().ToString("N");
		originalJson = "{\"orderId\":\"" + orderId + "\",\"productId\":\"" + productId + "\",\"purchaseToken\":\"" + purchaseToken + "\",\"purchaseState\":0}";
	}
}
