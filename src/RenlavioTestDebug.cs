using UnityEngine;

/// <summary>
/// Only Log(string) is Conditional on TEST_DEBUG. The other overloads are always called and have
/// empty bodies.
/// </summary>
public class RenlavioTestDebug {

	/// <summary>
	/// Log the specified str.
	/// </summary>
	/// <param name="str">String.</param>
	[System.Diagnostics.Conditional("TEST_DEBUG")]public static void Log(string str)
	{
	}

	public static void Log(object obj)
	{
	}

	public static void LogError(string str)
	{
	}

	public static void LogWarning(string str)
	{
	}

	public static void LogWarning(object obj)
	{
	}
}
