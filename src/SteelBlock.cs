/*
 * Fixed obstacle block whose HP always reads 1 and is stored as 1.
 */
using UnityEngine;

public class SteelBlock : Block {

	public override int HP{
		get{
			return 1;
		}
		set{
			hp = 1;
		}
	}

	public override bool IsObstacle{
		get{
			return true;
		}
	}

	public override bool IsFixed
	{
		get
		{
			return true;
		}
	}
}
