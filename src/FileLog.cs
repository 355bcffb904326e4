/*
 * Clear and Log have empty bodies, so calling them does nothing.
 */
using UnityEngine;

public class FileLog {

	public static void Clear ()
	{
	}

	public static void Log(string str)
	{
	}
}
