/*
 * Balloon placement on a map: hit points and grid coordinates, both zeroed by default.
 */
using UnityEngine;

[System.Serializable]
public class RawBalloonData
{
	public int hp;
	public Vector2 coords;
	
	public RawBalloonData()
	{
		hp = 0;
		coords = Vector2.zero;
	}
}
