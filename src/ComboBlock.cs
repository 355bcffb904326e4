/*
 * An explosive block that always reports itself as explosive and infected.
 */
using UnityEngine;

public class ComboBlock : ExplosiveBlock
{
	public override bool IsExplosive
	{
		get
		{
			return true;
		}
	}

	public override bool IsInfected
	{
		get
		{
			return true;
		}
	}
}
