/*
 * Row of seven per-level upgrade costs for a character; UpgradeCosts builds a new array on every
 * read.
 */
using System;
using UnityEngine;

[System.Serializable]
public class RawCharacterUpgradeCostData
{
	public int index;
	public int character_index;

	public int lv1;
	public int lv2;
	public int lv3;
	public int lv4;
	public int lv5;
	public int lv6;
	public int lv7;

	public int[] UpgradeCosts{get{ return new int[]{ lv1, lv2, lv3, lv4, lv5, lv6, lv7 }; }}
}
