/*
 * Coin shop entry with index, name, coin amount, price, a hot flag and a purchase index.
 */
using UnityEngine;
using System.Xml;

public class ItemCoinData {	
	private int index;
	private string name;
	private int value;
	private int hot;
	private int price;
	private int purchase_index;
	
	public ItemCoinData(){
	}
	
	public ItemCoinData(XmlNode _n)
	{
	}
	
	public int Index { get { return index; } }
	public string Name { get { return name; } }
	public int Coin { get { return value; } }	
	public int Price { get { return price; } }
	/// <summary>
	/// Hot is true only when the stored value is exactly 1.
	/// </summary>
	public bool Hot { get { return hot == 1 ? true : false; } }
	public int PurchaseIndex { get { return purchase_index; } }
}
