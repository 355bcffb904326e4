/*
 * Loads the in-app product list from the game server and runs Facebook Canvas payments, reporting
 * both through the static ActionLoadStoreFinished and ActionProductPurchased events. LoadStore
 * asks NetworkHandler for the list only in the canvas build, and handleOnSelectIapList fills the
 * SKU-keyed product map and raises the load event. BuyProduct records the SKU in _processedSKU
 * before starting the payment, and FacebookPaymentCallback reads it back to label the result, so
 * one purchase should finish before the next begins.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.MiniJSON;
using System;

public class FacebookInAppPurchaseManager : SceneSingleton<FacebookInAppPurchaseManager> {

	#region delegate
	/// <summary>
	/// Initialized to an empty lambda, so raising the event needs no null check even when nothing
	/// has subscribed.
	/// </summary>
	public static event Action<FacebookBillingResult> ActionProductPurchased = (a) => {
	};

	public static event Action<bool> ActionLoadStoreFinished = (a) => {
	};
	#endregion

	private string _processedSKU;
	private bool _IsProductRetrievingInProcess = false;
	private bool _IsInventoryLoaded = false;
	private Dictionary<string,IAPItem> _productsIds = new Dictionary<string, IAPItem>();

	/// <summary>
	/// Returns null, not an empty map, until at least one product is loaded, so callers must check
	/// for null.
	/// </summary>
	public Dictionary<string,IAPItem> ProductIds {
		get {
			if (_productsIds.Count == 0)
				return null;
			return _productsIds;
		}
	}

	void Awake () {
		// When a second manager arrives with a new scene, it destroys its own GameObject so that
		// the first one stays the only instance.
		FacebookInAppPurchaseManager[] objs = FindObjectsOfType<FacebookInAppPurchaseManager>();
		if (objs.Length > 1)
		{
			Destroy(this.gameObject);
			return;
		}
		DontDestroyOnLoad(this);
	}

	public void LoadStore() {
		if (_IsInventoryLoaded) {
			// Invoke finds the method by name, so renaming AlreadyLoadStoreFinished breaks this
			// path without a compile error; the short delay makes the event fire after LoadStore
			// has returned.
			Invoke("AlreadyLoadStoreFinished",0.1F);
			return;
		}

		if (_IsProductRetrievingInProcess) {	// WORKING ....
			return;
		}

		if (Utility.IS_CANVAS_VERSION) {
			SceneSingleton<NetworkHandler>.Instance.selectIapList(
				delegate (NetworkResult t) {
					handleOnSelectIapList(t);
				}
			);
		}
	}


	void handleOnSelectIapList(NetworkResult t) {

		_IsProductRetrievingInProcess = true;
		
		List<IAPItem> result = NetworkHandlerCallback.onSelectIapList(t);
		if (result == null || result.Count == 0) {
			_IsProductRetrievingInProcess = false;

			ActionLoadStoreFinished(false);
		}
		else {
			foreach(IAPItem item in result) {
				// SKUs that are already present are skipped, so a reload keeps the first item seen
				// for each SKU.
				if (!_productsIds.ContainsKey(item.sku))
					_productsIds.Add(item.sku,item);
			}
			_IsInventoryLoaded = true;
			
			_IsProductRetrievingInProcess = false;
			
			ActionLoadStoreFinished(true);
		}
	}

	protected void networkHandlerOnLoadStore(NetworkResult result) {
		_IsProductRetrievingInProcess = true;

		Debug.Log("networkHandlerOnLoadStore : "+result.response);
		
		if(result.success) {
			Dictionary<string, object> data = result.data;
			if(data == null)
				return;
			
			if(data.ContainsKey("iap_data")) {
				List<object> list = data["iap_data"] as List<object>;
				foreach(object oitem in list) {
					Dictionary<string, object> itemData = oitem as Dictionary<string, object>;
					string title = itemData["title"] as string;
					string desc = itemData["desc"] as string;
					string sku = itemData["sku"] as string;
					string value = itemData["value"] as string;
					string currency = itemData["currency"] as string;
					IAPItem p = new IAPItem(title,desc,sku,value,currency);
					_productsIds.Add(sku,p);
				}
			}
			
			_IsInventoryLoaded = true;
			
			_IsProductRetrievingInProcess = false;

			ActionLoadStoreFinished(true);
		}
		else {
			_IsProductRetrievingInProcess = false;
			ActionLoadStoreFinished(false);
		}
	}

	protected void FacebookPaymentCallback(Facebook.Unity.IPayResult result) {
		if (string.IsNullOrEmpty(result.Error)) {
			Debug.Log("Payment complete");
			Debug.Log(result.RawResult);
			string paymentId;
			object dummy;
			result.ResultDictionary.TryGetValue("payment_id", out dummy);
			// Convert.ToString turns a missing payment_id (null) into an empty string, which the
			// next check reports as an "error" result.
			paymentId = System.Convert.ToString(dummy);
			Debug.Log("paymentId["+paymentId+"]");
			if (string.IsNullOrEmpty(paymentId)) {
				ActionProductPurchased(new FacebookBillingResult(_processedSKU,string.Empty,"error"));
			}
			else {
				ActionProductPurchased(new FacebookBillingResult(_processedSKU,paymentId,string.Empty));
			}
		}
		else {
			Debug.Log("[Payment error]" + result.Error);
			ActionProductPurchased(new FacebookBillingResult(_processedSKU,string.Empty,result.Error));
		}
	}

	public void BuyProduct(string sku)
	{
		_processedSKU = sku;

		Debug.Log("SKU="+sku);

		Facebook.Unity.FB.Canvas.PayWithProductId(sku,"purchaseiap",1, null, null, null, null, null, FacebookPaymentCallback);
	}

	public void AlreadyLoadStoreFinished() {
		ActionLoadStoreFinished(true);
	}

	public bool IsInventoryLoaded() {
		return _IsInventoryLoaded;
	}
}
