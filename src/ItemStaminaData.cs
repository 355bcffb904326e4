/*
 * Holds a stamina shop item's index, name, price, purchase index, currency and icon behind
 * read-only properties, and maps an item index to an icon sprite name.
 */
using UnityEngine;
using System.Xml;

public class ItemStaminaData
{
	private int index;
	private string name;
	private int price;
	private int purchase_index;
	private int currency_type;
	private string icon_name;

	/// <summary>
	/// Indices 0, 1 and 2 each map to an icon name; any other index, negatives included, falls back
	/// to "stamina_1", the same name as index 2.
	/// </summary>
	public static string staminaItemIconSrc(int itemIndex)
	{		
		if (itemIndex == 0)
		{
			return "stamina_2";
		}
		else if (itemIndex == 1)
		{
			return "stamina_3";
		}
		else if (itemIndex == 2)
		{
			return "stamina_1";
		}
		return "stamina_1";
	}

	[SerializeField] private string desc;




	public ItemStaminaData ()
	{
	}
	
	public ItemStaminaData (XmlNode _n)
	{
	}

	public int Index { get { return index; } }
	public string Name { get { return name; } }
	public int Price { get { return price; } }
	public int PurchaseIndex { get { return purchase_index; } }
	public string Description { get { return desc; } }
	public ECurrencyType CurrencyType {	get { return (ECurrencyType)currency_type;	}	}
	public string IconName { get { return icon_name; } }
}
