using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MergeData
{
	/// <summary>
	/// Shape kinds listed roughly from largest to smallest match.
	/// </summary>
	public enum Type
	{
		None,
		Linear6,
		Cross7,
		Linear5,
		Cross5,
		Linear4,
		Square,
		Linear3,
	}

	/// <summary>
	/// Shared reuse pool: take from it with Init and return with Release, and do not keep
	/// references after Release.
	/// </summary>
	public static Queue<MergeData> pool = new Queue<MergeData>();
	/// <summary>
	/// The list.
	/// 한 방향으로 연결된 타일 리스트를 그룹화.
	/// </summary>
	public List< List<Tile> > mergeList;
	// 타일을 위치 순서대로 일렬로 채우는 리스트
	public List<Tile> mergeTileList;
	public List<Tile> decayTileList;
	// 세로 그룹이든 가로 그룹이든 가장 큰 사이즈를 저장.
	// 가로가 4개, 세로가 2개면 maxLinearCount = 4
	// 세로가 5개, 가로가 5개, S이면 maxLinearCount = 5
	public int maxLinearCount;
	// mergeTileList의 멀티플 터치를 받아 타겟팅 되어야 하는 타일 지정.
	public Tile mergeTargetTile;
	// mergeTileList 중 decay block이 추가된 특별 타일.
	public Tile decayTile;
	public int color = -1;
	public Type type;
	public string dir = string.Empty;
	public string typeStr = string.Empty;
	public int mergeBlockScroe = 0;

	public MergeData()
	{
		this.mergeList = new List<List<Tile>>();
		mergeTileList = new List<Tile>();
		decayTileList = new List<Tile>();
		maxLinearCount = 0;
		mergeTargetTile = null;
		color = -1;
		mergeBlockScroe = 0;
	}

	public bool HasDecayTile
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

	public bool IsCross
	{ 
		get
		{
			// A "s" direction is never treated as a cross, even with several linear groups.
			if( dir == "s" )
			{
				return false;
			}
			if( this.mergeList.Count > 1)
			{
				return true;
			}		
			return false;

		}
	}
	
	public int TotalTileCount
	{
		get
		{
			return mergeTileList.Count;
		}
	}

	public int MergeSetCount
	{
		get
		{
			return mergeList.Count;
		}
	}

	public static MergeData Init()
	{
		// Pooled instances were cleared in Release, but dir, typeStr, type and decayTile are not
		// reset there, so callers must set them again.
		if (pool.Count > 0)
		{
			return pool.Dequeue();
		}
		return new MergeData();
	}

	public void Release()
	{
		mergeList.Clear();
		mergeTileList.Clear();
		decayTileList.Clear();
		maxLinearCount = 0;
		mergeTargetTile = null;
		color = -1;
		mergeBlockScroe = 0;

		// The Contains check keeps a double Release from queuing the same instance twice; it is a
		// linear scan of the pool.
		if (pool.Contains(this) == false)
		{
			pool.Enqueue(this);
		}
	}

	public void Add(MatchData matchData, ref Dictionary<Tile, MergeData> mergeDataDict)
	{
		// Decay tiles are merged first without duplicates, keeping the one with the highest
		// currentArriveCount as decayTile.
		if (matchData.HasDecayBlock)
		{
			for (int i = 0; i < matchData.decayTileList.Count; i++)
			{
				Tile decayTile = matchData.decayTileList[i];
				if (decayTileList.Contains(decayTile) == false)
				{
					decayTileList.Add(decayTile);
					if (this.decayTile == null)
					{
						this.decayTile = decayTile;
					}
					else if (decayTile.currentArriveCount > this.decayTile.currentArriveCount)
					{
						this.decayTile = decayTile;
					}
				}
			}
		}

		List<Tile> matchTileList = matchData.matchTileList;
		Add(matchTileList, ref mergeDataDict);
	}

	private void Add(List<Tile> matchTileList, ref Dictionary<Tile, MergeData> mergeDataDict)
	{
		// Compared by list reference, so an equal but separate list is still added.
		if (mergeList.Contains(matchTileList))
		{
			Debug.LogWarning("matchList already contained");
			return;
		}
		// Keeps the longest single line, e.g. lines of 4 and 2 give maxLinearCount 4.
		this.maxLinearCount = Mathf.Max(this.maxLinearCount, matchTileList.Count);
		mergeList.Add(matchTileList);
		for (int i = 0; i < matchTileList.Count; i++)
		{
			Tile matchTile = matchTileList[i];
			// The first tile ever added sets the merge color and the starting target.
			if (this.mergeTargetTile == null)
			{
				mergeTargetTile = matchTile;
				color = matchTile.Color;
			}
			
			if (mergeTileList.Contains(matchTile) == false)
			{
				// Only for the first line: the target moves to the tile with the highest
				// currentArriveCount.
				if (mergeList.Count == 1 && matchTile.currentArriveCount > mergeTargetTile.currentArriveCount)
				{
					mergeTargetTile = matchTile;
				}
				mergeTileList.Add(matchTile);
				if (mergeDataDict.ContainsKey(matchTile) == false)
				{
					mergeDataDict.Add(matchTile, this);
				}
			}
			else
			{
				// 교차되는 블록은 방금 스왑된 2개의 블록임. 이것을 타겟으로 해야만 일렬에서 아이템 만들어질 때 보여짐.
				// 그러나 10개 이상 매칭되어 3*4로 매칭됐을 때는 old block으로 타겟되어 안쪽 타일이 먼저 있어야 함.
				if (mergeList.Count == 2)
				{
					// On the second line, a shared tile is the crossing point and becomes the
					// target regardless of arrive count.
					mergeTargetTile = matchTile;
				}
				else if (matchTile.currentArriveCount > mergeTargetTile.currentArriveCount)
				{
					mergeTargetTile = matchTile;
				}
			}
		}
	}

	public bool ContainsMatchList(List<Tile> matchList)
	{
		return mergeList.Contains(matchList);
	}

	// 9매칭 이상에서는 가로, 세로에 꺾인 타일들이 많으므로 중복되지 않게 merge logic이 추가되어야 함.
	public void MergeMore(ref Dictionary<Tile, MergeData> mergeDataDict, 
	                      Dictionary<Tile, MatchData> horizontalMatchDataDict, 
	                      Dictionary<Tile, MatchData> verticalMatchDataDict)
	{
		// mergeTileList may grow during Add; the loop reads Count each pass, so newly added tiles
		// are checked as well.
		for (int i = 0; i < mergeTileList.Count; i++)
		{
			Tile mergeTile = mergeTileList[i];
			
			// Only tiles in both a horizontal and a vertical match pull more lines into this
			// merge.
			if (horizontalMatchDataDict.ContainsKey(mergeTile) &&
			    verticalMatchDataDict.ContainsKey(mergeTile))
			{
				MatchData hMatchData = horizontalMatchDataDict[mergeTile];
				MatchData vMatchData = verticalMatchDataDict[mergeTile];
				if (ContainsMatchList(hMatchData.matchTileList) == false)
				{
					Add(hMatchData, ref mergeDataDict);
				}
				if (ContainsMatchList(vMatchData.matchTileList) == false)
				{
					Add(vMatchData, ref mergeDataDict);
				}
				
			}
		}
	}
	/// <summary>
	///  스위치 위치라면
	/// </summary>
	public void CheckHasSwitchTile(Tile switchTileA, Tile switchTileB, string d)
	{
		// dir is set only when the target is one of the two swapped tiles; otherwise it keeps its
		// earlier value.
		if (mergeTargetTile == switchTileA)
		{
			this.dir = d;
		}
		else if (mergeTargetTile == switchTileB)
		{
			this.dir = d;
		}
	}

	/// <summary>
	/// Throws if mergeTileList is empty; on ties the earliest tile is kept.
	/// </summary>
	public void SetMergeTargetTile()
	{
		mergeTargetTile = mergeTileList[0];
		for( int i = 0; i < mergeTileList.Count; i++ )
		{
			if( mergeTargetTile.currentArriveCount < mergeTileList[i].currentArriveCount  )
			{
				mergeTargetTile = mergeTileList[i];
			}
		}
	}
	/// <summary>일렬에 사용된 blcok의 Score </summary>
	public void CalcMergeBlockScore()
	{
		this.mergeBlockScroe = 0;
		// Tiles without a block add nothing to the score.
		for( int i = 0; i < mergeTileList.Count; i++ )
		{
			if( mergeTileList[i].Block != null )
			{		
				this.mergeBlockScroe += mergeTileList[i].Block.Score;
			}
		}
	}
}
