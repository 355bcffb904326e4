/*
 * Keeps one store purchase (store name, transaction ID, payload) and maps the store name to a
 * PurchaseType by exact, case-sensitive string comparison.
 */
using UnityEngine;

[System.Serializable]
public class PurchaseReceipts
{
	public string Store;            
	public string TransactionID;    
	public string Payload;          

	public PurchaseType PurchaseType
	{
		get
		{
			// android
			if (Store == "GooglePlay")
				return PurchaseType.PurchaseType_Android;

			// apple
			if (Store == "AppleAppStore")
				return PurchaseType.PurchaseType_iOS;

			// amazon
			if (Store == "AmazonApps")
				return PurchaseType.PurchaseType_Amazon;

			// Any other store name, or a null one, yields the fake type.
			return PurchaseType.PurchaseType_Fake;
		}
	}
}
