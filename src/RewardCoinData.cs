/*
 * Coin rewards for clearing a level and for each star step. Any negative value, including the -1
 * default, means the matching Config constant is used.
 */
using UnityEngine;

[System.Serializable]
public class RewardCoinData
{
	public int success;
	public int star1;
	public int star2;
	public int star3;

	public RewardCoinData()
	{
		success = -1;
		star1 = -1;
		star2 = -1;
		star3 = -1;
	}

	public int Success
	{
		get
		{
			if( success < 0 )
				return Config.STAGE_CLEAR_COIN;

			return success;
		}
	}

	public int GetStarReward( int step )
	{
		if( step == 1 )
		{
			if( star1 < 0 )
				return Config.STAGE_STAR1_COIN;

			return star1;
		}
		else if( step == 2 )
		{
			if( star2 < 0 )
				return Config.STAGE_STAR2_COIN;

			return star2;
		}
		else if( step >= 3 )
		{
			if( star3 < 0 )
				return Config.STAGE_STAR3_COIN;

			return star3;
		}

		// Step 0 or a negative step pays nothing, and every step of 3 or above pays star3.
		return 0;
	}
}
