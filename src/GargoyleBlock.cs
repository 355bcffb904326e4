/*
 * A fixed obstacle statue that blocks explosions, reports color -1 and has homing score 98. Its HP
 * setter picks the statue sprite from the remaining HP.
 */
using UnityEngine;

public class GargoyleBlock : Block
{
	public UISprite spriteHpBg;

	public GargoyleBlock() {
	}

	public override int Color {
		get {
			return -1;
		}
		
		set {
			base.Color = value;
		}
	}
	
	public override int HP {
		get {
			return hp;
		}
	
		set {
			hp = value;
			
			// Set first as a default, so HP 0 or below shows the same sprite as HP 1. HP 2 uses
			// the second sprite, and 3 or more uses the third.
			sprite.spriteName = "obs_statue_0";
			if (hp == 1) {
				sprite.spriteName = "obs_statue_0";
			}
			else if (hp == 2) {
				sprite.spriteName = "obs_statue_1";
			}
			else if (hp >= 3) {
				sprite.spriteName = "obs_statue_2";
			}
		}
	}
	
	public override bool IsSplashDamaged {
		get {
			return true;
		}
	}

	public override bool IsFixed {
		get {
			return true;
		}
	}
	
	public override bool IsObstacle {
		get {
			return true;
		}
	}
	
	public override bool IsBlockedExplosion {
		get {
			return true;
		}
	}
	
	public override int HomingScore {
		get {
			return 98;
		}
	}
}
