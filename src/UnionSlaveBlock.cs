/*
 * Non-master part of a multi-tile obstacle. It hides its own sprite and forwards HP reads, HP
 * writes and destruction to its master, and it destroys itself only when no master is set.
 */
using UnityEngine;

public class UnionSlaveBlock : UnionBlock {

	public override int HP {
		get {
			if (MasterBlock != null) {
				hp = MasterBlock.HP;

				return MasterBlock.HP;
			}

			return 0;
		}

		set {
			if (MasterBlock != null) {
				MasterBlock.HP = value;
				hp = MasterBlock.HP;
			}
		}
	}

	public override bool IsMasterBlock {
		get { 
			return false;
		}
	}

	public override void OnEnable ()
	{
		if (sprite != null) {
			sprite.gameObject.SetActive (false);
		}

		base.OnEnable ();
	}

	public override void Destroy ()
	{
		if (MasterBlock != null) {
			MasterBlock.blockContainer.originTile.HitBlockContainer ();
			return;
		}

		base.Destroy ();
	}
}
