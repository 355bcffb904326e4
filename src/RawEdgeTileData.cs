/*
 * Per-edge-tile settings for a map: coordinates, an enabled flag, and drop strings for the default
 * and each direction.
 */
using UnityEngine;

[System.Serializable]
public class RawEdgeTileData
{
	public Vector2 coords;
	public bool enabled;
	
	public string defaultDrop;
	public string leftDrop;
	public string rightDrop;
	public string upDrop;
	public string downDrop;
	public string dropVisible;
	
	public RawEdgeTileData()
	{
		enabled = true;
		
		// Coordinates start at (-1, -1), outside any zero-based grid, while the tile itself starts
		// enabled.
		coords = new Vector2( -1, -1 );
		defaultDrop = string.Empty;
		leftDrop = string.Empty;
		rightDrop = string.Empty;
		upDrop = string.Empty;
		downDrop = string.Empty;
		dropVisible = string.Empty;
	}
}
