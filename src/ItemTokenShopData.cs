using UnityEngine;
using System.Xml;

[System.Serializable]
public class ItemTokenShopData
{
	public enum ETokenShopItemType
	{
		BeforeItem,
		InGameItem,
		AfterItem,
		StaminaItem,
		CharacterItem,
	}

	[SerializeField]
	private int index;
	/// <summary> 게임 도중 아이템, 라이프 회복, 블록 변경 등 </summary>
	[SerializeField]
	private int item_type;
	/// <summary> 해당 토큰 아이템에 대한 class_id </summary>
	[SerializeField]
	private int item_index;	
	/// <summary> 구입 비용 </summary>
	[SerializeField]
	private int price;
	/// <summary> 아이템 개수 </summary>
	[SerializeField]
	private int amount;
	/// <summary> 상품 인덱스 [토큰 상품 순서대로 01~09] </summary>
	[SerializeField]
	private int purchase_index;

	public ItemTokenShopData () {}
	
	/// <summary>
	/// LoadFromXml is empty, so fields stay at their defaults (0) after this constructor.
	/// </summary>
	public ItemTokenShopData (XmlNode _n)
	{
		LoadFromXml (_n);
	}

	public int Index			{ get { return index; } 		}
	/// <summary>
	/// item_type is cast with no range check; values above 4 are not a named ETokenShopItemType.
	/// </summary>
	public ETokenShopItemType ItemType		{ get { return (ETokenShopItemType)item_type; 	} 	}
	public int ItemIndex		{ get { return item_index; } 	}
	public int Amount			{ get { return amount; } 		}
	public int Price			{ get { return price; } 		}
	public int PurchaseIndex	{ get { return purchase_index; } 	}
		
	void LoadFromXml (XmlNode _n)
	{
	}
}
