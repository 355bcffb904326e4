/*
 * Lazily created singleton holding a two-entry integer table read through EConstant, plus a fixed
 * 480 by 800 window size.
 */
using UnityEngine;

public class Constant
{
	
	#region singleton

	private static Constant singletonInstance = null;

	public static Constant Instance
	{
		get {
			if (singletonInstance == null)
			{
				singletonInstance = new Constant();
				if (singletonInstance == null)
				{ 
					CGLog.Normal( "Cannot find constant." );
				}
			}
			return singletonInstance;
		}
	}

	#endregion

	private int[] constantList ;

	public Constant ()
	{
		constantList = new int[2];
		constantList[0] = 6;
		constantList[1] = -100000000;
	}
	
	// 指定の定数を返します
	public int Get(EConstant _c)
	{
		// The enum is cast straight to an array index, so any EConstant value other than 0 or 1
		// throws an index error.
		return constantList[(int)_c];
	}

	public Vector2 windowSize()
	{
		Vector2 size = new Vector2(480,800);
		return size;
	}	
}
