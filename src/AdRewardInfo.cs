/*
 * Holds ad-reward settings and a video zone to reward pairing. AdRewardData reads four integer
 * attributes from an XML node once, in its constructor, and then exposes them read-only;
 * AdVideoZoneData is a plain mutable pair.
 */
using UnityEngine;
using System.Xml;

public class AdRewardData {
	private int mIndex;
	private EAdRewardType mType;
	private int mRewardValue;
	private int mMaxCount;

	public AdRewardData( XmlNode _n )
	{
		mIndex = Utility.XmlParseInt( _n, "index" );
		int type = Utility.XmlParseInt( _n, "type" );
		// C# allows any integer to be cast to the enum, so a number with no named member is kept
		// as it is.
		mType = (EAdRewardType)type;
		mRewardValue = Utility.XmlParseInt( _n, "value" );
		mMaxCount = Utility.XmlParseInt( _n, "maxcount" );
	}

	public int index { get { return mIndex; } }
	public EAdRewardType type { get { return mType; } }
	public int rewardValue { get { return mRewardValue; } } 
	public int maxCount { get { return mMaxCount; } }
}

public class AdVideoZoneData{
	public string zoneId= string.Empty;
	public EAdRewardType videoRewardType = EAdRewardType.Invalid;

	public AdVideoZoneData( string newZoneId, EAdRewardType _videoRewardType ){
		zoneId = newZoneId;
		videoRewardType = _videoRewardType;
	}
}
