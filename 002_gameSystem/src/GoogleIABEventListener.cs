/*
 * Passes Google Play billing results into Binding. Handlers are attached to GoogleIABManager's
 * static events in Awake and detached in OnDestroy. Each handler sets Binding's status code,
 * receipt text or enable flag, and the inventory handler also refills the static list of owned
 * product ids.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sits on a scene object and writes what the billing events report into Binding's status and
/// receipt, and the owned purchases that are still to be restored (read by kakin_game_chk).
/// </summary>
public class GoogleIABEventListener : MonoBehaviour {
	/// <summary>
	/// Starts empty, so code that reads it before any inventory query sees zero items.
	/// </summary>
	public static string[] restore_item = new string[0];
	public static int restore_item_cnt = 0;

	void Awake() {
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
	}

	/// <summary>
	/// The events are static, so without these removals a destroyed listener would stay attached
	/// and keep being called.
	/// </summary>
	void OnDestroy() {
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
	}

	void billingSupportedEvent() {
		Binding.enable_flg = 1;
	}

	void queryInventorySucceededEvent(List<GooglePurchase> purchases) {
		// A fresh array sized to the result replaces the old one each time; an empty list still
		// reports KAKIN_LIST_OK with a count of 0.
		restore_item = new string[purchases.Count];
		restore_item_cnt = 0;
		foreach (GooglePurchase purchase in purchases) {
			restore_item[restore_item_cnt++] = purchase.productId;
		}
		Binding.kakin_stat_set((int)KakinStat.KAKIN_LIST_OK);
	}

	void queryInventoryFailedEvent(string error) {
		Binding.kakin_stat_set((int)KakinStat.KAKIN_LIST_ERR);
	}

	void purchaseSucceededEvent(GooglePurchase purchase) {
		Binding.kakin_receipt = purchase.originalJson;
		Binding.kakin_stat_set((int)KakinStat.KAKIN_RECEIPT_CHK);
	}

	void purchaseFailedEvent(string error, int response) {
		Binding.kakin_receipt = error;
		// Response 1 counts as a cancel and any other value as an error; in both cases the error
		// text takes the receipt's place.
		Binding.kakin_stat_set((response == 1) ? (int)KakinStat.KAKIN_BUY_CANCEL : (int)KakinStat.KAKIN_BUY_ERR);
	}
}
