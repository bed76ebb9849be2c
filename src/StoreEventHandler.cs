/*
 * Applies Soomla store events to the game's saved state and screens. A completed coin-pack
 * purchase adds 10000 to the saved TotalCoin and refreshes the option screen's coin label and
 * boost toggles. Buying the no_ads item sets PlayConfig's NoAds flag and hides the menu's
 * remove-ads button. Refunds undo these effects, and coins are clamped at zero. The menu's
 * one-time setup subscribes these handlers just before it initializes the store; the other
 * handlers only log or do nothing.
 */
using System.Collections.Generic;
using Soomla.Store;
using Soomla;
using UnityEngine;

public class StoreEventHandler : MonoBehaviour {
	/// <summary>
	/// Set by the first Awake; the menu reaches the handler through this field to subscribe it.
	/// </summary>
	public static StoreEventHandler instance = null;
	void Awake() {
		// The first copy to wake becomes the shared instance, and later copies destroy their own
		// game object.
		if (instance == null) {
			instance = this;
		} else if (instance != null) {
			Destroy(gameObject);
		}

		// Keep game object when the scene is loaded
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Each += adds another delegate to the static StoreEvents, so a second call would run every
	/// handler twice per event; the menu calls this once, inside its OneTimeConfig guard.
	/// </summary>
	public void InitializeEventHandler() {
		StoreEvents.OnMarketPurchase += onMarketPurchase;
		StoreEvents.OnMarketRefund += onMarketRefund;
		StoreEvents.OnItemPurchased += onItemPurchased;
		StoreEvents.OnGoodEquipped += onGoodEquipped;
		StoreEvents.OnGoodUnEquipped += onGoodUnequipped;
		StoreEvents.OnGoodUpgrade += onGoodUpgrade;
		StoreEvents.OnBillingSupported += onBillingSupported;
		StoreEvents.OnBillingNotSupported += onBillingNotSupported;
		StoreEvents.OnMarketPurchaseStarted += onMarketPurchaseStarted;
		StoreEvents.OnItemPurchaseStarted += onItemPurchaseStarted;
		StoreEvents.OnCurrencyBalanceChanged += onCurrencyBalanceChanged;
		StoreEvents.OnGoodBalanceChanged += onGoodBalanceChanged;
		StoreEvents.OnMarketPurchaseCancelled += onMarketPurchaseCancelled;
		StoreEvents.OnRestoreTransactionsStarted += onRestoreTransactionsStarted;
		StoreEvents.OnRestoreTransactionsFinished += onRestoreTransactionsFinished;
		StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;
		StoreEvents.OnUnexpectedStoreError += onUnexpectedStoreError;
		StoreEvents.OnIabServiceStarted += onIabServiceStarted;
		StoreEvents.OnIabServiceStopped += onIabServiceStopped;
	}

	public void onUnexpectedStoreError(int errorCode){
		SoomlaUtils.LogError("ELLAZO: StoreEventHandler", "error with code: " + errorCode);
	}

	public void onMarketPurchase(PurchasableVirtualItem pvi, 
	                             string payload, Dictionary<string, string> extra) {
		Debug.Log ("ELLAZO: purchase operation has completed successfully (market purchase event)");
		// Only these two item IDs change state; any other purchased item is only logged.
		if (pvi.ItemId == "10k_coin_pack") {
			Debug.Log ("ELLAZO: buy 10k_coin_pack");
			// GetInt without a default reads 0 for a missing key, so a balance of 250 becomes
			// 10250 and a first purchase gives 10000.
			PlayerPrefs.SetInt ("TotalCoin", PlayerPrefs.GetInt ("TotalCoin") + 10000);
			// GameObject.Find only works while the option scene's UIOptController object is
			// loaded, so this branch expects the purchase to finish on that screen, which is where
			// AddCoin starts it.
			GameObject.Find ("UIOptController").GetComponent<UIOptController> ().coinNumber.text =
				PlayerPrefs.GetInt ("TotalCoin", 0).ToString ();
			GameObject.Find ("UIOptController").GetComponent<UIOptController> ().UpdateToggleState ();
		} else if (pvi.ItemId == "no_ads") {
			Debug.Log ("ELLAZO: buy no_ads");
			// The game and menu screens read NoAds to skip banners and interstitial ads.
			PlayConfig.instance.NoAds = true;
			GameObject.Find ("UIMenuController").GetComponent<UIMenuControler> ().removeAds.SetActive (false);
		}
	}
	
	public void onMarketRefund(PurchasableVirtualItem pvi) {
		Debug.Log ("ELLAZO: refund operation has been completed successfully (market refund event)");
		if (pvi.ItemId == "10k_coin_pack") {
			Debug.Log ("ELLAZO: refund 10k_coin_pack");
			// Coins may already be spent, so the total is clamped: 4000 becomes 0 instead of
			// -6000, while 15000 becomes 5000.
			if(PlayerPrefs.GetInt ("TotalCoin") < 10000){
				PlayerPrefs.SetInt ("TotalCoin", 0);
			} else {
				PlayerPrefs.SetInt ("TotalCoin", PlayerPrefs.GetInt ("TotalCoin") - 10000);
				GameObject.Find ("UIOptController").GetComponent<UIOptController> ().coinNumber.text =
					PlayerPrefs.GetInt ("TotalCoin", 0).ToString ();
				GameObject.Find ("UIOptController").GetComponent<UIOptController> ().UpdateToggleState ();
			}
		} else if (pvi.ItemId == "no_ads") {
			Debug.Log ("ELLAZO: refund no_ads");
			// Taking the item back from the inventory matters because the menu's Start sets NoAds
			// again from the no_ads balance.
			StoreInventory.TakeItem ("no_ads", 1);
			PlayConfig.instance.NoAds = false;
		}
	}
	
	public void onItemPurchased(PurchasableVirtualItem pvi, string payload) {
		Debug.Log ("ELLAZO: item purchase event");
	}
	
	public void onGoodEquipped(EquippableVG good) {
	}
	
	public void onGoodUnequipped(EquippableVG good) {
	}
	
	public void onGoodUpgrade(VirtualGood good, UpgradeVG currentUpgrade) {
	}
	
	public void onBillingSupported() {
		Debug.Log ("ELLAZO: billing supported event");
	}
	
	public void onBillingNotSupported() {
		Debug.Log ("ELLAZO: billing NOT supported event");
	}
	
	public void onMarketPurchaseStarted(PurchasableVirtualItem pvi) {
		Debug.Log ("ELLAZO: market purchase started event");
	}
	
	public void onItemPurchaseStarted(PurchasableVirtualItem pvi) {
		Debug.Log ("ELLAZO: item purchase started event");
	}
	
	public void onMarketPurchaseCancelled(PurchasableVirtualItem pvi) {
		Debug.Log ("ELLAZO: purchase operation has been cancelled by the user (market refund event)");
		if (pvi.ItemId == "10k_coin_pack") {
			Debug.Log ("ELLAZO: cancel 10k_coin_pack");
		} else if (pvi.ItemId == "no_ads") {
			Debug.Log ("ELLAZO: cancel no_ads");
		}
	}
	
	public void onCurrencyBalanceChanged(VirtualCurrency virtualCurrency, int balance, int amountAdded) {
	}
	
	public void onGoodBalanceChanged(VirtualGood good, int balance, int amountAdded) {
	}
	
	public void onRestoreTransactionsStarted() {
		Debug.Log ("ELLAZO: restore transactions process started event");
	}
	
	public void onRestoreTransactionsFinished(bool success) {
		Debug.Log ("ELLAZO: restore transactions process finished event");
	}
	
	public void onSoomlaStoreInitialized() {
		Debug.Log ("ELLAZO: Confirmed that store is initialized");
	}
	
	public void onIabServiceStarted() {
	}
	
	public void onIabServiceStopped() {
	}
}
