/*
 * Base for a fixed, colorless obstacle spread over several tiles. Each part can point to a master
 * part through MasterBlock, and derived types use IsMasterBlock to tell which part holds the
 * shared state.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnionBlock : Block {
	private UnionBlock masterBlock;
	public List<Vector2> areaList;
	public string spriteName = string.Empty;

	public override int Color{
		get{
			return -1;
		}
		set {
			base.Color = value;
		}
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

	public override bool IsObstacle {
		get {
			return true;
		}
	}

	public override int HomingScore {
		get {
			return 98;
		}
	}

	public virtual UnionBlock MasterBlock {
		get {
			return masterBlock;
		}

		set {
			masterBlock = value;
		}
	}

	public virtual bool IsMasterBlock {
		get { 
			return true;
		}
	}

}
