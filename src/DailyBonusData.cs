/*
 * Describes one daily bonus entry and turns its raw type and value into typed rewards. The integer
 * type is cast to EDailyBonusType, and value is read as a currency amount, a character index or an
 * item id, depending on that type.
 */
using UnityEngine;

public class DailyBonusData{
	private int index;
	private int phase;
	private int type;
	private int value;
	private string rewardText;
	private string spriteName;

	private EDailyBonusType mType;
	private int mRewardCoin;
	private EItemUID mRewardItemType;
	
	public DailyBonusData(){
	}
	
	public int Index { get{ return index;}}
	public int Phase { get { return phase;}}
	public EDailyBonusType Type { get { return (EDailyBonusType)type; } }
	public int RewardCoinGemToken{ 
		get { 
			// Types other than the three currencies give 0 here.
			if(Type == EDailyBonusType.Coin || Type == EDailyBonusType.Gem || Type == EDailyBonusType.Token)
				return value; 
			else
				return 0;
	}}
	public int RewardCharacterIndex {get { return value;} }
	public int Value { get {return value; }}
	public EItemUID RewardItemType { 
		get{ 
			// Item bonuses map value through Utility.FindItemType with the before-game or in-game
			// category; any other type gives EItemUID.Invalid.
			if(Type == EDailyBonusType.BGameItem)
				return Utility.FindItemType( value, EItemCategory.BeforeGame );
			else if(Type == EDailyBonusType.InGameItem)
				return Utility.FindItemType( value, EItemCategory.InGame );
			else return EItemUID.Invalid;
	}}
	public string RewardText { get{return rewardText;}}
	public string SpriteName { get { return spriteName;}}
}
