/*
 * Gem shop entry with gem amounts, hot and first-purchase flags, and the store product id.
 */
using UnityEngine;
using System.Xml;

public class ItemGemData {	
	private int index;
	private string name;
	private string iap_sku_id;
	private int value;
	private int extra_value;
	private int hot;
	private int firstPurchase;

	
	public ItemGemData(){
	}
	
	public ItemGemData(XmlNode _n)
	{
	}
	
	public int Index { get { return index; } }
	public string Name { get { return name; } }
	public int Gem { get { return value; } }
	public bool Hot { get { return hot == 1 ? true : false; } }
    /// <summary>
    /// Both flags are true only for a stored 1.
    /// </summary>
    public bool FirstPurchase { get { return firstPurchase == 1? true : false; } }

    /// <summary>
    /// The product id is a fixed prefix followed by the stored sku suffix.
    /// </summary>
    public string IAPProductSKUID { get { return "woz.item.currency." + iap_sku_id; } }
	public int ExtraGem { get { return extra_value; } }
}
