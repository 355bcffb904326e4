/*
 * Holds one in-app purchase product for display: title, description, sku, price text and value,
 * currency, sale price and reward amounts. Four constructors fill it from different sources. Those
 * built from price text or from a Unity IAP Product set the sale price text equal to the price and
 * leave both reward values at 0.
 */
using UnityEngine.Purchasing;

[System.Serializable]
public class IAPItem
{
	public string description;
	public string price;
	public float priceValue;
	public string sku;
	public string title;
	
	public string currencyCode;
	public string salePrice;
	public float salePriceValue;

	public int value;
	public int extraValue;

	public IAPItem()
	{
	}

	public IAPItem( string _description, string _price, string _sku, string _title, 
	               float _priceValue, string _currencyCode,
	               string _salePrice, float _salePriceValue, int _value, int _extraValue )
	{
		this.description = _description;
		this.price = _price;
		this.sku = _sku;
		this.title = _title;
		this.priceValue = _priceValue;
		this.currencyCode = _currencyCode;
		this.salePrice = _salePrice;
		this.salePriceValue = _salePriceValue;
		this.value = _value;
		this.extraValue = _extraValue;
	}
    public IAPItem( string _description, string _price, string _sku, string _title, 
	               float _salePriceValue, string _currencyCode )
	{
		this.description = _description;
        // The price text is the currency code, a space and the raw price; e.g. "USD" and "0.99"
        // give "USD 0.99".
        this.price = string.Format("{0} {1}", _currencyCode, _price);
		this.sku = _sku;
		this.title = _title;
        // Convert.ToSingle parses with the current culture and throws FormatException on text that
        // is not a number.
        this.priceValue = System.Convert.ToSingle(_price);
		this.currencyCode = _currencyCode;
		this.salePrice = this.price;
        // Only the sale price value comes from the caller; the sale price text copies the prefixed
        // price.
        this.salePriceValue = _salePriceValue;
		this.value = 0;
		this.extraValue = 0;
	}

	public IAPItem( string _title, string _description, string _sku, string _price, string _currencyCode )
	{
		this.description = _description;
        this.price = string.Format("{0} {1}", _currencyCode, _price);
		this.sku = _sku;
		this.title = _title;
        this.priceValue = System.Convert.ToSingle(_price);
		this.currencyCode = _currencyCode;
		this.salePrice = this.price;
        this.salePriceValue = this.priceValue;
		this.value = 0;
		this.extraValue = 0;
	}

	public IAPItem( Product product )
	{
		this.title = product.metadata.localizedTitle;
		this.description = product.metadata.localizedDescription;
        this.priceValue = System.Convert.ToSingle(product.metadata.localizedPrice);
        // Here price keeps the store's localized string as it is, without the currency prefix that
        // the string constructors add.
        this.price = product.metadata.localizedPriceString;
        this.currencyCode = product.metadata.isoCurrencyCode;
        this.sku = product.definition.storeSpecificId;
		this.salePrice = this.price;
        this.salePriceValue = this.priceValue;
		this.value = 0;
		this.extraValue = 0;
	}
}
