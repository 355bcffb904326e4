/*
 * Fixed, colorless timer block that takes splash damage and picks its sprite from HP, so HP 3
 * shows "time_bomb_-1_2" and HP 1 shows "time_bomb_-1_0".
 */
using UnityEngine;

public class TimerSplashBlock : TimerBlock {
	public override int Color{
		get{
			return -1;
		}
		set {
			color = -1;
		}
	}

	public override int HP {
		get {
			return hp;
		}

		set {
			hp = value;

			sprite.spriteName = string.Format ("time_bomb_-1_{0}", hp - 1);
		}
	}

	public override string GetSpriteNameWithColor (int color) {
		return "time_bomb_-1_0";
	}

	public override bool IsSplashDamaged {
		get{ 
			return true;
		}
	}

	public override bool IsFixed {
		get { 
			return true;
		}
	}
}
