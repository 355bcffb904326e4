/*
 * A fixed, splash-damaged obstacle that infects others and hides or reveals the blocks under it
 * like the bush block. Each hit lowers HP. When HP reaches zero it clears the other blocks in its
 * container. Every hit sends Block_Damaged with the block itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlowerBlock : Block
{
	public string spriteName;
	
	public FlowerBlock() {
	}
	
	public override int Color {
		get {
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
	
	public override bool IsFixed {
		get {
			return true;
		}
	}
	
	public override bool IsInfectOther {
		get {
			return true;
		}
	}
	
	public override int InfectionSkipCount {
		get {
			return 1;
		}
	}
	
	public override bool IsObstacle {
		get {
			return true;
		}
	}
	
	public override int HomingScore {
		get {
			return 99;
		}
	}

	/// <summary>
	/// Every enable starts the block with 1 HP and score 1, and Alpha 0 makes it start invisible.
	/// </summary>
	public override void OnEnable()
	{
		this.HP = 1;
		this.Score = 1;
		Alpha = 0.0f;
	}

	public override void HitBlock()
	{
		this.HP--;
		// Only exactly zero clears the container: with the default 1 HP the first hit clears it,
		// and a further hit takes HP to -1 without clearing again.
		if (HP == 0) {
			if (blockContainer != null) {
				blockContainer.ClearBlockListWithOut(this);
			}
			else {
				Debug.LogError("FlowerBlock에 블럭컨테이너가 이미 없음.");
			}
		}
		
		// Sent on every hit, including the one that clears the container.
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("block", this);
		SceneSingleton<NotificationCenter>.Instance.SendNotification(Message.Block_Damaged, param);
	}
}
