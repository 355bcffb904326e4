/*
 * Colorless obstacle that takes splash damage; a color it is given goes to the base class, yet
 * reads always report -1.
 */
using UnityEngine;

public class TokenBlock : Block {
	public override int Color{
		get{
			return -1;
		}
		set {
			base.Color = value;
		}
	}

	public override int HP {
		get{ 
			return hp;
		}

		set {
			hp = value;
		}
	}

	public override bool IsSplashDamaged {
		get { return true;}
	}

	public override bool IsObstacle {
		get {
			return true;
		}
	}
}
