/*
 * Collects the tiles of one match line and tracks its colour and decay tiles. It then registers
 * itself in the per-tile dictionaries, lists or hash sets used when matches are merged.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MatchData
{
	
	public Tile decayTile = null;
	public List<Tile> matchTileList = null;
	public List<Tile> decayTileList;
	public int color = -1;

	public MatchData()
	{
		matchTileList = new List<Tile>();
		decayTileList = new List<Tile>();
		decayTile = null;
	}

	public bool HasDecayBlock
	{
		get
		{
			if (decayTile != null)
			{
				return true; 
			}
			return false;

		}
	}

	public void AddTile(Tile tile)
	{
		matchTileList.Add(tile);
		Block block = tile.Block;
		// color is overwritten on every add, so the last tile's block colour wins; tile.Block must
		// be non-null here.
		color = block.Color;
		if (block is DecayBlock)
		{
			decayTileList.Add(tile);
			if (decayTile == null)
			{
				decayTile = tile;
			}
			else if (tile.currentArriveCount > decayTile.currentArriveCount)
			{
				decayTile = tile;
			}
		}
	}

	public void AddThisToDict(ref Dictionary<Tile, MatchData> matchDataDict)
	{
		for (int i = 0; i < matchTileList.Count; i++)
		{
			Tile tile = matchTileList[i];
			// A tile that is already mapped keeps its first MatchData, so overlapping matches do
			// not overwrite each other.
			if (matchDataDict.ContainsKey(tile) == false)
			{
				matchDataDict.Add(tile, this);
			}
		}
	}

	public void AddThisToList(ref List<MatchData> matchDataList)
	{
		matchDataList.Add(this);
	}

	public bool ContainsHashSet(HashSet<Tile> hashSet)
	{
		for (int i = 0; i < matchTileList.Count; i++)
		{
			if (hashSet.Contains(matchTileList[i]))
			{
				return true;
			}
		}
		return false;
	}

	public void AddMatchTilesToMergeTileHashSet(HashSet<Tile> hashSet)
	{
		for (int i = 0; i < matchTileList.Count; i++)
		{
			if( !hashSet.Contains( matchTileList[i] ) )
			{
				hashSet.Add(matchTileList[i]);
			}
		}
	}
}
