/*
 * A fixed obstacle block that always reports color -1 and is splash-damaged, matchable and an
 * obstacle. Setting its underneath block hides that block and every block chained below it, and
 * clearing it to null shows the old chain again with an animation.
 */
using UnityEngine;

public class FixedBushBlock : Block
{
	public FixedBushBlock() {
	}

	public override int Color {
		get {
			// Always -1, whatever the setter stored in the base color field.
			return -1;
		}
		
		set {
			color = value;
		}
	}
	
	public override Block UnderneathBlock {
		get {
			return underneathBlock;
		}
		
		set {
			// The old chain is read from this.underneathBlock before the field is overwritten at
			// the end, so the loop walks the blocks that were covered.
			if (value == null) {
				// 이 타일의 밑쪽 블럭 가져옴.
				Block underneathBlock = this.underneathBlock;
				if (underneathBlock != null) {
					underneathBlock.blockContainer.PlayShowUnderneathBlockAnimation();
				}
				while (underneathBlock != null) {
					underneathBlock.SpriteEnabled = true;
					underneathBlock = underneathBlock.UnderneathBlock;
				}
			}
			else {
				Block block = value;
				while (block != null) {
					block.SpriteEnabled = false;
					block = block.UnderneathBlock;
				}
			}
			this.underneathBlock = value;
		}
	}
	
	public override bool IsSplashDamaged {
		get {
			return true;
		}
	}
	
	public override bool IsObstacle {
		get {
			return true;
		}
	}
	
	public override bool IsMatchable {
		get {
			return true;
		}
	}

	public override bool IsFixed {
		get {
			return true;
		}
	}
}
