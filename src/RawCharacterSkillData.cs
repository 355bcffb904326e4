/*
 * Table row of seven active (int) and seven passive (float) skill level values for one character.
 * Each array property builds a fresh seven-element array on every read, so writing into a returned
 * array leaves the fields unchanged.
 */
using System;
using UnityEngine;

[System.Serializable]
public class RawCharacterSkillData
{
	public int index;
	public int character_index;

	public int a_lv1;
	public int a_lv2;
	public int a_lv3;
	public int a_lv4;
	public int a_lv5;
	public int a_lv6;
	public int a_lv7;

	public float p_lv1;
	public float p_lv2;
	public float p_lv3;
	public float p_lv4;
	public float p_lv5;
	public float p_lv6;
	public float p_lv7;

	public int[] ActiveSkillValues{get{ return new int[]{ a_lv1, a_lv2, a_lv3, a_lv4, a_lv5, a_lv6, a_lv7 }; }}
	public float[] PassiveSkillValues{get{ return new float[]{ p_lv1, p_lv2, p_lv3, p_lv4, p_lv5, p_lv6, p_lv7 }; }}
}
