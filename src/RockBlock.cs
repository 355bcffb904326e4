/*
 * Fixed obstacle that takes splash damage, reports color -1 and a HomingScore of 98, and picks its
 * rock sprite from HP.
 */
using UnityEngine;

public class RockBlock : Block
{
  public override int Color
  {
    get { return -1; }
    set { base.Color = value; }
  }

  public override int HP
  {
    get { return hp; }
    set
    {
      hp = value;
      // HP 1 to 3 select obs_rocks_0 to obs_rocks_2, and 4 or more uses obs_rocks_3; 0 or below
      // keeps the current sprite.
      if(hp == 1)
	sprite.spriteName = "obs_rocks_0";
      else if(hp == 2)
	sprite.spriteName = "obs_rocks_1";
      else if(hp == 3)
	sprite.spriteName = "obs_rocks_2";
      else if(hp >= 4)
	sprite.spriteName = "obs_rocks_3";
    }
  }
  
  public override bool IsSplashDamaged { get { return true; } }
  public override bool IsFixed { get { return true; } }
  public override bool IsObstacle { get { return true; } }
  public override int HomingScore { get { return 98; } }
}
