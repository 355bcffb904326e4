/*
 * Writes the count label as a clear count over a threshold, and both values are -1 here.
 */
using UnityEngine;

public class OutGameTargetObject : MonoBehaviour {

	public UILabel 		countLabel;
	public UISprite[] 	marbleSprites;
	public UILabel[] 	marbleLabels;

	public void setMapData(MapData _mData) {
		//count.
		int clearCount = -1;
		int thresholdValue = -1;
		// The passed map data is not read, so the label always shows "-1/-1".
		countLabel.text = clearCount.ToString() + "/" + thresholdValue.ToString();
	}
}
