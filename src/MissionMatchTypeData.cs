/*
 * One mission's match requirement: an index, a colour (-1 by default) and a match-type string that
 * is converted to MissionMatchShapeType on request.
 */
using UnityEngine;

[System.Serializable]
public class MissionMatchTypeData
{
	public int index;
	public int color;
	public string matchType;

	public MissionMatchTypeData()
	{
		this.index = -1;
		this.color = -1;
		this.matchType = string.Empty;
	}

	public MissionMatchShapeType GetMatchType()
	{
		// The comparison is exact and case-sensitive, so "Match3" or an empty string falls through
		// to MATCH_SHAPE_UNKNOWN.
		if (this.matchType == "match3")
		{
			return MissionMatchShapeType.MATCH_SHAPE_MATCH3;
		}
		else if (this.matchType == "match4")
		{
			return MissionMatchShapeType.MATCH_SHAPE_MATCH4;
		}
		else if (this.matchType == "match5")
		{
			return MissionMatchShapeType.MATCH_SHAPE_MATCH5;
		}
		else if (this.matchType == "matchS")
		{
			return MissionMatchShapeType.MATCH_SHAPE_MATCHS;
		}
		else if (this.matchType == "match6")
		{
			return MissionMatchShapeType.MATCH_SHAPE_MATCH6;
		}
		else if (this.matchType == "matchT")
		{
			return MissionMatchShapeType.MATCH_SHAPE_MATCHT;
		}
		else if (this.matchType == "match7")
		{
			return MissionMatchShapeType.MATCH_SHAPE_MATCH7;
		}
		
		return MissionMatchShapeType.MATCH_SHAPE_UNKNOWN;
	}
}
