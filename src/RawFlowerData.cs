/*
 * Flower placement: grid coordinates and a skip count that starts at 1 rather than 0.
 */
using UnityEngine;

[System.Serializable]
public class RawFlowerData
{
	public int skipCount;
	public Vector2 coords;
	
	public RawFlowerData()
	{
		skipCount = 1;
		coords = Vector2.zero;
	}
}
