/*
 * Fixed obstacle that takes on the color and matchability of the block under it, and reports -1
 * and unmatchable when there is none.
 */
using UnityEngine;

public class TrapBlock : Block {
	public override int Color {
		get {
			if (underneathBlock != null) {
				return underneathBlock.Color;
			}

			return -1;
		}

		set {
			color = value;
		}
	}

	public override bool IsMatchable {
		get {
			if (underneathBlock != null) {
				return underneathBlock.IsMatchable;
			}

			return false;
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

	public override int HP {
		get {
			return hp;
		}

		set {
			hp = value;

			// HP of 1 or below shows obs_trap_0, and any higher HP shows obs_trap_1.
			if (hp <= 1) {
				sprite.spriteName = "obs_trap_0";
			} else {
				sprite.spriteName = "obs_trap_1";
			}
		}
	}

	public override int HomingScore {
		get {
			return 98;
		}
	}
}
