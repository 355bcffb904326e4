using UnityEngine;
using System;

/// <summary>
/// 아이템 테이블 Raw Data
/// </summary>
/// 

[System.Serializable]
public class ItemMetaData
{
	/// <summary>
	/// Raw table fields; the public properties cast the int codes to enums with no range check, so
	/// an unknown code yields an undefined enum value.
	/// </summary>
	[SerializeField]	private int itemCategory;
	[SerializeField]	private int indexInCategory;

	[SerializeField]	private int itemUID;

	[SerializeField]	private string name 			;
	[SerializeField]	private string description 		;
	[SerializeField]	private int currency_type		;
	[SerializeField]	private int price 				;

	[SerializeField]	private float action_Time		;
	[SerializeField]	private int itemValue			;
	[SerializeField]	private int productCount		;

	[SerializeField]	private string iap_sku_id		;
	
	[SerializeField]	private int etcType				;

	[SerializeField]	private string icon_name		;

	public ItemMetaData()
	{

	}

	/// <summary> 상점에서 노출시킬 아이템 인덱스 입니다. </summary>
	public int Index	{		get { return indexInCategory; }		}
	/// <summary> 코드에서 참조할 아이템 UID 입니다. </summary>
	public EItemUID UID	{		get { return (EItemUID)itemUID; }	}
	/// <summary> 아이템 카테고리 </summary>
	public EItemCategory ItemCategory	{		get { return (EItemCategory)itemCategory;	}	}

	public string Name			{		get { return name; }			}
	public string Description	{		get { return description; }		}
	public int Price			{		get { return price; }			}
	public int ItemValue		{		get { return itemValue; }		}
	public float ItemActivateTime			{		get { return action_Time; 	}		}

	/// <summary>
	/// iap_sku_id 값이 "-" 이면 iap 인게 아니고, "-" 가 아니면 sku_ID에 해당하는 인앱 아이템입니다.
	/// </summary>
	public bool IAPItem			{		get { return !(iap_sku_id.Equals("-")); } }
	/// <summary>
	/// Holds "-" for items that are not in-app purchases; IAPItem throws if this field is null.
	/// </summary>
	public string InAppPurchaseSKUID{	get { return iap_sku_id; }}
	/// <summary> 구매하였을때 증가시킬 아이템 갯수 </summary>
	public int ProductCount	 	{		get { return productCount; }	}
	public ECurrencyType CurrencyType	{		get { return (ECurrencyType)currency_type;	}	}
	public EAfterItemType EtcItemType	{		get { return (EAfterItemType)etcType;	} }

	/// <summary>
	/// Sprite Resource에서 불러오기 위한 Icon Sprite Name
	/// </summary>
	public string IconSpriteName	{		get { return icon_name; }	}




	/// <summary>
	/// 아이템 카테고리별로 parse에서 사용하는 인덱스를 입니다.
	/// -1 이면 structure가 아닙니다. 따라서 PowerReport 대상이 아닙니다.
	/// </summary>
	/// <returns>The item category index for parse.</returns>
	/// <param name="category">Category.</param>
	public static int GetItemCategoryIndexForParse(EItemCategory category)
	{
		// Inverse of GetItemCategoryFromParseItemType; the two switches must stay in step, e.g.
		// AfterGame maps to 2 and 2 maps back to AfterGame.
		switch(category)
		{
		case EItemCategory.BeforeGame:
				return 0;
		case EItemCategory.InGame:
				return 1;
		case EItemCategory.AfterGame:
				return 2;
		case EItemCategory.Other:
				return 3;
		}
		// Any other category, including Undefined, gives -1.
		return -1;
	}

	/// <summary>
	/// Codes outside 0 to 3 give EItemCategory.Undefined rather than an exception.
	/// </summary>
	public static EItemCategory GetItemCategoryFromParseItemType(int itemtype)
	{
		switch(itemtype)
		{
		case 0:
			return EItemCategory.BeforeGame;
		case 1:
			return EItemCategory.InGame;
		case 2:
			return EItemCategory.AfterGame;
		case 3:
			return EItemCategory.Other;

		}

		return EItemCategory.Undefined;
	}
}
