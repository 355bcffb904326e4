/*
 * Holds one serialized tutorial step, exposed through read-only properties: its type, dialogue
 * key, pause flag, face, mask target and size, event fields and extra data. Integer fields are
 * cast to enums when read, and isUsingUIPanel groups the step types whose shade belongs on the UI
 * panel. GetCoords parses a pair of tile coordinates from the extra data string.
 */
using UnityEngine;


[System.Serializable]
public class TutorialData{
	
	[SerializeField]
	int index;
	public int Index { get { return index; } }

	[SerializeField]
	int mapIndex;
	public int MapIndex { get { return mapIndex; } }

	[SerializeField]
	int datatype = -1;
	/// <summary>
	/// The raw integer is cast as is, so the default -1 or an unknown number yields an enum value
	/// with no named member.
	/// </summary>
	public ETutorialDataType DataType { get { return (ETutorialDataType) datatype; } }
	public int DataTypeIndex { get { return datatype; } }

	[SerializeField]
	string dialogue = string.Empty;
	public string Dialogue { get { return dialogue; } }

	[SerializeField]
	int pause = 0;
	/// <summary>
	/// Any nonzero value makes the step pause the game.
	/// </summary>
	public bool PauseGame { get { return  pause == 0 ? false : true; } }

	[SerializeField]
	int faceType = -1;
	public ETutorialFaceType  FaceType { get { return (ETutorialFaceType)faceType; } }

	[SerializeField]
	string etcType = string.Empty;
	public string EtcType { get { return etcType; } }

	[SerializeField]
	string etcData = string.Empty;
	public string EtcData { get { return etcData; } }

	[SerializeField]
	string mask = string.Empty;
	public string Mask{ get { return mask; } }
	[SerializeField]
	int maskWidth  = 0;
	public int MaskWidth{ get { return maskWidth; } }

	[SerializeField]
	int maskHeight = 0;
	public int MaskHeight{ get { return maskHeight; } }

	[SerializeField]
	string eventType = string.Empty;
	public string EventType{ get { return eventType; } }

	[SerializeField]
	string eventAction = string.Empty;
	public string EventAction{ get { return  eventAction; } }

	[SerializeField]
	float delayTime = 0f;
	public float DelayTime{ get { return delayTime; } }

	[SerializeField]
	string allowCharacter = string.Empty;
	public string AllowCharacter{ get { return allowCharacter; } }

	[SerializeField]
	int maskX = 0;

	[SerializeField]
	int maskY = 0;

	/// <summary>
	/// Offset added to the mask widget's local position after the widget is moved onto its target.
	/// </summary>
	public Vector3 MaskRevisionPosition { get { return new Vector3 (maskX, maskY, 0); }  }


	public bool isUsingUIPanel
	{
		get 
		{ 
			if(DataType == ETutorialDataType.Dialogue 
			   || DataType == ETutorialDataType.Guide
			   || DataType == ETutorialDataType.BombShoot
			       || DataType ==ETutorialDataType.BombMake)
				return true;
			else
				return false;
		}
	}

	/// <summary>
	/// Expects etcData as "x,y-x,y"; e.g. "1,2-3,4" gives from (1,2) and to (3,4). A missing part
	/// or a non-integer logs the exception and returns false, possibly after fromCoords was already
	/// written.
	/// </summary>
	public bool GetCoords(ref Vector2 fromCoords,ref Vector2 toCoords)
	{
		try
		{
			string[] coords = etcData.Split('-');
		
			string[] startValue = coords[0].Split(',');
			fromCoords.x = int.Parse(startValue[0]);
			fromCoords.y = int.Parse(startValue[1]);
		
			string[] endValue = coords[1].Split(',');
			toCoords.x = int.Parse(endValue[0]);
			toCoords.y = int.Parse(endValue[1]);
		
			return true;
		}
		catch (System.Exception ex)
		{
			Debug.Log(ex);
			return false;
		}
	}




}
