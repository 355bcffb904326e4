/*
 * Shows one mission goal as a tile sprite with a count label or a check mark. The goal is a tile
 * color, or a tile type when targetColor is Invalid, and each setter redraws the sprite to match.
 * The sprite is dimmed to a quarter alpha while the mission is disabled. Awake starts with a red
 * target and count 0, which shows the check mark.
 */
using UnityEngine;

public class MissionTargetObject : MonoBehaviour
{
	public UISprite		colorSprite;
	public UISprite		checkSprite;
	public UILabel		countLabel;
	
	ETileColor			mTargetColor;
	public ETileColor	targetColor
	{
		get { return mTargetColor; }
		set
		{
			mTargetColor = value;
			if( mTargetColor != ETileColor.Invalid ) resetColorSprite();
		}
	}
	
	/// <summary>
	/// The name is 'block_' plus the color's enum number, such as block_3. A disabled, hidden
	/// mission uses the gray block instead. Each call resets the size to 32x35.
	/// </summary>
	void resetColorSprite()
	{
		int _colorIdx = (int)mTargetColor;
		string _colorName = string.Empty;
		
		if( mEnableMission == true ) _colorName = "block_" + _colorIdx.ToString();
		else if ( mHiddenMission == true ) _colorName = "gray_block_2";
		else _colorName = "block_" + _colorIdx.ToString();
		
		colorSprite.spriteName = _colorName;
		colorSprite.width = blockWidth;
		colorSprite.height = blockHeight;
	}
	
	ETileType	mTargetType;
	public ETileType	targetType
	{
		get { return mTargetType; }
		set
		{
			mTargetType = value;
			if( mTargetType != ETileType.Normal ) resetTargetSprite();
		}
	}
	
	void resetTargetSprite()
	{
		string _colorName = null;
		// Types between the obstacle markers take their sprite from TileObsSprite; all others come
		// from TileSprite.
		if (mTargetType > ETileType.__Obstacle_Start__ && mTargetType < ETileType.__Obstacle_End__)
		{
			_colorName =TileObsSprite.obsSrc(mTargetType);
		}
		else
		{
			_colorName = TileSprite.GetTileSpriteName( mTargetType );
		}
		colorSprite.spriteName = _colorName;
		colorSprite.width = blockWidth;
		colorSprite.height = blockHeight;
	}
	
	
	bool mEnableMission;
	public bool enableMisssion
	{
		get { return mEnableMission; }
		set
		{
			mEnableMission = value;
			if( mEnableMission )
			{
				colorSprite.alpha = 1f;
				countLabel.alpha = 1f;
				
			}
			else
			{
				colorSprite.alpha = 0.25f;
				countLabel.alpha = 0.25f;
			}
			
			if( mTargetColor != ETileColor.Invalid ) resetColorSprite();
			else resetTargetSprite();
		}
	}
	
	bool mHiddenMission;
	public bool hiddenMission
	{
		set
		{
			mHiddenMission = value;
			if( mTargetColor != ETileColor.Invalid ) resetColorSprite();
			else resetTargetSprite();
		}
	}
	
	int	mCount;
	public int count
	{
		get { return mCount; }
		set
		{
			mCount = value;
			// At zero or below, a color target shows its check mark; a tile-type target keeps
			// showing the count, clamped to 0.
			if( value <= 0 )
			{
				if( mTargetColor != ETileColor.Invalid )
				{
					checkSprite.alpha = 1f;
					countLabel.alpha = 0f;
				}
				else
				{
					checkSprite.alpha = 0f;
					countLabel.alpha = 1f;
					
					mCount = 0;
					countLabel.text = mCount.ToString();
				}
			}
			else
			{
				checkSprite.alpha = 0f;
				countLabel.alpha = 1f;
				
				countLabel.text = mCount.ToString();
			}
		}
	}
	
	int blockWidth;
	int blockHeight;
		
	void Awake()
	{
		targetColor = ETileColor.Red;
		
		blockWidth = 32;
		blockHeight = 35;
		count = 0;
	}
	
	/// <summary>
	/// Shifts all three widgets by the same amount, so their relative order stays the same.
	/// </summary>
	public void addDepth( int _addedValue )
	{
		colorSprite.depth += _addedValue;
		checkSprite.depth += _addedValue;
		countLabel.depth += _addedValue;
	}
}
