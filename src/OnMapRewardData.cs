/*
 * Holds one reward read from an XML node. The index, reward type, value and map id are each parsed
 * as integers and exposed read-only.
 */
using UnityEngine;
using System.Xml;

public class OnMapRewardData :System.Object{

	int mIndex;
	EOnMapRewardType mType;
	int mRewardValue;

	int mMapID;

	public OnMapRewardData(XmlNode _n) {
		mIndex = Utility.XmlParseInt(_n, "index");


		int rt = Utility.XmlParseInt(_n, "type");
		// The integer cast accepts any number, including one with no named member in the enum.
		mType = (EOnMapRewardType)rt;

		mRewardValue = Utility.XmlParseInt(_n, "value");
		mMapID = Utility.XmlParseInt(_n, "mapid");
	}

	public int index {
		get { return mIndex; }
	}

	public EOnMapRewardType type {
		get { return mType; }
	}

	public int rewardValue {
		get { return mRewardValue; }
	}
	public int mapID {
		get { return mMapID; }
	}
}
