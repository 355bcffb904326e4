/*
 * Once in Awake, anchors this transform to a corner of Utility.WindowSize measured from its centre
 * and inset by the margins, or stretches its x scale by window width over 480. For example, a
 * 480×800 window with LeftUpperPos and margins 10 and 20 gives (-230, 380).
 */
using UnityEngine;

public class UIAutoPositionMaker : MonoBehaviour 
{
	public EAutoPositionType type;

	public float xMargin;
	public float yMargin;

	void Awake()
	{
		Vector3 scale = gameObject.transform.localScale;
		Vector3 pos = gameObject.transform.localPosition;
		Vector3 winSize = (Vector3)Utility.WindowSize;

		switch(type)
		{
		// pos(-480*0.5 + xMargin, 800*0.5-yMargin)
		case EAutoPositionType.LeftUpperPos:
			pos.x = winSize.x * -0.5f + xMargin;
			pos.y = winSize.y * 0.5f - yMargin;
			break;

		case EAutoPositionType.RightUpperPos:
			pos.x = winSize.x * 0.5f - xMargin;
			pos.y = winSize.y * 0.5f - yMargin;
			break;

		case EAutoPositionType.LeftLowerPos:
			pos.x = winSize.x * -0.5f + xMargin;
			pos.y = winSize.y * -0.5f + yMargin;
			break;

		case EAutoPositionType.CenterXScale:
			scale.x *= winSize.x / 480f;
			break;
		}

		gameObject.transform.localScale = scale;
		gameObject.transform.localPosition = pos;
	}
}
