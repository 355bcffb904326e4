/*
 * Dwarf placement on a map: color, hit points and grid coordinates, all zero by default.
 */
using UnityEngine;

[System.Serializable]
public class RawDwarfData
{
	public int color; // 1 ~
	public int hp;
	public Vector2 coords;
	
	public RawDwarfData()
	{
		color = 0;
		hp = 0;
		coords = Vector2.zero;
	}
}
