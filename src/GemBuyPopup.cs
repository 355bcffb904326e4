/*
 * Builds the gem shop list and connects it to the store. On Awake, one GemButton is cloned from
 * the sample for each gem pack except first-purchase packs, and skuList and gemButtonList are
 * filled in the same order. The store's product list is then requested with this popup as
 * listener. RequestComplete matches each returned item to a button by its position in skuList.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GemBuyPopup : MonoBehaviour, IIAPHelperListener {
	public UIGrid grid;
	
	public GemButton buttonSample;

    /// <summary>
    /// Parallel to gemButtonList: the SKU at position i belongs to the button at position i, and
    /// RequestComplete depends on this.
    /// </summary>
    public List<string> skuList;

    public List<GemButton> gemButtonList;

    public UISprite popup_bg;

    public GameObject eventBannerObject;
    public GameObject titleObject;

    public GameObject closeObject;

    public string layerName;
    
    void Awake() {
        LoadItemGemData();
    }

    void OnDestroy() {
        if ( IAPHelper.Instance != null ) {
            IAPHelper.Instance.CancelListener();
        }
    }

    void LoadItemGemData() {
        gemButtonList = new List<GemButton>();
        skuList = new List<string>();

		Dictionary<string, ItemGemData> itemGemDataDict = Singleton<GameDataManager>.Instance.GemDataDict;

        foreach( var itemGemData in itemGemDataDict.Values )
        {
            if ( itemGemData.FirstPurchase )
                continue;
            
            skuList.Add( itemGemData.IAPProductSKUID );

            GameObject button = GameObject.Instantiate(buttonSample.gameObject, new Vector3(0, 0, 1), Quaternion.identity) as GameObject;
            GemButton gemButton = button.GetComponent<GemButton>();
            gemButton.scrollView = grid.transform.parent.GetComponent<UIScrollView>();

            // The layer is looked up by name from layerName, which needs to name an existing
            // layer.
            NGUITools.SetLayer(button, LayerMask.NameToLayer(layerName));

            button.transform.parent = grid.transform;
            button.transform.position = new Vector3(0, 0, 0);
            button.transform.localScale = new Vector3(1, 1, 1);

            gemButton.SetGemData(itemGemData);
            gemButton.messageReceiver = this.gameObject;
            gemButtonList.Add(gemButton);
        }
        // Lays out the grid once, after all buttons have been added.
        grid.Reposition();

        IAPHelper.Instance.InitializeItemList(this);
    }

    public void RequestComplete(List<IAPItem> _itemList)
	{
        if (_itemList == null)
        {
            return;
        }

        foreach (IAPItem iapItem in _itemList)
        {
            string skuKey = iapItem.sku;
            // Only the first button with a given SKU is matched, and SKUs not in the list are
            // skipped. The index also picks the button's icon name.
            int gemButtonIndex = (skuList.Contains(skuKey)) ? skuList.IndexOf(skuKey) : -1;
            if (gemButtonIndex >= 0) {
                gemButtonList[gemButtonIndex].SetIapLoaded(iapItem, gemButtonIndex);
            }
        }
    }
    
    public void RequestFailed()
    {
    }

    public void PurchaseComplete(string _sku) {
    }

    public void PurchaseFailed() {
    }

    void popupClosed() {
    }
}
