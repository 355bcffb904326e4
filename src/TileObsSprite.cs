/*
 * Maps a tile type, plus a hit count and an animation flag, to an obstacle sprite name. The name
 * is built from the enum's integer value, with suffixes for virus and rock states, an empty name
 * for gears, and fixed names for gems, coins and types 60 to 63. Every result is logged as a
 * warning.
 */
using UnityEngine;

public class TileObsSprite : MonoBehaviour 
{
	private float timer = 0;
	private bool animationPlayed = false;
	private ETileType type;

	public UISprite sp;

	/// <summary>
	/// Passes count 0 and animation played, so Virus and WeakVirus get the _3 suffix.
	/// </summary>
	public static string obsSrc(ETileType _type)
	{
		return obsSrc(_type, 0, true);
	}

	public static string obsSrc(ETileType _type, int _count, bool _aniPlayed)
	{
		int index = (int)_type;

		if (_type == ETileType.CrystalWeakVirus) index--;

		string spr = "obs_" + index.ToString();

		// Only values 101 to 200 take obstacle suffixes; for example, Rock with count 3 gives
		// obs_<n>_3rd, and count 1 gives plain obs_<n>.
		if( ((int)_type) > 100 && ((int)_type) < 201 )		// obs range		
		{
			if((_type == ETileType.Virus || _type == ETileType.WeakVirus ) && _aniPlayed == false)
			{
				spr += "_0";
			}
			else if((_type == ETileType.Virus || _type == ETileType.WeakVirus) && _aniPlayed == true)
			{
				spr += "_3";
			}
			else if(_type == ETileType.Rock && _count >= 2)
			{
				if(_count == 2)
					spr += "_double";
				else if(_count == 3)
					spr += "_3rd";
				else if(_count > 3)
					spr += "_4th";
			}
			else if(_type == ETileType.GearR)
			{
				spr = "";
			}
			else if(_type == ETileType.GearL)
			{
				spr = "";
			}
		}
		else if(_type == ETileType.Gem)
		{
			spr = "gem";
		}
		else if(_type == ETileType.Coin)
		{
			spr = "coin";
		}
		else if((int)_type >= 60 && (int)_type <= 63)
		{
			spr = "exp_" + index.ToString();	
		}

		CGLog.Warning("OBS NAME: "+spr+" / "+ _type + " / "+_count);

		return spr;
	}
}
