using UnityEngine;

public class SceneTransformData
{
	public int Index{ get{ return index; } }
	private int index;

	public string SpriteName{ get{ return spriteName; } }
	private string spriteName;

	public string Description{ get{ return description; } }
	private string description;

	public int[] StageIndexs{ get{ return GetStageIndexs(); } }
	private string stageIndexs;

	/// <summary>
	/// Gets the stage indexs from raw data.
	/// </summary>
	/// <returns>The stage indexs.</returns>
	private int[] GetStageIndexs()
	{
		// Only the empty string returns null; a null field throws on Split.
		if( stageIndexs == string.Empty )
			return null;

		string[] split = stageIndexs.Split( new char[]{ ',' } );
		int[] result = new int[ split.Length ];
		for( int i = 0; i < split.Length; ++i )
		{
			// Each entry must be an integer string or Convert throws, so "1,,2" fails.
			result[i] = System.Convert.ToInt32( split[i] );
		}

		return result;
	}

	/// <summary>
	/// 스테이지 인덱스를 가지고 있는지 여부
	/// </summary>
	/// <returns><c>true</c>, if stage 가지고 있음, <c>false</c> otherwise.</returns>
	/// <param name="stageIndex">Index.</param>
	public bool HasStage( int stageIndex )
	{
		// Re-parses on every call; nothing is cached.
		int[] datas = GetStageIndexs();
		if( datas == null )
			return false;
			
		for( int i = 0; i < datas.Length; ++i )
		{
			if( datas[i] == stageIndex )
				return true;
		}

		return false;
	}
}
