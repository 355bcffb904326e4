/*
 * An obstacle block that covers another block and takes that block's color and matchability. With
 * nothing underneath they are -1 and false, and its homing score is 98.
 */
using UnityEngine;

public class DecayBlock : Block
{
	public override int Color
	{
		get
		{
			if (underneathBlock != null)
			{
				return underneathBlock.Color;
			}
			return -1;
		}
		set
		{
			color = value;
		}
	}

	public override bool IsMatchable
	{
		get
		{
			if (underneathBlock != null)
			{
				return underneathBlock.IsMatchable;
			}
			return false;
		}
	}

	public override bool IsObstacle
	{
		get
		{
			return true;
		}
	}

	public override int HomingScore
	{
		get
		{
			return 98;
		}
	}
}
