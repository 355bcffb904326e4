/*
 * Trap position and color; the color starts at -1, not 0.
 */
using UnityEngine;

[System.Serializable]
public class RawTrapData
{
	public int color; // 1 ~
	public Vector2 coords;
	
	public RawTrapData()
	{
		color = -1;
		coords = Vector2.zero;
	}
}
