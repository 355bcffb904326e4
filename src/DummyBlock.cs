/*
 * A normal block whose color always reads -1 and whose sprite can be set by name.
 */
using UnityEngine;

public class DummyBlock : NormalBlock
{
	public override int Color
	{
		get
		{
			return -1;
		}
		set
		{
			color = value;
		}
	}

	public string SpriteName
	{
		set
		{
			sprite.spriteName = value;
		}
	}
}
