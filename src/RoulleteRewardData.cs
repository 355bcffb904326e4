/*
 * Holds a roulette reward's type and amount, set together through SetRewardData and read through
 * the two properties.
 */
using UnityEngine;

internal class RoulleteRewardData {
	public enum ERouletteRewardType { Coin, Gem, Token, Live }
	private ERouletteRewardType _type;
	private int _value;
	
	public RoulleteRewardData()
	{
	}
	
	public ERouletteRewardType RewardType
	{
		get { return _type; }
	}
	
	public int RewardValue
	{
		get { return _value; }
	}
	
	public void SetRewardData(ERouletteRewardType type , int value)
	{
		_type = type;
		_value = value;
	}
}
