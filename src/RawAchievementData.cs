/*
 * Read-only description of one achievement: index, category, step, name, texts, icons, reward and
 * per-store IDs sit in private fields behind getter-only properties. Two properties are computed
 * on every read rather than stored: ItemUID maps the reward onto an item UID through
 * Utility.FindItemType, and AchievementStoreID picks a store ID by device.
 */
using UnityEngine;

[System.Serializable]
public class RawAchievementData
{
	// Index
	//---------------
	public int Index{get{ return index; } }
	private int index = 0;

	// Config
	//---------------
	public int Config{get{ return config; } }
	private int	config = 0;

	// Category
	//---------------
	public string Category{get{ return category; } }
	private string category;

	// Step
	//---------------
	public int Step{get{ return step; } }
	private int step = 0;

	// AchievementID
	//---------------
	public string AchievementID{get{ return id; } }
	private string id;


	// AchievementStoreID
	//---------------
	public string AchievementStoreID{get{ return GetStoreID(); } }
	private string mAchievementStoreID;

	// Name
	//---------------
	public string Name{get{ return name; } }
	private string name;

	// Description
	//---------------
	public string Description{get{ return desc; } }
	private string desc;

	// Value
	//---------------
	public int Value{get{ return value; } }
	private int value = 0;

	// RewardType
	//---------------
	public EAchievementRewardType RewardType{get{ return (EAchievementRewardType)rewardType; } }
	private int rewardType;

	// RewardValue
	//---------------
	public int RewardValue{get{ return rewardValue; } }
	private int rewardValue = 0;

	// Icon1
	//---------------
	public string Icon1{get{ return icon1; } }
	private string icon1;

	// Icon2
	//---------------
	public string Icon2{get{ return icon2; } }
	private string icon2;


	// ItemUID
	//---------------
	public EItemUID ItemUID{get{ return GetItemUID(); } }

	// id_apple
	//---------------
	private string id_apple;

	// id_google
	//---------------
	private string id_google;

	// id_amazon
	//---------------
	private string id_amazon;


	// is_not_support_canvas
	//---------------
	public int IsNotSupportCanvas{get{ return is_not_support_canvas; } }
	private int is_not_support_canvas = 0;

	/// <summary>
	/// Gets the item UID.
	/// </summary>
	/// <returns>The item UID.</returns>
	private EItemUID GetItemUID()
	{
		// Before-game and in-game rewards look up rewardValue in different item categories, so the
		// same number can name different items depending on the reward type.
		if( RewardType == EAchievementRewardType.BGameItem )
		{
			return Utility.FindItemType( rewardValue, EItemCategory.BeforeGame );
		}
		else if( RewardType == EAchievementRewardType.InGameItem )
		{
			return Utility.FindItemType( rewardValue, EItemCategory.InGame );
		}

		// Every other reward type has no item and yields EItemUID.Invalid.
		return EItemUID.Invalid;
	}

	/// <summary>
	/// Gets the store ID.
	/// </summary>
	/// <returns>The store ID.</returns>
	private string GetStoreID()
	{
		// Only Amazon devices use id_amazon; any other device, whatever its store, receives
		// id_google.
		if(Utility.IsAmazonDevice == true)
			return id_amazon;

		return id_google;
	}
}
