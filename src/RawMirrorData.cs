/*
 * Mirror placement on a map: hit points and grid coordinates, both zeroed by default.
 */
using UnityEngine;

[System.Serializable]
public class RawMirrorData
{
	public int hp;
	public Vector2 coords;
	
	public RawMirrorData()
	{
		hp = 0;
		coords = Vector2.zero;
	}
}
