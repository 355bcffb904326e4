/*
 * Serializable entries pairing a wheel item key with its weight or its angle range.
 */
using UnityEngine;
using System;

[Serializable]
public class RouletteRealRatio {
	public string item;
	public float persent;
}

[Serializable]
public class BoardRatio
{
	public string item;
	public float minRotation;
	public float maxRotation;
}
